/*
 * Declares three singleton UI data holders for the main operation menu, each recreated after
 * disposal. One has menu callbacks and open-state flags, one has no members beyond its instance,
 * and one has a back callback and a full-back flag.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
namespace Cymevel.Mercenary2.UI.Data
{
	public class LJUIDataMainOPMenu : LJUIData
	{
		public LJUIDataMainOPMenu()
		{
		}
		
		private static LJUIDataMainOPMenu handler = null;
		public static LJUIDataMainOPMenu Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataMainOPMenu ();
				}
				return handler;
			}
		}
		
		/// <summary>
		/// The menu callback signature takes a flag and an id. OpMenu, as a delegate field, can
		/// hold several subscribers.
		/// </summary>
		public delegate void MainMenuCB (bool flag, int id);
		
		public MainMenuCB OpMenu;
		public UICallBack ClosePanelCB;
		public bool IsOpenMenu { get; set; }
		public int OpenTriggerPanelId { get; set; }//记录 产生打开菜单主面板相关的id
		public bool IsMenuOpen { get; set; }//记录打开主菜单相关面板 关闭主菜单的状态 
	}
	
	public class LJUIDataMainOPMenuClosePanel : LJUIData
	{
		public LJUIDataMainOPMenuClosePanel ()
		{
		}
		
		private static LJUIDataMainOPMenuClosePanel handler = null;
		public static LJUIDataMainOPMenuClosePanel Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataMainOPMenuClosePanel ();
				}
				return handler;
			}
		}
	}
	
	public class LJUIDataMainOPMenuBack : LJUIData
	{
		public LJUIDataMainOPMenuBack ()
		{
		}
		
		private static LJUIDataMainOPMenuBack handler = null;
		public static LJUIDataMainOPMenuBack Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataMainOPMenuBack ();
				}
				return handler;
			}
		}
		
		public UICallBack MenuBackCB;
		public bool IsFullBack { get; set; }
	}
}
