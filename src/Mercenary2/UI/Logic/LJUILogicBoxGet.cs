/*
 * Runs the box-draw result panel: it loads three config tables, listens for player data changes
 * under id 184, and turns button strings from the panel into draw and pickup requests. Requests go
 * out as LJMsgDtOperation messages. Results come back through OnDataChange, which builds the item
 * list in the LJUIDataBox singleton and pushes it to the panel with SetData. Three shared
 * singletons (LJUIDataBox, LJUIDataBoxUI, LJUIDataBoxHide) carry all state to the panel. Item
 * names and icons come from the tables OnDataQueried stores, so those queries are expected to have
 * answered before a draw notice is handled.
 */
using System;
using System.Collections.Generic;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
	/// <summary>
	/// 宝箱领取逻辑.
	/// </summary>
	public class LJUILogicBoxGet : LJUILogic
	{
		/// <summary>
		/// 宝箱领取界面.
		/// </summary>
		private LJUIPanelBoxGet boxPanel;

        /// <summary>
        /// 道具配置数据.
        /// </summary>
        private LJDtPItemCfg itemCfg;

        /// <summary>
        /// 装备配置数据.
        /// </summary>
        private LJDtEquipCfg equipCfg;

        /// <summary>
        /// 武将配置数据
        /// </summary>
        private LJDtHeroCfg heroCfg;

        private LJDtPlayerMe pdt;

        public LJUILogicBoxGet( byte id, LJUIPanel panel )
			: base( id, panel )
		{ }

		/// <summary>
		/// Wiring happens only when the base initialisation succeeds. Otherwise it returns false
		/// with no handler or query registered.
		/// </summary>
		protected override bool Initial()
		{
			if( base.Initial() )
			{
				this.boxPanel = ( LJUIPanelBoxGet )this.Panel;

				// Panel events arrive either as lifecycle enum values or as button-event strings,
				// and OnPanelMsgHandler tells them apart.
				Panel.AddMsgHandler( OnPanelMsgHandler );
                //查询配置数据
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16,
                    OnDataQueried, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12,
                    OnDataQueried, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(10,
                    OnDataQueried, new LJData.QPAll()));

                // This registration is paired with the removal on PanelDestory, which uses the
                // same id and delegate.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184,
                    OnDataChange));
                return true;
			}

			return false;
		}

        /// <summary>
        /// Objects that are neither a PanelBaseMessage nor a string are ignored, as are strings
        /// matching none of the four event names.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
		{
			if( obj is LJUIDefine.PanelBaseMessage )
			{
				switch( ( LJUIDefine.PanelBaseMessage )obj )
				{
					case LJUIDefine.PanelBaseMessage.PanelShow:
						{
                            UpdateInfo();
						}
						break;

					case LJUIDefine.PanelBaseMessage.PanelDestory:
                        // Unregistering here stops draw and pickup notices from being delivered to
                        // this logic after its panel is gone.
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184,
                            OnDataChange));  
						break;
				}
			}
			else if( obj is string )
			{
				string msg = obj as string;
				if( msg.CompareTo( "OkBtnClickEvent" ) == 0 )
				{
					OnOkBtnClick();
				}
				else if( msg.CompareTo( "AgainBtnClickEvent" ) == 0 )
				{
					OnAgainBtnClick();
				}
				else if( msg.CompareTo( "PickUpOneClickEvent" ) == 0 )
				{
					// The index is read from the shared box data, where the panel side is expected
					// to have stored the chosen slot.
					PickUpBoxItem( LJUIDataBox.Instance.PickUpIndex );
				}
				else if( msg.Equals( "PickUpAllClickEvent" ) )
				{
					PickUpAllBoxItem();
				}
			}
		}

        /// <summary>
        /// 更新信息.
        /// </summary>
        private void UpdateInfo()
        {
            // The box data is pushed first. If the last pickup was a single pick, the success
            // state is then replayed on top so a re-shown panel looks the same as it did.
            boxPanel.SetData(LJUIDataBox.Instance);

            if (LJUIDataBoxUI.Instance.IsPickOne) 
            {
                // The success flag is true only for the duration of this SetData call. Resetting
                // it afterwards keeps later SetData calls with the same singleton from reading it
                // as a new success.
                LJUIDataBoxUI.Instance.IsPickUpSuccess = true;
                boxPanel.SetData(LJUIDataBoxUI.Instance);
                LJUIDataBoxUI.Instance.IsPickUpSuccess = false;
            }  
        }

        /// <summary>
        /// Each reply is matched by type. A later reply of the same type overwrites the stored
        /// table, and data of any other type is dropped.
        /// </summary>
        private void OnDataQueried(LJData data)
        {
            if (data as LJDtPItemCfg != null)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            else if (data as LJDtEquipCfg != null)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            else if (data as LJDtHeroCfg != null)
            {
                heroCfg = data as LJDtHeroCfg;
            }
        }

        /// <summary>
        /// 确认.
        /// </summary>
        private void OnOkBtnClick()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(52));
        }

        /// <summary>
        /// 再来一次.
        /// </summary>
        private void OnAgainBtnClick()
        {
            // The check repeats the last draw with the same box type and count. If funds suffice,
            // the request goes out under 184 and its result returns as an OPBoxDrawNotice in
            // OnDataChange; otherwise a shortage dialog is shown instead.
            if (IsMoneyEnough(LJUIDataBox.Instance.CurDrawBox, LJUIDataBox.Instance.CurDrawCount))
            {
                LJDtPlayerMe.OPBoxDraw drawData = new LJDtPlayerMe.OPBoxDraw();
                drawData.Count = LJUIDataBox.Instance.CurDrawCount;
                drawData.Type = LJUIDataBox.Instance.CurDrawBox;

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(184, drawData));
            }
            else 
            {
                ShowDialog(LJUIDataBox.Instance.CurDrawBox);          
            }
        }

        /// <summary>
        /// A type other than gold or silver shows no dialog but still falls through to the hide
        /// step below.
        /// </summary>
        private void ShowDialog(LJDtBox.LJBoxTypeEnum type)
        {
            //如果是金宝箱
            if (type == LJDtBox.LJBoxTypeEnum.BoxGold)
            {
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("DiamondLack"),
                LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                DialogStyle.OK_CLOSE, OnCallBackDialogGold, false);              
            }
            //如果是银宝箱
            else if (type == LJDtBox.LJBoxTypeEnum.BoxSilver)
            {

                // The silver dialog is offered only when the ExchangeGold function is open. If it
                // is closed, error info 3 is shown and the method returns early, so the panel is
                // not hidden.
                if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
                {
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("GoldLack"),
                   LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                   DialogStyle.OK_CLOSE, OnCallBackDialogSilver, false);
                }
                else
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(3);
                    return;
                }  
            }

            // This runs on every path except the silver case where exchange is closed and only
            // an error is shown. The Ok callbacks leave the panel hidden, while the cancel
            // branches set IsHide back to false.
            LJUIDataBoxHide.Instance.IsHide = true;
            boxPanel.SetData(LJUIDataBoxHide.Instance);
        }

        /// <summary>
        /// The choice is read from LJUIDataDialog.Instance.operate, not from the callback argument.
        /// On Ok, panel 52 is hidden and panel 50 opens as a modal that does not close
        /// automatically.
        /// </summary>
        private void OnCallBackDialogGold(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJUIUtils.Instance.HidePanel(52);

                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(50, arg)); 
            }
            else
            {
                //再改回来
                LJUIDataBoxHide.Instance.IsHide = false;
                boxPanel.SetData(LJUIDataBoxHide.Instance); 
            }
        }

        /// <summary>
        /// This mirrors the gold callback, except that Ok opens panel 98 with IsCloseAuto set, so
        /// that panel closes by itself.
        /// </summary>
        private void OnCallBackDialogSilver(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJUIUtils.Instance.HidePanel(52);

                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(98, arg));
            }
            else
            {
                //再改回来
                LJUIDataBoxHide.Instance.IsHide = false;
                boxPanel.SetData(LJUIDataBoxHide.Instance);
            }
        }

        /// <summary>
        /// Any count other than 1, including 0, is priced at TenMoney. Example: gold box, count 10,
        /// Diamond 80, TenMoney 100, so 80 &lt; 100 and the result is false. Box types other than
        /// gold and silver always pass.
        /// </summary>
        private bool IsMoneyEnough(LJDtBox.LJBoxTypeEnum type, int boxNum)
        {
            if (type == LJDtBox.LJBoxTypeEnum.BoxGold)
            {
                int cost;
                // The balances come from the player data held by the box singleton, not from the
                // pdt field.
                int ownDiamond = LJUIDataBox.Instance.pdt.Diamond;

                //购买一个
                if (boxNum == 1)
                {
                    //免费
                    if (LJUIDataBox.Instance.GBoxFree)
                    {
                        // A free gold draw skips the price check, so even zero diamonds passes.
                        return true;
                    }
                    else
                    { 
                        cost= LJUIDataBox.Instance.Boxes[type].OnceMoney.Number;
                    }
                }
                else
                {
                    cost = LJUIDataBox.Instance.Boxes[type].TenMoney.Number;
                }

                if (ownDiamond < cost)
                {
                    return false;
                }
            }
            else if (type == LJDtBox.LJBoxTypeEnum.BoxSilver)
            {
                int cost;
                int ownGold = LJUIDataBox.Instance.pdt.Gold;

                //购买一个
                if (boxNum == 1)
                {
                    //免费
                    if (LJUIDataBox.Instance.SBoxFree)
                    {
                        return true;
                    }

                    cost = LJUIDataBox.Instance.Boxes[type].OnceMoney.Number;

                    // A silver draw with remaining Times whose DeadLineTime is at or before server
                    // time passes without checking gold. Example: Times 2, deadline 0 minutes
                    // away, Gold 0, so the result is true. With the deadline 5 minutes ahead, it
                    // falls through to the gold comparison.
                    if (LJUIDataBox.Instance.Boxes[type].Times > 0)
                    {
                        if (LJUIDataBox.Instance.Boxes[type].DeadLineTime - LJTime.ServerTime <= TimeSpan.Zero)
                        {
                            return true;
                        }
                    }
                    
                    if (ownGold < cost)
                    {
                        return false;
                    }
                }
                else
                {
                    cost = LJUIDataBox.Instance.Boxes[type].TenMoney.Number;
                    if (ownGold < cost)
                    {
                        return false;
                    }
                }  
            }

            return true;
        }

                /// <summary>
        /// 从道具配置表填充宝箱物品信息
        /// </summary>
        /// <param name="boxItem"></param>
        private void FillBoxItemDataFromTab(BoxItemUIData boxItem)
        {
            //掉落类型是装备
            if (boxItem.DropType == LJDropDownEnum.Equipment)
            {
                LJDtEquipTab equipTab = equipCfg.GetTab(boxItem.Id) as LJDtEquipTab;
                if (equipTab != null)
                {
                    boxItem.Name = equipTab.Name;
                    boxItem.IconId = equipTab.IconResId;
                    //拖动事件中需要的类型
                    boxItem.ItemType = LJItemTypeEnum.Equip;
                    boxItem.Quality = equipTab.Quality;
                }
            }
            //掉落类型是武将
            else if (boxItem.DropType == LJDropDownEnum.Hero)
            {
                LJDtHeroTab equipTab = heroCfg.GetTab(boxItem.Id) as LJDtHeroTab;
                if (equipTab != null)
                {
                    boxItem.IconId = equipTab.IconResId;
                    boxItem.Name = equipTab.Name;
                    // Hero drops get no item type and a fixed quality of 1, because the hero table
                    // row supplies neither.
                    boxItem.ItemType = LJItemTypeEnum.None;
                    boxItem.Quality = 1;
                }
            }
            //掉落类型为其他
            else
            {
                LJDtPItemTab ppTab = itemCfg.GetTab(boxItem.Id) as LJDtPItemTab;
                if (ppTab != null)
                {
                    boxItem.Name = ppTab.Name;
                    boxItem.IconId = ppTab.IconResId;
                    // The table's numeric Type is cast straight to the enum without a range check.
                    LJItemTypeEnum type = (LJItemTypeEnum)ppTab.Type;
                    boxItem.ItemType = type;
                    boxItem.Quality = ppTab.Quality;
                }
            }
        }


        /// <summary>
        /// Only LJDtPlayerMe changes are handled. Each parameter in the batch is processed in
        /// order, so one batch can carry both a draw notice and a pickup notice.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data as LJDtPlayerMe != null)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param as LJDtPlayerMe.OPBoxDrawNotice != null)
                    {
                        LJDtPlayerMe.OPBoxDrawNotice ppData = param as LJDtPlayerMe.OPBoxDrawNotice;

                        List<LJDtBox.LJGoodsInfo> Goods = ppData.Goods;
                        // Each draw notice replaces the whole list, so items from the previous
                        // draw are discarded before the new goods are added.
                        LJUIDataBox.Instance.BoxeItems = new List<BoxItemUIData>();
                        foreach (var item in Goods)
                        {
                            BoxItemUIData itemData = new BoxItemUIData();
                            itemData.DropType = item.TypeEnum;
                            itemData.Id = item.Id;
                            itemData.Num = item.Num;
                            FillBoxItemDataFromTab(itemData);
                            LJUIDataBox.Instance.BoxeItems.Add(itemData);
                        }

                        LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                        arg.IsModel = true;
                        arg.IsCloseAuto = false;
                        // The panel is shown before SetData, so the new items are pushed to a
                        // panel that is already open.
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(52, arg)); 

                        boxPanel.SetData(LJUIDataBox.Instance);

                        //如果抽一把
                        if (LJUIDataBox.Instance.CurDrawCount == 1)
                        {
                            // A single draw is treated as an already-picked single item. Setting
                            // IsPickOne lets UpdateInfo replay the success state if the panel is
                            // shown again.
                            LJUIDataBoxUI.Instance.IsPickOne = true;
                             LJUIDataBoxUI.Instance.IsPickUpSuccess = true;
                                boxPanel.SetData(LJUIDataBoxUI.Instance);
                                LJUIDataBoxUI.Instance.IsPickUpSuccess = false;
                        }
                    }
                    else if (param as LJDtPlayerMe.OPBoxPickupSuccessNotice != null) 
                    {
                        // A confirmed pickup gets the same one-call success pulse as UpdateInfo
                        // uses.
                        LJUIDataBoxUI.Instance.IsPickUpSuccess = true;
                        boxPanel.SetData(LJUIDataBoxUI.Instance);
                        LJUIDataBoxUI.Instance.IsPickUpSuccess = false;
                    }
                }
            }
        }

        /// <summary>
        /// 挑选宝箱物品
        /// </summary>
        private void PickUpBoxItem(int index)
        {
            // IsPickOne is set before the request goes out, so the success notice and any later
            // UpdateInfo treat the result as a single pick.
            LJUIDataBoxUI.Instance.IsPickOne = true;

            LJDtPlayerMe.OPBoxPickup pickups = new LJDtPlayerMe.OPBoxPickup();
            // The shared index is narrowed to short to match the OPBoxPickup field.
            pickups.PickUpIndex = (short)LJUIDataBox.Instance.PickUpIndex;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, 
                new LJMsgDtOperation(184, pickups));
        }

        /// <summary>
        /// 挑选所有宝箱物品
        /// </summary>
        private void PickUpAllBoxItem()
        {
            LJUIDataBoxUI.Instance.IsPickOne = false;

            LJDtPlayerMe.OPBoxPickup pickups = new LJDtPlayerMe.OPBoxPickup();
            // An index of -1 requests every item, and IsPickOne is cleared so UpdateInfo will not
            // replay a single-pick success.
            pickups.PickUpIndex = -1;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtOperation(184, pickups));  
        }
    }
}
