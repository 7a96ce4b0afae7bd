/*
 * Drives the diamond-to-gold exchange screen. It loads the number settings, the VIP settings and
 * the player's own data, then works out the current price tier and how many exchanges are left,
 * and hands the results to the panel. Initial sends three queries whose answers may arrive in any
 * order, and OnDataQuery waits for all three before calling OnGetCharInfo. OnGetCharInfo fills the
 * shared LJUIDataExchangeGold instance, including its tabNum threshold list. OnChangeCharInfo
 * later reuses that list when an exchange result arrives through OnDataChange. Both buttons pass
 * CheckMax first, and the many-times button opens the tips panel instead of exchanging directly.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 兑换金币界面--此界面为兑换金币界面
    /// </summary>
    public class LJUILogicExchangeGold : LJUILogic
    {
        /// <summary>
        /// 兑换金币面板 UI
        /// </summary>
        private LJUIPanelExchangeGold exchangeGoldPanel;
        /// <summary>
        /// 数值配置表 D
        /// </summary>
        private LJDtPNumberSettingCfg numCfg;
        /// <summary>
        /// 玩家 D
        /// </summary>
        private LJDtPlayerMe playerMe;
        /// <summary>
        /// VIP 配置表 D
        /// </summary>
        private LJDtVipCfg vipCfg;
        /// <summary>
        /// 构造选择界面逻辑对象
        /// </summary>
        /// <param name="id">界面逻辑对象ID</param>
        /// <param name="panel">
        /// 此界面逻辑对象对应的界面实现对象
        /// </param>
        public LJUILogicExchangeGold(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }


        /// <summary>
        /// 初始化对象到默认状态
        /// </summary>
        /// <returns>初始化成功与否状态</returns>
        protected override bool Initial()
        {
            // If the base set-up fails, no handlers or queries are registered and false is
            // returned.
            if (base.Initial())
            {
                // 添加面板消息接收协议
                this.exchangeGoldPanel = (LJUIPanelExchangeGold)this.Panel;
                this.Panel.AddMsgHandler(this.OnPanelMsgHandler);

                // All three queries answer through OnDataQuery; the two config tables use QPAll
                // while the player query uses QPBase.
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtQuery(
                        LJDataGlobal.IdDtCfgNumber,
                        this.OnDataQuery,
                        new LJData.QPAll()));

                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtQuery(
                        LJDataGlobal.IdDtCfgVip,
                        this.OnDataQuery,
                        new LJData.QPAll()));

                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtQuery(
                        LJDataGlobal.IdDtPlayerMe,
                        this.OnDataQuery,
                        new LJDtPlayer.QPBase()));

                // Registers for player data changes so exchange results reach OnDataChange; the
                // matching removal happens on PanelDestory.
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(
                        LJDataGlobal.IdDtPlayerMe,
                        this.OnDataChange));

                return true;
            }

            return false;
        }

        /// <summary>
        /// 接收面板的消息
        /// </summary>
        /// <param name="obj">
        /// 面板消息
        /// </param>
        private void OnPanelMsgHandler(object obj)
        {
            // Base lifecycle messages and string events from the panel share this one entry point.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                // The three event strings are distinct constants, so at most one branch runs even
                // though these are separate ifs. RefreshLayout comes from the panel's OnUpdate
                // when the daily refresh time passes.
                if (message.CompareTo(LJUIPanelExchangeGold.UseOnceBtnClickEvent) == 0)
                {
                    this.OnUseOnceBtnClick();
                }
                if (message.CompareTo(LJUIPanelExchangeGold.UseManyBtnClickEvent) == 0)
                {
                    this.OnUseManyBtnClick();
                }
                if (message.CompareTo(LJUIPanelExchangeGold.RefreshLayout) == 0)
                {
                    this.OnGetCharInfo();
                }
            }
        }

        /// <summary>
        /// 响应面板基本消息
        /// </summary>
        /// <param name="message">
        /// 消息对应的值
        /// </param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // The player data is queried again on every show. The two config tables are already
            // stored by then, so OnDataQuery goes straight on to recompute the display.
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtQuery(
                        LJDataGlobal.IdDtPlayerMe,
                        this.OnDataQuery,
                        new LJDtPlayer.QPBase()));
            }

            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                this.HidePanel();
            }

            // Undoes the change-handler registration made in Initial, so a destroyed panel no
            // longer receives OnDataChange calls.
            if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(
                        LJDataGlobal.IdDtPlayerMe,
                        this.OnDataChange));
            }
        }

        /// <summary>
        /// 响应数据改变的回调
        /// </summary>
        /// <param name="data">
        /// 数据中心队形
        /// </param>
        /// <param name="changeParams">
        /// 数据改变操作参数列表
        /// </param>
        private void OnDataChange(
            LJData data, List<LJDtOperationParam> changeParams)
        {
            // The field takes whatever the cast yields; the change parameters are examined only
            // when the data is LJDtPlayerMe.
            this.playerMe = data as LJDtPlayerMe;
            if (this.playerMe != null)
            {
                // Only OPExchangeMoneyRes entries are acted on; one call may carry several, and
                // each triggers a full recompute.
                foreach (LJDtOperationParam obj in changeParams)
                {
                    if (obj is LJDtPlayerMe.OPExchangeMoneyRes)
                    {
                        this.OnChangeCharInfo(obj);
                    }
                }
            }
        }

        /// <summary>
        /// 获取数据的回调
        /// </summary>
        /// <param name="data">
        /// 数据中心队形
        /// </param>
        private void OnDataQuery(LJData data)
        {
            // Each answer fills the one field matching its type; nothing is drawn until the number
            // table, the VIP table and the player data are all present.
            if (data is LJDtPNumberSettingCfg)
            {
                this.numCfg = data as LJDtPNumberSettingCfg;
            }
            if (data is LJDtPlayerMe)
            {
                this.playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtVipCfg)
            {
                this.vipCfg = data as LJDtVipCfg;
            }

            if (this.numCfg != null 
                && this.playerMe != null
                && this.vipCfg != null)
            {
                // The reset time is copied only when the player data has one. OnGetCharInfo skips
                // its reset checks while refreshTime is still unset.
                if (this.playerMe.RefreshTime.HasValue)
                {
                    LJUIDataExchangeGold.Instance.refreshTime = playerMe.RefreshTime;
                }
                
                // Needs all three fields, because OnGetCharInfo reads numCfg, vipCfg and playerMe
                // without null checks.
                this.OnGetCharInfo();
            }
        }

        /// <summary>
        /// 请求角色信息回复,改变角色UI
        /// </summary>
        /// <param name="param">
        /// 操作参数
        /// </param>
        private void OnChangeCharInfo(LJDtOperationParam param)
        {
            // OnDataChange only passes OPExchangeMoneyRes here, so the cast succeeds. The tier
            // search below relies on the tabNum thresholds that OnGetCharInfo filled earlier.
            LJDtPlayerMe.OPExchangeMoneyRes data =
                param as LJDtPlayerMe.OPExchangeMoneyRes;
            
            LJUIDataExchangeGold exData = LJUIDataExchangeGold.Instance;
            exData.exchangeItems = playerMe.exchangeItems;

            foreach (LJDtPlayerMe.LJExchangeItem item in exData.exchangeItems)
            {
                if (item.Type == LJExchangeMoneyTypeEnum.Diamond2Gold)
                {
                    exData.buyGoldTime = item.ExchangeTimes;
                    // resultItems holds this exchange's entries, which the panel's public
                    // UpdatePanel appends as scroll-list rows.
                    exData.resultItems = data.Res.ExchangeInfos;
                    int currentIndex = 1;
                    // Finds the row whose threshold range holds the next exchange number,
                    // buyGoldTime + 1. With tabNum [1, 11, 21] and buyGoldTime 12, the next
                    // exchange is 13. Index 1 fails because 13 is not below 11, and index 2
                    // matches because 11 ≤ 13 < 21. When nothing matches, the loop stops at
                    // tabNum.Count, which is the last row. With an empty tabNum the loop never
                    // runs and row 1 is used.
                    for (currentIndex = 1; currentIndex <= exData.tabNum.Count; currentIndex++)
                    {
                        if (currentIndex == exData.tabNum.Count)
                        {
                            break;
                        }
                        if ((exData.buyGoldTime + 1 >= exData.tabNum[currentIndex-1]) 
                            && (exData.buyGoldTime + 1 < exData.tabNum[currentIndex]))
                        {
                            break;
                        }
                    }

                    // Table rows are numbered from 1, so row currentIndex pairs with threshold
                    // tabNum[currentIndex - 1].
                    LJDtPNumberSettingTab table = numCfg.GetTab(currentIndex) as LJDtPNumberSettingTab;

                    string tem = table.ExchangeGold;
                    if (tem.Length != 0)
                    {
                        // The row string is split on '|'. Field 1 goes to the diamond-cost label
                        // value and field 2 to the gold value. Both are parsed as UInt16 here,
                        // while OnGetCharInfo parses field 2 as Int32.
                        string[] tempStr = tem.Split('|');
                        exData.buyGoldMoneyNex = LJStringConverter.StringToValue<UInt16>(tempStr[1]);
                        exData.exchangeGoldNex = LJStringConverter.StringToValue<UInt16>(tempStr[2]);
                        // Exchanges left at this price end at the next threshold or at the VIP
                        // daily limit, whichever comes first. Take buyGoldTime 12 and a next
                        // threshold of 21. With a limit of 30, the result is 21 - 12 - 1 = 8. With
                        // a limit of 15, the threshold 21 exceeds the limit, so the result is 15 -
                        // 12 = 3.
                        if (currentIndex >= exData.tabNum.Count || exData.tabNum[currentIndex] > exData.nowVipExchangeTime)
                        {
                            exData.nowDiaLeftExcTime = exData.nowVipExchangeTime - exData.buyGoldTime;
                        }
                        else
                        {
                            exData.nowDiaLeftExcTime = exData.tabNum[currentIndex] - exData.buyGoldTime - 1;
                        }
                    }
                    else
                    {
                        // An empty price string ends the method before UpdatePanel, so the panel
                        // keeps its old values.
                        return;
                    }
                }
            }
            exchangeGoldPanel.UpdatePanel();
        }

        /// <summary>
        /// Rebuilds the display values from the player and config data: refresh time, VIP limits,
        /// today's exchange count, the tabNum thresholds and the current price. It then passes the
        /// shared data to the panel through SetData.
        /// </summary>
        private void OnGetCharInfo()
        {
            LJUIDataExchangeGold exData = LJUIDataExchangeGold.Instance;
            long currentTicks = LJTime.ServerTime.Ticks;
            // A single call moves the time forward at most one day, so a time more than a day
            // behind stays in the past after this step.
            if (exData.refreshTime.HasValue && currentTicks - exData.refreshTime.Value.Ticks > 0)
            {
                // This advances exData's refresh time by one day.
                exData.refreshTime = exData.refreshTime + new TimeSpan(24, 0, 0);
            }

            exData.exchangeItems = playerMe.exchangeItems;
            exData.vipMax = 15;      /**< 策划需求VIP最大等级设为15级 */
            // GoldBuy at the player's VIP level is today's exchange limit, and the same column at
            // vipMax gives the highest limit.
            exData.nowVipExchangeTime = (vipCfg.GetTab(
                (Byte)playerMe.VipLevel) as LJDtVipTab).GoldBuy;
            exData.maxVipExchangeTime = (vipCfg.GetTab(
                (Byte)exData.vipMax) as LJDtVipTab).GoldBuy;
            
            foreach (LJDtPlayerMe.LJExchangeItem item in exData.exchangeItems)
            {
                if (item.Type == LJExchangeMoneyTypeEnum.Diamond2Gold)
                {
                    exData.buyGoldTime = item.ExchangeTimes;
                    // 24 * 60 * 60 * 1000 * 10000L is one day in ticks, 864,000,000,000 at 10,000
                    // ticks per millisecond. The L suffix makes the last multiplication long. When
                    // the last exchange lies more than a day before the refresh time, the stored
                    // count is treated as zero.
                    if (exData.refreshTime.HasValue && (exData.refreshTime.Value - item.LastExchangeTime).Ticks > 24 * 60 * 60 * 1000 * 10000L)
                    {
                        exData.buyGoldTime = 0;
                    }
                    int currentIndex = 1;
                    bool isBreak = false;
                    // Walks the number table from row 1. Each row's field 0 is added to tabNum,
                    // and the code tests whether the next exchange falls between this row's
                    // threshold and the next row's. The walk goes on after a match so that tabNum
                    // receives every threshold. Example: thresholds 1, 11 and 21, then an empty
                    // row, with buyGoldTime 12. Row 2 matches (11 ≤ 13 < 21). Row 3 is the last,
                    // and since isBreak is set, its price is not used.
                    while (true)
                    {
                        LJDtPNumberSettingTab table = numCfg.GetTab(currentIndex) as LJDtPNumberSettingTab;
                        string tem = table.ExchangeGold;
                        if (tem.Length == 0)       /**< 最后一行 */
                        {
                            // Only an empty row 1 ends the method here, without SetData. A later
                            // empty row is caught one step earlier, through nextStepTable.
                            return;
                        }
                        string[] tempStr = tem.Split('|');
                        int nextStepTime = LJStringConverter.StringToValue<Int32>(tempStr[0]);
                        LJDtPNumberSettingTab nextStepTable = numCfg.GetTab(currentIndex + 1) as LJDtPNumberSettingTab;
                        exData.tabNum.Add(nextStepTime);
                        if (nextStepTable.ExchangeGold.Length == 0)     /**< 倒数第二行 */
                        {
                            // The last priced row is the fallback when no range matched. For
                            // example, buyGoldTime 25 with thresholds 1, 11 and 21 takes row 3's
                            // cost and gold.
                            if (isBreak == false)
                            {
                                exData.buyGoldMoneyNex = LJStringConverter.StringToValue<UInt16>(tempStr[1]);
                                exData.exchangeGoldNex = LJStringConverter.StringToValue<Int32>(tempStr[2]);
                            }
                            break;
                        }

                        tem = nextStepTable.ExchangeGold;
                        string[] nextStepTimeStr = tem.Split('|');
                        int finalStepTime = LJStringConverter.StringToValue<Int32>(nextStepTimeStr[0]);
                        // Uses the same range and remaining-count rule as OnChangeCharInfo, with
                        // finalStepTime as the next threshold.
                        if ((exData.buyGoldTime + 1 >= nextStepTime) && (exData.buyGoldTime + 1 < finalStepTime))
                        {
                            if (finalStepTime > exData.nowVipExchangeTime)
                            {
                                exData.nowDiaLeftExcTime = exData.nowVipExchangeTime - exData.buyGoldTime;
                            }
                            else
                            {
                                exData.nowDiaLeftExcTime = finalStepTime - exData.buyGoldTime - 1;
                            }
                            exData.buyGoldMoneyNex = LJStringConverter.StringToValue<UInt16>(tempStr[1]);
                            exData.exchangeGoldNex = LJStringConverter.StringToValue<Int32>(tempStr[2]);
                            isBreak = true;
                        }

                        currentIndex++;
                    }

                    if (exData.refreshTime.HasValue && (exData.refreshTime - item.LastExchangeTime).Value.Ticks > 24 * 60 * 60 * 1000 * 10000L)
                    {
                        exData.buyGoldTime = 0;
                    }
                }
            }

            // SetData triggers only the panel's label update; the scroll-list rows are added by
            // the public UpdatePanel after an exchange result.
            this.exchangeGoldPanel.SetData(exData);
        }

        /// <summary>
        /// 隐藏面板
        /// </summary>
        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ExchangeGold));
        }

        /// <summary>
        /// 一次兑换按钮点击回调
        /// </summary>
        private void OnUseOnceBtnClick()
        {
            // Sends one Diamond2Gold exchange on the player data. OnDataChange reacts when that
            // data reports an OPExchangeMoneyRes change.
            if (this.CheckMax())
            {
                LJDtPlayerMe.OPExchangeMoney data = new LJDtPlayerMe.OPExchangeMoney();
                data.Times = 1;
                data.type = LJExchangeMoneyTypeEnum.Diamond2Gold;
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                        new LJMsgDtOperation(
                        LJDataGlobal.IdDtPlayerMe, data));
            }
        }

        /// <summary>
        /// 快速兑换按钮点击回调
        /// </summary>
        private void OnUseManyBtnClick()
        {
            // Opens the tips panel as a modal that closes automatically; the multi-exchange
            // request itself is sent by LJUILogicExchangeGoldTips after confirmation.
            if (this.CheckMax())
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.ExchangeGoldTips, arg));
            }
        }

        /// <summary>
        /// Returns true while today's count is below the VIP limit. At the limit it shows error 23
        /// if the player is already at vipMax, and otherwise a dialog about raising VIP. It returns
        /// false in both cases, so no request is sent. Example: limit 15, count 15 and VIP 10 lead
        /// to the dialog.
        /// </summary>
        private bool CheckMax()
        {
            if (LJUIDataExchangeGold.Instance.buyGoldTime >= LJUIDataExchangeGold.Instance.nowVipExchangeTime)
            {
                if (LJUIDataExchangeGold.Instance.vipMax == (Int32)playerMe.VipLevel)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(23, string.Empty);
                }
                else
                {
                    LJUIUtils.Instance.ShowUIDialog(
                        LJUIUtils.Instance.GetString("NeedVipUpToExchangeGold", LJUIDataExchangeGold.Instance.buyGoldTime.ToString()),
                        LJUIUtils.Instance.GetString("Yes"),
                        LJUIUtils.Instance.GetString("No"),
                        DialogStyle.OK_CLOSE,
                        this.OnCallBackDialogNeedVipUp,
                        false);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs when the dialog closes; only an Ok result opens UI panel 50, as a modal that does
        /// not close automatically.
        /// </summary>
        private void OnCallBackDialogNeedVipUp(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;

                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.UI,
                    new LJMsgUIShow(50, arg));
            }
        }
    }
}
