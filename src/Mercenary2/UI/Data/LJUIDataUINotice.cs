/*
 * A singleton data holder with no members of its own, rebuilt through Instance when the cached one
 * has been disposed.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
	public class LJUIDataUINotice : LJUIData
	{
		public LJUIDataUINotice ()
		{
		}
		
		private static LJUIDataUINotice handler = null;
		public static LJUIDataUINotice Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataUINotice ();
				}
				return handler;
			}
		}
	}
}
