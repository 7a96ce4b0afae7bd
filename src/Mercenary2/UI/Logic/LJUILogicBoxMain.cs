/*
 * Drives the box-draw panel. Initial asks the data layer for five config tables and subscribes to
 * changes in the player's own data. OnDataQueried collects the tables until all five are present.
 * When the panel is shown, UpdateInfo fetches the player's box info, and UpdateUIData turns it
 * into the shared LJUIDataBox singleton that the panel renders. The buy buttons check cost and
 * resources, then send a draw operation. The resulting draw notice in OnDataChange rebuilds that
 * data and opens the pick-box panel. On panel destroy, the cached tables are dropped and the
 * change handler is removed.
 */
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 捡东西界面
    /// </summary>
    public class LJUILogicBoxMain : LJUILogic
    {
        /// <summary>
        /// 面板
        /// </summary>
        LJUIPanelBoxMain boxPanel;

        /// <summary>
        /// 宝箱配置数据
        /// </summary>
        LJDtBoxCfg boxCfg;
        /// <summary>
        /// 玩家数据
        /// </summary>
        LJDtPlayerMe pdt;
        /// <summary>
        /// 玩家道具配置数据
        /// </summary>
        LJDtPItemCfg itemCfg;

        /// <summary>
        /// 装备配置数据
        /// </summary>
        LJDtEquipCfg equipCfg;

        /// <summary>
        /// 英雄配置数据
        /// </summary>
        LJDtHeroCfg heroCfg;

        /// <summary>
        /// 杂项配置数据
        /// </summary>
        LJDtPNumberSettingCfg numCfg;

        /// <summary>
        /// Set once all five config tables have arrived, and never cleared here. UpdateInfo depends
        /// on boxCfg, equipCfg, heroCfg, itemCfg and numCfg being loaded.
        /// </summary>
        bool isDataOk;

        /// <summary>
        /// 延时展示数据，因为请求数据是一组数据，需要等待数据都返回后才会显示
        /// </summary>
        bool isDelayShow;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="id"></param>
        /// <param name="panel"></param>
        public LJUILogicBoxMain(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Typed reference to the panel so that SetData can be called on it later. It is
                // nulled again on PanelDestory.
                boxPanel = (LJUIPanelBoxMain)Panel;

                // Both panel lifecycle enums and button event strings arrive through this one
                // handler.
                Panel.AddMsgHandler(OnPanelMsgHandler);

                // The five table queries share one callback, which tells them apart by runtime
                // type. Their replies may come back in any order.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                   LJDataGlobal.IdDtCfgBox, OnDataQueried, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                                    LJDataGlobal.IdDtCfgItem, OnDataQueried, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                    LJDataGlobal.IdDtCfgEquipment, OnDataQueried, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                   LJDataGlobal.IdDtCfgHero, OnDataQueried, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                   LJDataGlobal.IdDtCfgNumber, OnDataQueried, new LJData.QPAll()));

                // Pushes draw results into OnDataChange. The matching removal is sent on
                // PanelDestory, so the two calls must stay paired.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(
                  LJDataGlobal.IdDtPlayerMe, OnDataChange));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 数据拉取
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQueried(LJData data)
        {
            // Stores each table in its own field. A reply of any other type is ignored, but it
            // still falls through to the completeness check below.
            if (data is LJDtBoxCfg)
            {
                boxCfg = data as LJDtBoxCfg;
            }
            else if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            else if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            else if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
            }
            else if (data is LJDtPNumberSettingCfg)
            {
                numCfg = data as LJDtPNumberSettingCfg;
            }

            // Returns until the last of the five tables arrives. Only the reply that completes the
            // set runs the code below.
            if (boxCfg == null || itemCfg == null || equipCfg == null || heroCfg == null
                || numCfg == null)
            {
                return;
            }

            isDataOk = true;

            if (boxCfg != null)
            {
                // Caches the single and ten-draw prices for both box types. In these money arrays,
                // index 1 holds the amount and index 0 holds the money type, as UpdateUIData also
                // reads them.
                LJDtBoxTab boxTab = boxCfg.GetTab((byte)LJDtBox.LJBoxTypeEnum.BoxSilver) as LJDtBoxTab;
                LJUIDataBox.Instance.SilverOneCost = (uint)boxTab.OneMoney[1];
                LJUIDataBox.Instance.SilverTenCost = (uint)boxTab.TenMoney[1];


                boxTab = boxCfg.GetTab((byte)LJDtBox.LJBoxTypeEnum.BoxGold) as LJDtBoxTab;
                LJUIDataBox.Instance.GoldOneCost = (uint)boxTab.OneMoney[1];
                LJUIDataBox.Instance.GoldTenCost = (uint)boxTab.TenMoney[1];
            }

            // Covers the case where PanelShow came before the data was ready. The display deferred
            // there is done now.
            if (isDelayShow)
            {
                UpdateInfo();
            }
        }
        /// <summary>
        /// 面板消息处理
        /// </summary>
        /// <param name="obj"></param>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage message = (LJUIDefine.PanelBaseMessage)(int)obj;

                if (message == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    // If the panel is shown before all tables are loaded, only the flag is set.
                    // OnDataQueried then calls UpdateInfo once loading finishes.
                    if (isDataOk)
                    {
                        UpdateInfo();
                    }
                    else
                    {
                        isDelayShow = true;
                    }
                }
                else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    // Drops every cached table and the player reference. A later Initial would
                    // query all of them again before it could show anything.
                    boxCfg = null;
                    pdt = null;
                    itemCfg = null;
                    equipCfg = null;
                    heroCfg = null;
                    numCfg = null;
                    boxPanel = null;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(
                       LJDataGlobal.IdDtPlayerMe, OnDataChange));
                }
                else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
                {                   
                }
            }
            else if (obj is string)
            {
                string eventName = (string)obj;
                // Exact, case-sensitive comparison against the event names the panel raises.
                // Unknown names are ignored.
                if (eventName.CompareTo("CloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();
                }
                else if (eventName.CompareTo("SBuyOneClickEvent") == 0)
                {
                    OnSBuyOneClick();
                }
                else if (eventName.CompareTo("SBuyTenClickEvent") == 0)
                {
                    OnSBuyTenClick();
                }
                else if (eventName.CompareTo("GBuyOneClickEvent") == 0)
                {
                    OnGBuyOneClick();
                }
                else if (eventName.CompareTo("GBuyTenClickEvent") == 0)
                {
                    OnGBuyTenClick();
                }
            }
        }

        /// <summary>
        /// 关闭按钮点击
        /// </summary>
        private void OnCloseBtnClick()
        {
            // Closing goes through the UI message system rather than touching boxPanel directly.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.BoxMain));
        }

        /// <summary>
        /// 数据刷新
        /// </summary>
        private void UpdateInfo()
        {
            // The player data is queried only once, with the box-info query parameter. After that
            // the cached pdt is reused and any refresh comes through OnDataChange.
            if (pdt == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                  LJDataGlobal.IdDtPlayerMe, OnDataQueriedOk, new LJDtPlayerMe.QPBoxInfo()));
            }
            else
            {
                OnDataQueriedOk(pdt);
            }
        }

        /// <summary>
        /// 数据获得成功
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQueriedOk(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                pdt = data as LJDtPlayerMe;
                LJUIDataBox.Instance.pdt = pdt;
                LJDtGameMasterTab tab = LJUIUtils.Instance.GetGameMasterTab();
                // Falls back to VIP level 9 when no game-master tab is available.
                if (tab != null)
                    LJUIDataBox.Instance.GoldOpenAllVipLevel = tab.AllOpen;
                else
                    LJUIDataBox.Instance.GoldOpenAllVipLevel = 9;
                // The shared data must be rebuilt before SetData, because the panel reads from the
                // LJUIDataBox instance it is given.
                UpdateUIData();
                boxPanel.SetData(LJUIDataBox.Instance);
            }

        }

        /// <summary>
        /// 刷新为表现格式
        /// </summary>
        private void UpdateUIData()
        {
            // Reset on every rebuild. It becomes true only when the player record carries
            // unfinished goods from an earlier draw.
            LJUIDataBox.Instance.IsReloadInfo = false;
            // A fresh dictionary on each rebuild. A duplicate BoxType in pdt.Boxes would make Add
            // below throw.
            LJUIDataBox.Instance.Boxes = new Dictionary<LJDtBox.LJBoxTypeEnum, BoxUIData>();
            List<LJDtBox> boxes = this.pdt.Boxes;
            foreach (LJDtBox box in boxes)
            {
                BoxUIData uiData = new BoxUIData();
                uiData.Type = box.BoxType;
                uiData.DeadLineTime = box.NextFreeTime;
                uiData.Times = (byte)box.FreeTimes;
                // The enum is cast through int to byte to pick the config row. The row's prices
                // then fill both MoneyInfo entries.
                LJDtBoxTab tab = boxCfg.GetTab((byte)(int)(box.BoxType)) as LJDtBoxTab;
                uiData.OnceMoney = new MoneyInfo();
                uiData.OnceMoney.MoneyType = (LJMoneyTypeEnum)tab.OneMoney[0];
                uiData.OnceMoney.Number = tab.OneMoney[1];
                uiData.TenMoney = new MoneyInfo();
                uiData.TenMoney.MoneyType = (LJMoneyTypeEnum)tab.TenMoney[0];
                uiData.TenMoney.Number = tab.TenMoney[1];

                LJUIDataBox.Instance.Boxes.Add(box.BoxType, uiData);
            }

            //刷新箱子里面的东西
            if (this.pdt.GoodsInfos != null)
            {
                // Restores a draw that was not finished: the indices already opened, the box type
                // and the item count. After that the pick panel is reopened immediately.
                LJUIDataBox.Instance.LastGetGoodIndex = this.pdt.AcquiredGoodsIndex;
                LJUIDataBox.Instance.IsReloadInfo = true;
                LJUIDataBox.Instance.CurDrawBox = pdt.DropBoxType;
                LJUIDataBox.Instance.CurDrawCount = (byte)pdt.GoodsInfos.Count;
                FillBoxItemData(this.pdt.GoodsInfos, LJUIDataBox.Instance.LastGetGoodIndex);
                
                // Modal, and not closed automatically, so the player has to go through the drawn
                // items.
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;

                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.BoxPickBox, arg));
            }
        }

        /// <summary>
        /// Silver single draw. Nothing happens until player data has loaded; if the price cannot be
        /// paid, a shortage dialog is shown instead of a draw request.
        /// </summary>
        private void OnSBuyOneClick()
        {
            if (pdt == null)
            {
                return;
            }
            // Single draws skip the resource-download check that the ten-draw handlers apply.
            if (IsMoneyEnough(LJDtBox.LJBoxTypeEnum.BoxSilver, 1))
            {
                SendDrawBoxOP(1);

            }
            else
            {
                this.showDialog(LJDtBox.LJBoxTypeEnum.BoxSilver);
            }
        }
        private void OnGBuyOneClick()
        {
            if (pdt == null)
            {
                return;
            }
            if (IsMoneyEnough(LJDtBox.LJBoxTypeEnum.BoxGold, 1))
            {
                SendDrawBoxOP(1);
            }
            else
            {
                this.showDialog(LJDtBox.LJBoxTypeEnum.BoxGold);
            }
        }
        private void OnSBuyTenClick()
        {
            if (pdt == null)
            {
                return;
            }
            if (IsMoneyEnough(LJDtBox.LJBoxTypeEnum.BoxSilver, 10))
            {
                // Ten draws also need the TRUPPAGES resources. If they are not downloaded yet, the
                // update panel opens and nothing is sent.
                if (CheckIfResAllDownloaded())
                {
                    SendDrawBoxOP(10);
                }
            }
            else
            {
                showDialog(LJDtBox.LJBoxTypeEnum.BoxSilver);
            }
        }
        private void OnGBuyTenClick()
        {
            if (pdt == null)
            {
                return;
            }
            if (IsMoneyEnough(LJDtBox.LJBoxTypeEnum.BoxGold, 10))
            {
                if (CheckIfResAllDownloaded())
                {
                    SendDrawBoxOP(10);
                }
            }
            else
            {
                showDialog(LJDtBox.LJBoxTypeEnum.BoxGold);
            }
        }

        /// <summary>
        /// Skipped while LJGlobal.guiderTargetObj is set. Otherwise the check returns false and
        /// opens the update panel when the TRUPPAGES priority is not done.
        /// </summary>
        private bool CheckIfResAllDownloaded()
        {
            // 抽十个的时候判断是否需要下载额外资源文件
            if (LJGlobal.guiderTargetObj == null && !LJGame.Instance.ResUpdateManager.IsPriorityDone(LJResUpdatePriorityType.TRUPPAGES))
            {
                LJGame.Instance.ResUpdateManager.ShowUpdatePanelWithPriority(LJResUpdatePriorityType.TRUPPAGES, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 钱是否足够
        /// </summary>
        /// <param name="type"></param>
        /// <param name="boxNum"></param>
        /// <returns></returns>
        private bool IsMoneyEnough(LJDtBox.LJBoxTypeEnum type, int boxNum)
        {
            // Gold boxes are paid with Diamond and silver boxes with Gold. For example, a gold
            // ten-draw with Diamond 250 and a TenMoney number of 280 returns false.
            if (type == LJDtBox.LJBoxTypeEnum.BoxGold)
            {
                int myMoney = pdt.Diamond;
                int needMoney;
                if (boxNum == 1)
                {
                    // A free gold box makes a single draw affordable regardless of Diamond. The
                    // ten-draw has no such exemption.
                    if (LJUIDataBox.Instance.GBoxFree)
                        return true;
                    needMoney = LJUIDataBox.Instance.Boxes[type].OnceMoney.Number;

                }
                else //10个
                {
                    needMoney = LJUIDataBox.Instance.Boxes[type].TenMoney.Number;
                }
                if (myMoney < needMoney)
                {
                    return false;
                }
            }
            else if (type == LJDtBox.LJBoxTypeEnum.BoxSilver)
            {
                int myMoney = pdt.Gold;
                int needMoney;
                if (boxNum == 1)
                {
                    if (LJUIDataBox.Instance.SBoxFree)
                    {
                        return true;
                    }

                    needMoney = LJUIDataBox.Instance.Boxes[type].OnceMoney.Number;

                    // A silver single draw is also free when free uses remain and the next free
                    // time has passed. For example, with Times 2 and a DeadLineTime one second in
                    // the past, the difference is at most zero and this returns true even with no
                    // Gold.
                    if (LJUIDataBox.Instance.Boxes[type].Times > 0 && LJUIDataBox.Instance.Boxes[type].DeadLineTime - LJTime.ServerTime <= TimeSpan.Zero)
                        return true;
                    if (myMoney < needMoney)
                        return false;
                }
                else //10个
                {
                    needMoney = LJUIDataBox.Instance.Boxes[type].TenMoney.Number;
                    if (myMoney < needMoney)
                    {
                        return false;
                    }
                }
            }
            // Any box type other than gold or silver is treated as affordable.
            return true;
        }

        /// <summary>
        /// 展示弹框
        /// </summary>
        /// <param name="type"></param>
        private void showDialog(LJDtBox.LJBoxTypeEnum type)
        {
            // Gold shortage offers a quick-charge dialog. Silver shortage offers an exchange
            // dialog only when the ExchangeGold feature is open; otherwise it shows an error
            // message.
            if (type == LJDtBox.LJBoxTypeEnum.BoxGold)
            {
                LJUIUtils.Instance.ShowUIDialog(
                    LJUIUtils.Instance.GetString("DiamondLack"),
                    LJUIUtils.Instance.GetString("Yes"),
                    LJUIUtils.Instance.GetString("No"),
                    DialogStyle.OK_CLOSE,
                    OnCallBackDialogGold, false);
            }
            else if (type == LJDtBox.LJBoxTypeEnum.BoxSilver)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
                {
                    LJUIUtils.Instance.ShowUIDialog(
                        LJUIUtils.Instance.GetString("GoldLack"),
                        LJUIUtils.Instance.GetString("Yes"),
                        LJUIUtils.Instance.GetString("No"),
                        DialogStyle.OK_CLOSE,
                        OnCallBackDialogSilver, false);
                }
                else
                {
                   LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.SilverNotEnough, string.Empty);
                }
            }
        }

        /// <summary>
        /// 点击订单购买钱币面板回调
        /// </summary>
        /// <param name="obj">参数</param>
        private void OnCallBackDialogGold(object obj)
        {
            // The choice is read from the shared LJUIDataDialog state, not from obj. Only OK opens
            // the quick-charge panel.
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.ChargeQuick, arg));
            }
        }
        /// <summary>
        /// 点击订单购买金币面板回调
        /// </summary>
        /// <param name="obj">参数</param>
        private void OnCallBackDialogSilver(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                // Unlike the quick-charge panel, this one closes automatically.
                arg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.BuySilver, arg));
            }
        }

        /// <summary>
        /// 发送玩家抽取宝箱操作
        /// </summary>
        /// <param name="count"></param>
        private void SendDrawBoxOP(int count)
        {
            // The box type comes from LJUIDataBox.Instance.CurDrawBox, not from the button that
            // was pressed. CurDrawBox is set in UpdateUIData only when the player has pending
            // goods.
            LJDtPlayerMe.OPBoxDraw op = new LJDtPlayerMe.OPBoxDraw();
            op.Count = (byte)count;
            op.Type = LJUIDataBox.Instance.CurDrawBox;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(
                LJDataGlobal.IdDtPlayerMe, op));
        }

        /// <summary>
        /// Fills name, icon, type and quality from the config table that matches the drop type. For
        /// heroes, it also decides whether the drop arrives as fragments.
        /// </summary>
        private void FillBoxItemDataFromTab(BoxItemUIData boxItem)
        {
            if (boxItem.DropType == LJDropDownEnum.Equipment)
            {
                // Assumes the equipment id exists in equipCfg, unlike the item branch below, which
                // checks for null.
                LJDtEquipTab equipItem = equipCfg.GetTab(boxItem.Id) as LJDtEquipTab;
                boxItem.Name = equipItem.Name;
                boxItem.IconId = equipItem.IconResId;
                boxItem.ItemType = LJItemTypeEnum.Equip;
                boxItem.Quality = equipItem.Quality;
            }
            else if (boxItem.DropType == LJDropDownEnum.Hero)
            {
                LJDtHeroTab heroItem = heroCfg.GetTab(boxItem.Id) as LJDtHeroTab;
                boxItem.IconId = heroItem.IconResId;
                boxItem.Name = heroItem.Name;
                // A new hero gets item type None and quality 1. Both can be overridden just below.
                boxItem.ItemType = LJItemTypeEnum.None;
                boxItem.Quality = 1;
                if (boxItem.DropType == LJDropDownEnum.Hero)
                {
                    // If the player already owns this hero, the drop is shown as hero fragments
                    // instead. The count comes from the number-settings row keyed by the hero's
                    // starting star, and it replaces the server's Num.
                    var hero = this.pdt.Heros.Find(hero2 => hero2.Id == boxItem.Id);
                    if (hero != null)
                    {
                        LJDtPNumberSettingTab item = numCfg.GetTab(heroItem.InitStar) as LJDtPNumberSettingTab;
                        boxItem.ItemType = LJItemTypeEnum.HeroFrag;
                        boxItem.Num = item.HeroResolve;
                    }
                }
            }
            else
            {
                // An unknown item id leaves name, icon, type and quality at their defaults, and
                // the item is still listed.
                LJDtPItemTab item = itemCfg.GetTab(boxItem.Id) as LJDtPItemTab;
                if (item != null)
                {
                    boxItem.Name = item.Name;
                    boxItem.IconId = item.IconResId;
                    LJItemTypeEnum itemType = (LJItemTypeEnum)item.Type;
                    boxItem.ItemType = itemType;
                    boxItem.Quality = item.Quality;
                }
            }
        }

        /// <summary>
        /// 累加白银抽取次数
        /// </summary>
        private void AddSilverDrawCount()
        {
            // Reads the stored silver draw count, adds one and writes it back as a string under
            // the same key.
            int curCount = LJPlayerSetting.Instance.GetField<int>("SDrawed", true);
            curCount++;
            LJPlayerSetting.Instance.SaveField("SDrawed", curCount.ToString(), true);
        }

        /// <summary>
        /// 累加黄金抽取次数
        /// </summary>
        private void AddGoldDrawCount()
        {
            // Same counter logic as the silver version, kept under its own key.
            int curCount = LJPlayerSetting.Instance.GetField<int>("GDrawed", true);
            curCount++;
            LJPlayerSetting.Instance.SaveField("GDrawed", curCount.ToString(), true);
        }

        /// <summary>
        /// 数据变化
        /// </summary>
        /// <param name="data">数据体</param>
        /// <param name="changeParams">变化内容</param>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {

            // Only player-data changes matter here. Several draw notices in one batch are each
            // handled in full, including opening the pick panel.
            if (data is LJDtPlayerMe)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayerMe.OPBoxDrawNotice)
                    {
                        LJDtPlayerMe.OPBoxDrawNotice paraBoxDraw = param as LJDtPlayerMe.OPBoxDrawNotice;

                        // The local draw counters are bumped per notice. A box type that is
                        // neither silver nor gold changes neither.
                        if (paraBoxDraw.LastBoxType == LJDtBox.LJBoxTypeEnum.BoxSilver)
                        {
                            AddSilverDrawCount();
                        }
                        if (paraBoxDraw.LastBoxType == LJDtBox.LJBoxTypeEnum.BoxGold)
                        {
                            AddGoldDrawCount();
                        }
                        // Rebuilds prices and free-draw state from the updated pdt before the
                        // panel is refreshed. If that rebuild found pending goods, it has already
                        // requested the pick panel once.
                        if (pdt != null)
                        {
                            UpdateUIData();
                        }
                        boxPanel.SetData(LJUIDataBox.Instance);

                        List<LJDtBox.LJGoodsInfo> goodsInfo = paraBoxDraw.Goods;
                        // Passes null for the opened indices, so every freshly drawn item starts
                        // closed.
                        FillBoxItemData(goodsInfo, null);
                        // Reads the count stored by UpdateUIData, which comes from pdt.GoodsInfos
                        // rather than from this notice's Goods.
                        if (LJUIDataBox.Instance.CurDrawCount == 1)
                        {
                            LJUIDataBoxUI.Instance.IsPickOne = true;
                        }
                        LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                        arg.IsModel = true;
                        arg.IsCloseAuto = false;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.BoxPickBox, arg));
                    }
                }
            }
        }

        /// <summary>
        /// 盒子里面的道具数据
        /// </summary>
        /// <param name="openIndex">已经打开的Index</param>
        private void FillBoxItemData(List<LJDtBox.LJGoodsInfo> goodsList, List<int> openIndex)
        {
            // Replaces the whole list, so items from any previous draw are discarded. The order
            // follows goodsList, which the opened indices refer to.
            LJUIDataBox.Instance.BoxeItems = new List<BoxItemUIData>();
            foreach (LJDtBox.LJGoodsInfo item in goodsList)
            {
                BoxItemUIData boxItem = new BoxItemUIData();
                boxItem.DropType = item.TypeEnum;
                boxItem.Id = item.Id;
                boxItem.Num = item.Num;
                FillBoxItemDataFromTab(boxItem);
                LJUIDataBox.Instance.BoxeItems.Add(boxItem);
            }
            // Marks the items opened earlier. Indices outside the list are skipped: with 10 items
            // and indices {0, 3, 12, -1}, only items 0 and 3 are flagged.
            if (openIndex != null)
            {
                for (int i = 0; i < openIndex.Count; i++)
                {
                    if (openIndex[i] < LJUIDataBox.Instance.BoxeItems.Count && openIndex[i] >= 0)
                    {
                        LJUIDataBox.Instance.BoxeItems[openIndex[i]].IsAlreadyOpen = true;
                    }
                }
            }
        }
    }
}
