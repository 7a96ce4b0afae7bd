/*
 * Drives the mission-info panel and its sweep popups, plus a new-map hint panel.
 * LJUILogicMissionInfo loads VIP and number-setting config at start and re-reads player data each
 * time its panel shows. A sweep button runs CanWipeout's checks and then sends a wipe-out
 * operation. The result comes back through OnGetItems, which stores it in the shared LJUIDataMap
 * singleton and opens the WipeOutOnce or WipeOutTenth panel. Those two popup logics read the same
 * LJUIDataMap when shown, and obey auto-hide only while its canHide flag is true; WipeOut sets
 * that flag to false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Handles the mission-info panel: the next and back buttons, single and multi sweeps, mission
    /// resets, the tips toggle and the all-star popup.
    /// </summary>
    public class LJUILogicMissionInfo:LJUILogic
    {
        /// <summary>
        /// Filled by OnDataQuery and null until the query answers; CanWipeout returns false while
        /// this or playerMe is still null.
        /// </summary>
        private LJDtVipCfg vipCfg = null;
        private LJDtPNumberSettingCfg numCfg = null;
        /// <summary>
        /// Set only by OnDataQuery from the PlayerMe query sent on PanelShow and PanelSwitchTop.
        /// OnGetItems declares its own local of the same name, so change notifications do not
        /// update this field.
        /// </summary>
        private LJDtPlayerMe playerMe = null;
        /// <summary>
        /// Stops a second sweep request while one is pending. WipeOut sets it to false; a sweep
        /// result in OnGetItems or a PanelShow sets it back to true.
        /// </summary>
        private bool canClickWipeOutBtn = true;
        /// <summary>
        /// Records which sweep button was pressed last, so the scroll-shortage dialog callback
        /// resends the same sweep type.
        /// </summary>
        private bool wipeOutOnce = true;
        static Dictionary<string, int> mi;
        public LJUILogicMissionInfo(byte id, LJUIPanel panel) : base(id, panel) { }
        /// <summary>
        /// Registers for panel messages and for PlayerMe changes (sweep results), then asks for all
        /// VIP and number-setting rows. Both answers arrive in OnDataQuery. Player data is not
        /// queried here; that happens on PanelShow.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnGetItems));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                return true;
            }
            return false;
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtVipCfg)
            {
                vipCfg = data as LJDtVipCfg;
                // Stores the key of the first VIP tab, in GetTabKeys order, that allows multi
                // sweeps. CanWipeout shows that key in its "needs VIP" error. If no tab allows it,
                // the stored value stays as it was.
                foreach (byte key in vipCfg.GetTabKeys())
                {
                    if((vipCfg.GetTab(key) as LJDtVipTab).canWipeOutTenth)
                    {
                        LJUIDataMap.Instance.wipeOutMoreVipLevel = key;
                        break;
                    }
                }
            }
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtPNumberSettingCfg)
            {
                numCfg = data as LJDtPNumberSettingCfg;
                LJUIDataMap.Instance.resetCost.Clear();
                // Reads tabs 1, 2, 3 and so on until the first tab whose ResetEliteSpend is 0. For
                // example, spends 10, 20, 50 followed by 0 give resetCost [10, 20, 50] and
                // resetCostListCount 2, the index of the last cost. CanResetMission uses that
                // index for every reset past the end of the list.
                for(int i = 1; ; ++i)
                {
                    LJDtPNumberSettingTab tab = numCfg.GetTab(i) as LJDtPNumberSettingTab;
                    if(tab.ResetEliteSpend == 0)
                    {
                        break;
                    }
                    LJUIDataMap.Instance.resetCost.Add(tab.ResetEliteSpend);
                }
                LJUIDataMap.Instance.resetCostListCount = (byte)(LJUIDataMap.Instance.resetCost.Count - 1);
            }
        }

        void OnPanelMsgHandler(object obj)
        {
            // Base lifecycle messages arrive as the enum; button events arrive as strings. Any
            // other object is ignored.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    // Reopening the panel unlocks the sweep buttons, so a refused sweep that never
                    // got a result does not leave them locked.
                    canClickWipeOutBtn = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnGetItems));
                    // Removes the AllianceTuitu handler that OnClickNextBtn registers, so no
                    // callback reaches this logic after the panel is destroyed.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtAllianceTuitu, OnDataChange));
                    break;
                case LJUIDefine.PanelBaseMessage.PanelSwitchTop:
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
                    break;
            }
        }

        void ProcessPanelMessage(string message)
        {
            // Strings that match none of the cases are ignored.
            switch (message)
            {
                case "NextBtnEvent":
                    OnClickNextBtn();
                    break;
                case "BackBtnEvent":
                    OnClickBackBtn();
                    break;
                case "ClearMissionOneTimeBtnEvent":
                    OnClickClearMissionOneTimeBtn();
                    break;
                case "ClearMissionTenTimeBtnEvent":
                    OnClickClearMissionTenTimeBtn();
                    break;
                case "RestBtnEvent":
                    OnRestBtnClick();
                    break;
                case "TipsBtnClickEvent":
                    OnTipsBtnClick();
                    break;
                case "AllStarBtnClickEvent":
                    OnAllStarBtnClick();
                    break;
            }
        }

        /// <summary>
        /// In alliance mode the current mission must first pass CheckMissionNotPassPrompt. The
        /// enter operation is then sent with the selected chapter, and the Fight panel opens later,
        /// from OnDataChange, once the enter result arrives. Outside alliance mode the Fight panel
        /// opens at once.
        /// </summary>
        void OnClickNextBtn()
        {
            if(LJUIDataFight.Instance.IsBackToAlliance)
            {
                ushort curMissionId = (ushort)LJMapManager.Instance.GetCurMissionId();
                LJMapPassError err = LJMapManager.Instance.CheckMissionNotPassPrompt(curMissionId);
                if(err != LJMapPassError.Pass)
                {
                    LJUIUtils.Instance.ShowTipInfo(LJUIUtils.Instance.GetString("E_C144"));
                    return;
                }

                LJDtAllianceTuitu.OPAllianceTuituEnter op = new LJDtAllianceTuitu.OPAllianceTuituEnter();
                op.ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAllianceTuitu, op));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtAllianceTuitu, OnDataChange));
            }
            else
            {
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Fight);
            }
        }

        /// <summary>
        /// Acts only on AllianceTuitu changes. For each enter result in the list, it copies
        /// FirstEnterTime into the shared alliance data before opening the Fight panel.
        /// </summary>
        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if(data is LJDtAllianceTuitu)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if(param is LJDtAllianceTuitu.OPAllianceTuituEnterRes)
                    {
                        LJDtAllianceTuitu tuiTu = (LJDtAllianceTuitu)data;
                        LJUIDataAllianceTuituData.Instance.EnterTime = tuiTu.FirstEnterTime;
                        LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Fight);
                    }
                }
            }
        }

        void OnClickBackBtn()
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MapInfo);
        }

        void OnClickClearMissionOneTimeBtn()
        {
            // Set before the checks so that, if CanWipeout opens the scroll-shortage dialog, its
            // OK sends a single sweep.
            wipeOutOnce = true;
            if (canClickWipeOutBtn && CanWipeout(1, false))
            {
                WipeOut(LJSweepType.One);
            }
        }
        void OnClickClearMissionTenTimeBtn()
        {
            wipeOutOnce = false;
            // The sweep count comes from LJUIDataMap.wipeOutTime, not a fixed 10, and the VIP
            // check is enabled.
            if(canClickWipeOutBtn && CanWipeout(LJUIDataMap.Instance.wipeOutTime, true))
            {
                WipeOut(LJSweepType.Times);
            }
        }

        /// <summary>
        /// Locks the sweep buttons and blocks the result popups from auto-hiding until the server
        /// replies. OnGetItems unlocks the buttons whenever a sweep result arrives; a refused sweep
        /// sends none, so showing the panel again unlocks them too.
        /// </summary>
        void WipeOut(LJSweepType type)
        {
            canClickWipeOutBtn = false;
            LJUIDataMap.Instance.canHide = false;
            LJDtPlayerMe.OPWipeOut op = new LJDtPlayerMe.OPWipeOut();
            op.MissionId = LJMapManager.Instance.GetCurMissionId();
            op.SweepType = type;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));
        }

        /// <summary>
        /// Runs the checks in order, and each failure shows its own prompt and returns false, so
        /// only the first failure is seen. A multi sweep needs a VIP tab with canWipeOutTenth.
        /// Strength must cover (Cost + CostWin) times the count: with Cost 5, CostWin 1 and 10
        /// sweeps, the player needs 60. Next comes the daily fight limit, then sweep scrolls.
        /// </summary>
        bool CanWipeout(int wipeTime, bool wipeTenth)
        {
            if(vipCfg == null || playerMe == null)
            {
                return false;
            }
            ushort curMissionId = (ushort)LJMapManager.Instance.GetCurMissionId();
            LJDtMissionTab tab = LJMapManager.Instance.GetMissionTab(curMissionId);

            LJDtVipTab vipTab = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
            if (wipeTenth && !vipTab.canWipeOutTenth)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MsnSweepNeedVipLv, LJUIDataMap.Instance.wipeOutMoreVipLevel.ToString());
                return false;
            }
            if(playerMe.CurStrength < (tab.Cost +  tab.CostWin) * wipeTime)
            {
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("LowPhysical"),
                                LJUIUtils.Instance.GetString("Yes"),
                                LJUIUtils.Instance.GetString("No"),
                                DialogStyle.OK_CLOSE, OnCallBackDialogLowPhysical,false);
                return false;
            }
            // The daily cap grows with resets: a limit of 3 with resetNumber 1 blocks at 6 fights.
            // A limit of 0 skips this check. When blocked, the reset prompt is shown and its
            // result is returned, which is false.
            if(LJUIDataMap.Instance.missionDayFightCount >= tab.FightLimitTimesEveryDay * (LJUIDataMap.Instance.resetNumber + 1) && tab.FightLimitTimesEveryDay != 0)
            {
                return CanResetMission(vipTab.ResetElite);
            }
            // When scrolls are short, the dialog text gets the count times SweepLowPay; 10 sweeps
            // at 2 each shows 20. Pressing OK still sends the sweep, through
            // OnCallBackDialogWipeOutUseDia.
            if(CheckWipeScrollNum() < wipeTime)
            {
                byte needNum = LJUIUtils.Instance.GetGameMasterTab().SweepLowPay;
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("SweepTimesNotEnough", (wipeTime*needNum).ToString(), wipeTime.ToString()),
                                LJUIUtils.Instance.GetString("Yes"),
                                LJUIUtils.Instance.GetString("No"),
                                DialogStyle.OK_CLOSE, OnCallBackDialogWipeOutUseDia);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the Number of the first bag entry whose ItemId equals the game master's
        /// SweepTicketId, or 0 if there is none. Later stacks with the same id are not added in.
        /// </summary>
        int CheckWipeScrollNum()
        {
            for(int i = 0; i < playerMe.BagItems.Count; ++i)
            {
                LJDtBagItem bagItem = playerMe.BagItems[i];
                if(bagItem.ItemId == LJUIUtils.Instance.GetGameMasterTab().SweepTicketId)
                {
                    return bagItem.Number;
                }
            }
            return 0;
        }
        /// <summary>
        /// Sends the sweep that was asked for, using wipeOutOnce, without running CanWipeout again.
        /// </summary>
        void OnCallBackDialogWipeOutUseDia(object obj)
        {
            if(LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                if (wipeOutOnce)
                {
                    WipeOut(LJSweepType.One);
                }
                else
                {
                    WipeOut(LJSweepType.Times);
                }
                
            }
        }
        /// <summary>
        /// OK starts the strength purchase; any other choice does nothing.
        /// </summary>
        void OnCallBackDialogLowPhysical(object obj)
        {
            if(LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJUIDataBuyPhysical.Instance.BuyPhysical();
            }
        }
        /// <summary>
        /// OK opens the BuyVip panel as a modal that does not close by itself.
        /// </summary>
        void OnCallBackDialogLowVip(object obj)
        {
            if(LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.BuyVip, arg));
            }
        }
        private void OnCallBackDialogResetMission(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                ResetMission();
            }
        }
        /// <summary>
        /// Always returns false; it only shows a prompt. If the VIP allows more resets than
        /// resetNumber, it shows the reset dialog. The cost is resetCost[resetNumber], or the last
        /// cost once resetNumber is past the list. With costs [10, 20, 50], resetNumber 4 and an
        /// allowance of 6, the dialog shows cost 50, 2 resets left and 6 in total. Otherwise, VIP
        /// level 15 or higher gets error 31, and lower levels get the offer to raise VIP.
        /// </summary>
        bool CanResetMission(int nowVipResetNum)
        {
            if(LJUIDataMap.Instance.resetNumber < nowVipResetNum)
            {
                int cost = 0;
                if(LJUIDataMap.Instance.resetNumber < LJUIDataMap.Instance.resetCost.Count)
                {
                    cost = LJUIDataMap.Instance.resetCost[LJUIDataMap.Instance.resetNumber];
                }
                else
                {
                    cost = LJUIDataMap.Instance.resetCost[LJUIDataMap.Instance.resetCostListCount];
                }
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("ResetMission",cost.ToString(),
                    (nowVipResetNum - LJUIDataMap.Instance.resetNumber).ToString(),nowVipResetNum.ToString()),
                                LJUIUtils.Instance.GetString("Yes"),
                                LJUIUtils.Instance.GetString("No"),
                                DialogStyle.OK_CLOSE, OnCallBackDialogResetMission);
                return false;
            }
            if((int)playerMe.VipLevel >= 15)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(31, string.Empty);
                return false;
            }
            LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("NeedVipUpToResetMission"),
                            LJUIUtils.Instance.GetString("Yes"),
                            LJUIUtils.Instance.GetString("No"),
                            DialogStyle.OK_CLOSE, OnCallBackDialogLowVip);
            return false;
        }
        /// <summary>
        /// Sends the reset operation for the current mission. Local reset counters are not changed
        /// here.
        /// </summary>
        void ResetMission()
        {
            LJDtPlayerMe.OPResetMission op = new LJDtPlayerMe.OPResetMission();
            op.MissionId = LJMapManager.Instance.GetCurMissionId();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));
        }


        /// <summary>
        /// Runs on every PlayerMe change, and reacts only to wipe-out results in the change list.
        /// </summary>
        void OnGetItems(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtPlayerMe playerMe = data as LJDtPlayerMe;
            if (playerMe != null)
            {
                foreach (LJDtOperationParam changeParam in changeParams)
                {
                    if (changeParam is LJDtPlayerMe.OPWipeOutRes)
                    {
                        LJDtPlayerMe.OPWipeOutRes opWipeOutRes = changeParam as LJDtPlayerMe.OPWipeOutRes;
                        // Unlocks the buttons for any wipe-out result, even one with no sweep
                        // entries.
                        canClickWipeOutBtn = true;
                        // Stored in LJUIDataMap because the popup logics pass that object to their
                        // panels on PanelShow.
                        LJUIDataMap.Instance.sweepResults = opWipeOutRes.Res.SweepResults;
                        LJUIDataMap.Instance.addItems = opWipeOutRes.Res.AddItemd;
                        if (LJUIDataMap.Instance.sweepResults != null && LJUIDataMap.Instance.sweepResults.Count > 0)
                        {
                            canClickWipeOutBtn = true;
                            // One result opens WipeOutOnce; more than one opens WipeOutTenth. Both
                            // are modal and auto-closing. Null DrownItems are replaced with empty
                            // lists first, so every result carries a list.
                            if (LJUIDataMap.Instance.sweepResults.Count == 1)
                            {
                                if(LJUIDataMap.Instance.sweepResults[0].DrownItems == null)
                                {
                                    LJUIDataMap.Instance.sweepResults[0].DrownItems = new List<LJGoodsInfo>();
                                }
                                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                                arg.IsModel = true;
                                arg.IsCloseAuto = true;
                                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.WipeOutOnce, arg));
                            }
                            else
                            {
                                for(int i = 0; i < LJUIDataMap.Instance.sweepResults.Count; ++i)
                                {
                                    if (LJUIDataMap.Instance.sweepResults[i].DrownItems == null)
                                    {
                                        LJUIDataMap.Instance.sweepResults[i].DrownItems = new List<LJGoodsInfo>();
                                    }
                                }
                                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                                arg.IsModel = true;
                                arg.IsCloseAuto = true;
                                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.WipeOutTenth, arg));
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// The reset button goes straight to CanResetMission with the player's current VIP tab, and
        /// its result is discarded. This needs vipCfg and playerMe to have been loaded.
        /// </summary>
        void OnRestBtnClick()
        {
            LJDtVipTab tab = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
            CanResetMission(tab.ResetElite);
        }

        /// <summary>
        /// TipsShow is shared state. The sweep popups set it to false when they close the Hint
        /// panel, so the next press opens it again.
        /// </summary>
        void OnTipsBtnClick()
        {
            if (LJUIDataSign.Instance.TipsShow)
            {
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.Hint));
            }
            else
            {
                LJUIDataSign.Instance.TipsShow = true;
                LJMsgUIShow.MsgArg isModel = new LJMsgUIShow.MsgArg();
                isModel.IsModel = false;
                isModel.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.Hint, isModel));
            }
        }

        /// <summary>
        /// Opens the all-star tips as a modal that closes by itself.
        /// </summary>
        void OnAllStarBtnClick()
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.AllStarTips, arg));
        }
    }
    /// <summary>
    /// Handles only the hint panel's hide: if GameRateTime is below 5 and ShowEvaluatePanel is set,
    /// hiding opens the GameEvaluate panel.
    /// </summary>
    public class LJUILogicNewMapHint : LJUILogic
    {
        public LJUILogicNewMapHint(byte id, LJUIPanel panel) : base(id, panel) { }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    if(LJPlayerSetting.Instance.GameRateTime < 5 && LJUIDataMap.Instance.ShowEvaluatePanel)
                    {
                        LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.GameEvaluate);
                    }
                    break;
                    
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
                default:
                    break;
            }
        }

        void ProcessPanelMessage(string message)
        {
        }
    }
    
    /// <summary>
    /// Popup for a single sweep result. On PanelShow it hands LJUIDataMap to the panel, and it
    /// obeys auto-hide only while canHide is true.
    /// </summary>
    public class LJUILogicWipeOutOnce : LJUILogic
    {
        LJUIPanelWipeOutOnce wipeOncePanel;
        LJUIDataMap dataMap;
        public LJUILogicWipeOutOnce(byte id, LJUIPanel panel) : base(id, panel) { }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                wipeOncePanel = (LJUIPanelWipeOutOnce)Panel;
                dataMap = LJUIDataMap.Instance;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // The two checks are independent; only one can match a given message.
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                if (dataMap.canHide)
                {
                    HidePanel();
                }
            }
            if(message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                wipeOncePanel.SetData(dataMap);
            }
        }
        /// <summary>
        /// Besides hiding itself, it closes the Hint panel and clears TipsShow, so the tips toggle
        /// starts from closed.
        /// </summary>
        void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.WipeOutOnce));
            LJUIDataSign.Instance.TipsShow = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.Hint));
        }

        void ProcessPanelMessage(string message)
        {
        }
    }
    /// <summary>
    /// Popup for a multi-sweep result. It behaves like the single-sweep popup, except that the
    /// canHide check lives in HidePanel, and the panel's own HidePanel runs before the hide message
    /// is sent.
    /// </summary>
    public class LJUILogicWipeOutTenth : LJUILogic
    {
        LJUIPanelWipeOutTenth wipeTenthPanel;
        LJUIDataMap dataMap;
        public LJUILogicWipeOutTenth(byte id, LJUIPanel panel) : base(id, panel) { }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                wipeTenthPanel = (LJUIPanelWipeOutTenth)Panel;
                dataMap = LJUIDataMap.Instance;
                return true;
            }
            return false;
        }

        void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                HidePanel();
            }else if(message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                wipeTenthPanel.SetData(dataMap);
            }
        }

        void HidePanel()
        {
            // While canHide is false, auto-hide leaves this popup, and the Hint panel, open.
            if (dataMap.canHide)
            {
                wipeTenthPanel.HidePanel();
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.WipeOutTenth));
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.Hint));
            }
        }

        void ProcessPanelMessage(string message)
        {
        }
    }
}
