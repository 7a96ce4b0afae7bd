/*
 * Singleton flags for the main UI's menu state and the add-stamina sound.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Data
{
	public class LJUIDataUIMain : LJUIData
	{
		public LJUIDataUIMain()
		{
		}
		
		public bool IsPlayAddPhysicalSound { get; set; }
		
		private static LJUIDataUIMain handler = null;
		public static LJUIDataUIMain Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataUIMain ();
					// IsOpenMenu starts true, and is set true again on every instance recreated
					// after disposal.
					handler.IsOpenMenu = true;
				}
				return handler;
			}
		}
		
		public bool IsOpenMenu { get; set; }
		public bool IsGuideControlRightMenu { get; set; }//引导影响右侧菜单标志
		public bool IsCurMenuOpen { get; set; }//返回菜单，当前菜单状态
	}
}
