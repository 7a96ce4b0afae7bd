/*
 * Runs the item-info panel for the bag item the player has clicked. Initial binds the panel, sets
 * the bag data's item-change callback and subscribes to player-me change notices; the subscription
 * is removed when the panel is destroyed. On show it queries player data and then either the
 * equipment or the item config table, picked by the clicked item's type. The reply's tab is stored
 * on the clicked-item record and pushed to the panel. Bag change notices either refresh the panel
 * or hide it, and button strings open the sell, detail or hero-exp panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    using Data = Cymevel.Mercenary2.Data;
    using Protocols = Cymevel.MercenarySoldier2.Protocols;

    public class LJUILogicItemInfo : LJUILogic
    {
		private LJUIPanelItemInfo infoPanel;

        /// <summary>
        /// Id of the last item whose config was requested; it lets UpdateBagInfo skip repeat
        /// queries and lets OnBagInfoChange spot that the selection moved.
        /// </summary>
        private int cacheItemId = 0;
		private Data.LJDtPlayerMe _playerMe = null;

        public LJUILogicItemInfo(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
	
        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.infoPanel = (LJUIPanelItemInfo)this.Panel;
				this.Panel.AddMsgHandler(OnPanelMsgHandler);
				// This is a plain assignment, so it replaces any callback another logic had set on
				// the shared bag data.
				LJUIDataBag.Instance.OnItemChangeCB = OnItemChangeCB;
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
				// Only show, auto-hide and destroy are handled; other base messages such as plain
				// hide fall through with no effect.
				if (message == LJUIDefine.PanelBaseMessage.PanelShow)
				{
					//更新玩家数据
					LJGame.Instance.SendMessage(this,
					                            Message.MsgTarget.Data,
					                            new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, OnDataQuery,
					                                                     new Data.LJDtPlayer.QPBase(),
					                                                     new Data.LJDtPlayerMe.QPBag()));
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
				// Strings must match exactly; unknown strings are ignored.
				if(info.CompareTo("DetailBtnClickEvent") == 0)
				{
					OnDetailBtnClick();
				}else if(info.CompareTo("SellBtnClickEvent") == 0){
					OnSellBtnClick();
				}else if(info.CompareTo("CreateBtnClickEvent") == 0){
					OnUseBtnClick();
				}
			}
		}

		void OnAutoClose()
		{
			LJGame.Instance.SendMessage(this, 
			                            Message.MsgTarget.UI, 
			                            new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.PanelItemInfo));
		}

		public void OnItemChangeCB(object obj)
		{
			UpdateBagInfo();
		}

		void UpdateBagInfo()
		{
			ClickItemInfo itemInfo = LJUIDataBag.Instance.curClickItem;

			// Skips the lookup when no item is clicked.
			if(itemInfo == null){
				return;
			}
			// With the same item id as last time, no query is sent and the panel is not re-set
			// from here. Because cacheItemId starts at 0, an item whose ItemId is 0 is also
			// skipped on its first show.
			if(cacheItemId == itemInfo.curClickItem.ItemId){
				return;
			}
			cacheItemId = itemInfo.curClickItem.ItemId;
			
			if(itemInfo != null)
			{
				// Equipment and other items live in different config tables, but both replies go
				// to OnGetItemInfo, which checks ResType again to pick the matching cast.
				if(itemInfo.curClickItem.ResType == Protocols.LJItemTypeEnum.Equip){
					LJGame.Instance.SendMessage(this, 
					                            Message.MsgTarget.Data, 
					                            new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtCfgEquipment, OnGetItemInfo, 
					                                                     new Data.LJData.QPAll()));
				}else{
					LJGame.Instance.SendMessage(this, 
					                            Message.MsgTarget.Data, 
					                            new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtCfgItem, OnGetItemInfo, 
					                                                     new Data.LJData.QPAll()));
				}
			}
		}

		void OnBagInfoChange(Data.LJData data, List<Data.LJDtOperationParam> changeParams)
		{
			if(data is Data.LJDtPlayerMe)
			{
				// Each OPBagChangeNotice in the list is handled on its own, so several notices in
				// one change can send several hides or refreshes.
				for(int i = 0;i < changeParams.Count;++i)
				{
					Data.LJDtOperationParam param = changeParams[i];
					if(param is Data.LJDtPlayerMe.OPBagChangeNotice)
					{
						// Hides when the clicked item is no longer the cached one or its count has
						// dropped to 0 (for example after selling the last unit); otherwise it
						// refreshes the panel with the current bag data.
						if (this.cacheItemId != LJUIDataBag.Instance.curClickItem.curClickItem.ItemId || LJUIDataBag.Instance.curClickItem.curClickItem.Number == 0)
						{
							LJGame.Instance.SendMessage(this, 
							                            Message.MsgTarget.UI, 
							                            new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.PanelItemInfo));
						}
						else
						{
							infoPanel.SetData(LJUIDataBag.Instance);
						}
					}
				}
			}
		}

		void OnGetItemInfo(Data.LJData data)
		{
			ClickItemInfo itemInfo = LJUIDataBag.Instance.curClickItem;
		
			if(itemInfo != null)
			{
				if(itemInfo.curClickItem.ResType == Protocols.LJItemTypeEnum.Equip){
					Data.LJDtEquipCfg CfgData = data as Data.LJDtEquipCfg;
					// If the reply is not the expected config type, the tab is left as it was, but
					// the panel is still refreshed below.
					if (CfgData != null)
					{
						Data.LJDtEquipTab tab = CfgData.GetTab(itemInfo.curClickItem.ItemId) as Data.LJDtEquipTab;
						itemInfo.tab = tab;
					}
				}else{
					Data.LJDtPItemCfg CfgData = data as Data.LJDtPItemCfg;
					if (CfgData != null)
					{
						Data.LJDtPItemTab tab = CfgData.GetTab(itemInfo.curClickItem.ItemId) as Data.LJDtPItemTab;
						itemInfo.tab = tab;
					}
				}
			}
			// Runs even when no item is clicked, so the panel always gets the latest bag data.
			infoPanel.SetData(LJUIDataBag.Instance);
		}
		
		void OnSellBtnClick()
		{
			Message.LJMsgUIShow.MsgArg arg = new Message.LJMsgUIShow.MsgArg();
			arg.IsModel = true;
			arg.IsCloseAuto = true;
			LJGame.Instance.SendMessage(this, 
			                            Message.MsgTarget.UI, 
			                            new Message.LJMsgUIShow((byte)LJUIDefine.PanelId.PanelSell, arg));
		}
		
		void OnDetailBtnClick()
		{
			Message.LJMsgUIShow.MsgArg arg = new Message.LJMsgUIShow.MsgArg();
			arg.IsModel = true;
			arg.IsCloseAuto = true;
			LJGame.Instance.SendMessage(this, 
			                            Message.MsgTarget.UI, 
			                            new Message.LJMsgUIShow((byte)LJUIDefine.PanelId.PanelKnow, arg));
		}
		
		void OnUseBtnClick()
		{
			Data.LJDtBagItem item = LJUIDataBag.Instance.curClickItem.curClickItem;
			// Only character-exp and hero-exp items open the hero-exp panel; for any other type
			// this button does nothing.
			if(item.ResType == Protocols.LJItemTypeEnum.CharExp || item.ResType == Protocols.LJItemTypeEnum.HeroExp)
			{
				Message.LJMsgUIShow.MsgArg arg = new Message.LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				// Unlike the sell and detail panels, this one is opened with auto-close turned
				// off.
				arg.IsCloseAuto = false;
				LJGame.Instance.SendMessage(this,
				                            Message.MsgTarget.UI,
				                            new Message.LJMsgUIShow((byte)LJUIDefine.PanelId.PanelHeroExp, arg));
				
			}
		}

		void OnDataQuery(Data.LJData data)
		{
			// Keeps the player-me snapshot from the query sent on show; other data types are
			// ignored.
			if (data is Data.LJDtPlayerMe)
			{
				_playerMe = data as Data.LJDtPlayerMe;
			}
		}
    }
}
