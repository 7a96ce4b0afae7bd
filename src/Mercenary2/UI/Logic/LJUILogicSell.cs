/*
 * Runs the sell panel, which chooses how many units of the clicked bag item to sell, kept in
 * LJUIDataSellInfo.sellCount. Each show resets the count to 1 and pushes the bag and sell data to
 * the panel. The step, all and min buttons keep the count between 1 and the item's totalCount.
 * Selling sends an OPBagSell operation to player-me data and hides the panel. Player-me change
 * notices update the clicked item's totalCount and close the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    using Data = Cymevel.Mercenary2.Data;

    public class LJUILogicSell : LJUILogic
    {
		private LJUIPanelSell sellPanel;
        public LJUILogicSell(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.sellPanel = (LJUIPanelSell)this.Panel;
                this.Panel.AddMsgHandler(OnPanelMsgHandler);
				//更新背包数据
				LJGame.Instance.SendMessage(this, 
				                            Message.MsgTarget.Data, 
				                            new Message.LJMsgDtAddChangeHandler(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, OnBagInfoChange));
                return true;
            }
            return false;
        }

		private void OnPanelMsgHandler(object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage)
			{
				LJUIDefine.PanelBaseMessage message = (LJUIDefine.PanelBaseMessage)obj;
				if (message == LJUIDefine.PanelBaseMessage.PanelShow)
				{
					UpdateBagInfo();
				}else if(message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
				{
					OnAutoClose();
				}else if(message == LJUIDefine.PanelBaseMessage.PanelDestory){
					LJGame.Instance.SendMessage(this, 
					                            Message.MsgTarget.Data, 
					                            new Message.LJMsgDtDelChangeHandler(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, OnBagInfoChange));
				}
			}else if(obj is string){
				string info = (string)obj;
				// Each string must match the panel's event name exactly, character for character;
				// any other string is ignored.
				if(info.CompareTo("SellBtnClickEvent") == 0)
				{
					SellBtnClick();
				}else if(info.CompareTo("LeftBtnClickEvent") == 0){
					OnLeftBtnClick();
				}else if(info.CompareTo("RightBtnClickEvent") == 0){
					OnRightBtnClick();
				}else if(info.CompareTo("AllBtnClickEvnet") == 0){
					OnAllBtnClick();
				}else if(info.CompareTo("MinBtnClickEvent") == 0){
					OnMinBtnClick();
				}
			}
		}

		void OnAutoClose()
		{
			LJGame.Instance.SendMessage(this, 
			                            Message.MsgTarget.UI, 
			                            new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.PanelSell));
		}

		void UpdateBagInfo()
		{
			// Reset on every show, so a new sale never starts from the previous item's count.
			LJUIDataSellInfo.Instance.sellCount = 1;
            // Bag data goes first so the panel knows the item before it gets the count.
            sellPanel.SetData(LJUIDataBag.Instance);
			sellPanel.SetData(LJUIDataSellInfo.Instance);
		}

		void SellBtnClick()
		{
			int itemId = LJUIDataBag.Instance.curClickItem.curClickItem.ItemId;
			int sellNum = LJUIDataSellInfo.Instance.sellCount;
			Data.LJDtPlayerMe.OPBagSell sellOperation = new Data.LJDtPlayerMe.OPBagSell();
			sellOperation.ItemId = (ushort)itemId;
			sellOperation.Count = (ushort)sellNum;
			// The operation goes out before the hide, and the panel closes right away rather than
			// waiting for the bag change notice.
			LJGame.Instance.SendMessage(this,
			                            Message.MsgTarget.Data,
			                            new Message.LJMsgDtOperation(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, new Data.LJDtOperationParam[]{sellOperation}));
			LJGame.Instance.SendMessage(this, 
			                            Message.MsgTarget.UI, 
			                            new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.PanelSell));
		}

		void OnLeftBtnClick()
		{
			int sellNum = LJUIDataSellInfo.Instance.sellCount;
			// The count drops by one but never below 1, e.g. 3 becomes 2, while 1 becomes 0 and is
			// set back to 1.
			LJUIDataSellInfo.Instance.sellCount = --sellNum < 1 ? 1 : sellNum;
			sellPanel.SetData(LJUIDataSellInfo.Instance);
		}

		void OnBagInfoChange(Data.LJData data, List<Data.LJDtOperationParam> changeParams)
		{
			Data.LJDtPlayerMe playerMe = data as Data.LJDtPlayerMe;
			if(playerMe != null)
			{
				foreach(Data.LJDtOperationParam param in changeParams)
				{
					if(param is Data.LJDtPlayerMe.OPBagChangeNotice)
					{
								List<Data.LJDtBagItem> items = playerMe.BagItems;
								if(items == null)
								{
									// This return leaves the whole method, so the panel is not
									// hidden when BagItems is null.
									return;
								}
								// The item is matched by bag slot position, not item id; if no
								// slot matches, totalCount keeps its old value.
								int pos = LJUIDataBag.Instance.curClickItem.curClickItem.Pos;
								Data.LJDtBagItem sellItem = items.Find(item => item.Pos == pos);
								if(sellItem != null)
								{
									LJUIDataBag.Instance.curClickItem.totalCount = sellItem.Number;
								}
					}
				}
				// Sent for any player-me change, whether or not the list held a bag notice.
				LJGame.Instance.SendMessage(this, 
				                            Message.MsgTarget.UI, 
				                            new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.PanelSell));
			}
		}

		void OnRightBtnClick()
		{
			int sellNum = LJUIDataSellInfo.Instance.sellCount;
			int totalNum = LJUIDataBag.Instance.curClickItem.totalCount;
			// The count rises by one but is capped at totalCount, e.g. with totalCount 5 a count
			// of 4 becomes 5, and 5 stays 5.
			LJUIDataSellInfo.Instance.sellCount = ++sellNum > totalNum ? totalNum : sellNum;
			sellPanel.SetData(LJUIDataSellInfo.Instance);
		}

		void OnAllBtnClick()
		{
			// Sets the count to the whole stack, using the totalCount last stored on the clicked
			// item.
			LJUIDataSellInfo.Instance.sellCount = LJUIDataBag.Instance.curClickItem.totalCount;
			sellPanel.SetData(LJUIDataSellInfo.Instance);
		}

		void OnMinBtnClick()
		{
			LJUIDataSellInfo.Instance.sellCount = 1;
			sellPanel.SetData(LJUIDataSellInfo.Instance);
		}
    }
}
