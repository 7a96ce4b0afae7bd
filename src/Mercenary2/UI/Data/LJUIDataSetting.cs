/*
 * Holds the data for the settings screen as a singleton that is created on first use and created
 * again once the previous one is disposed. It carries the player name, the gift code, and a
 * callback that EnableGiftPanel invokes when it is set.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataSetting : LJUIData
    {
		public delegate void OnEnableGiftDelegate();
		public OnEnableGiftDelegate OnEnableGiftPanel;
		public LJUIDataSetting(){}
		
		private static LJUIDataSetting handler = null;
		public static LJUIDataSetting Instance
		{
			get 
			{
				if (handler != null && handler.IsDispose == true)
				{
					handler = null;
				}
				
				if (handler == null)
				{
					handler = new LJUIDataSetting();
				}
				return handler;
			}
		}

		public void EnableGiftPanel()
		{
			if(this.OnEnableGiftPanel!=null)
				this.OnEnableGiftPanel();
		}

		public string PlayerName { get; set; }

		public string GiftCode { get; set; }
    }
}
