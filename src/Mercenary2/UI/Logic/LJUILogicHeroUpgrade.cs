/*
 * Handles messages from the hero upgrade result panel. When the panel auto-hides, it asks the UI
 * to hide it. If the upgrade data holds returned items, it turns them into reward entries in the
 * city box data and opens the reward panel.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicHeroUpgrade : LJUILogic
    {
		public LJUILogicHeroUpgrade (byte id, LJUIPanel panel) : base(id, panel)
        {
		}

        protected override bool Initial ()
        {
            if (base.Initial ()) {
                // The handler is registered only when base initialization succeeds; if it fails,
                // no panel messages reach this logic.
                Panel.AddMsgHandler (OnPanelMsgHandler);
                return true;
            }
            return false;
        }

		private void OnPanelMsgHandler(object obj){
			if(obj is LJUIDefine.PanelBaseMessage){
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }else if(obj is string){
                string msg = (string)obj;
                ProcessPanelMessage(msg);
            }
		}

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message){
            switch (message) {
                case LJUIDefine.PanelBaseMessage.PanelShow:

                break;
                case LJUIDefine.PanelBaseMessage.PanelHide:

                break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    OnAutoHide();
                break;
            }
        }

        private void ProcessPanelMessage(string message){

        }


        private void OnAutoHide ()
        {
            // The hide is requested by panel id through the game message bus, not by closing the
            // panel directly.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.HERO_UPGRADE_SHOW));

            // Null or empty returned items skip the reward step entirely and leave cityBoxRewards
            // untouched.
            if (LJUIDataUpgrade.Instance.returnItems!=null && LJUIDataUpgrade.Instance.returnItems.Count>0)
            {
                // A fresh list replaces any earlier rewards; for example, two returned items yield
                // exactly two Item entries, each copying ItemID and Num.
                LJUIDataCityBox.Instance.cityBoxRewards=new List<LJGoodsInfo>();
                foreach (var returnItem in LJUIDataUpgrade.Instance.returnItems)
                {
                    var goodsInfo = new LJGoodsInfo();
                    goodsInfo.TypeEnum=LJDropDownEnum.Item;
                    goodsInfo.ConfigId=returnItem.ItemID;
                    goodsInfo.Num=returnItem.Num;
                    LJUIDataCityBox.Instance.cityBoxRewards.Add(goodsInfo);                    
                }
                LJUIUtils.Instance.ShowPanel((byte) LJUIDefine.PanelId.REWARD_SHOW, true);
            }
        }

        
    }
}
