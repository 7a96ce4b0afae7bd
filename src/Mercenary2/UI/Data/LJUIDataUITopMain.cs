/*
 * A singleton holding the top money panel's state and a callback for changing it. When a disposed
 * instance is replaced, both are lost.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Data
{
	public class LJUIDataUITopMain : LJUIData
	{
		public LJUIDataUITopMain()
		{
		}
		
		private static LJUIDataUITopMain handler = null;
		public static LJUIDataUITopMain Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataUITopMain ();
				}
				return handler;
			}
		}
		
		public UICallBack SetMoneyState;
		
		public MoneyState moneyPanelState;

	}
}
