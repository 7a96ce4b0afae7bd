/*
 * Drives the monthly sign-in panel. It loads the sign, hero, item and equipment config tables and
 * the player's own record from the data layer. Once all five have arrived, it merges them into one
 * reward entry per day of the current month in the shared LJUIDataSign singleton and hands that
 * singleton to LJUIPanelSign to draw. The panel reports clicks back as string commands, which this
 * logic turns into sign operations, dialogs or tip panels. A change handler on the player record
 * refreshes the shared data after a sign result and stores the server's refresh time, which the
 * panel polls to ask for a rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 签到
    /// </summary>
    public class LJUILogicSign : LJUILogic
    {
        /// <summary>
        /// 面板
        /// </summary>
        private LJUIPanelSign signPanel;

        /// <summary>
        /// 签到配置表
        /// </summary>
        private LJDtSignCfg signCfg;
        /// <summary>
        /// 道具配置表
        /// </summary>
        private LJDtPItemCfg itemCfg;
        /// <summary>
        /// 装备配置表
        /// </summary>
        private LJDtEquipCfg equipCfg;
        /// <summary>
        /// 英雄配置表
        /// </summary>
        private LJDtHeroCfg heroCfg;
        /// <summary>
        /// 玩家条目
        /// </summary>
        private LJDtPlayerMe playerMe;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">逻辑ID</param>
        /// <param name="panel">UI面板</param>
        public LJUILogicSign(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns>初始化是否成功</returns>
        protected override bool Initial()
        {
            // Setup goes ahead only when the base logic initialised; otherwise no handler or query
            // is registered and false is returned.
            if (base.Initial())
            {
                signPanel = (LJUIPanelSign)Panel;

                Panel.AddMsgHandler(OnPanelMsgHandler);
                // The four config tables are requested in full. OnDataQuery receives each one and
                // builds the list only after every table and the player record have arrived, in
                // whatever order they come.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgSign,
                    OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero,
                    OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem,
                    OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment,
                    OnDataQuery, new LJData.QPAll()));
                // This change handler stays registered until the panel reports PanelDestory, where
                // the matching removal is sent.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnSignChange));

                return true;
            }

            return false;
        }

        #region UI控件事件响应

        /// <summary>
        /// 界面的消息处理函数
        /// </summary>
        /// <param name="obj">消息参数</param>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string strCmd = (string)obj;
                // The command strings are the constants that LJUIPanelSign sends; a string
                // matching none of them is ignored.
                if (strCmd.CompareTo(LJUIPanelSign.CloseBtnClickEvent) == 0)
                {
                    OnCloseBtnClick();
                }
                else if (strCmd.CompareTo(LJUIPanelSign.ItemClickEvent) == 0)
                {
                    OnItemClick();
                }
                else if (strCmd.CompareTo(LJUIPanelSign.SignInfoBtnClickEvent) == 0)
                {
                    OnSignInfoBtnClick();
                }
                else if (strCmd.CompareTo(LJUIPanelSign.RefreshLayout) == 0)
                {
                    // RefreshLayout comes from the panel's OnUpdate once the stored refresh time
                    // has passed, so the day list is rebuilt from the cached tables and player
                    // record.
                    OnGetSignItem();
                }
            }
        }


        /// <summary>
        /// 处理界面基础消息(和逻辑相关的消息)
        /// </summary>
        /// <param name="message">消息</param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                // The player record is queried again each time the panel shows, so a reopened
                // panel rebuilds from current values once the answer reaches OnDataQuery.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnSignChange));
            }
        }
        #endregion

        #region 游戏数据事件处理
        /// <summary>
        /// Single callback for all five queries: each result is stored in the field matching its
        /// type, and the list is built only when all five fields are non-null. Later answers, such
        /// as the player query on each show, trigger another full rebuild.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtSignCfg)
            {
                signCfg = data as LJDtSignCfg;
            }
            if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
            }
            if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            if (playerMe != null &&signCfg != null && heroCfg != null && itemCfg != null && equipCfg!= null)
            {
                //服务器的刷新时间
                if (playerMe.RefreshTime.HasValue)
                {
                    // Only a present refresh time overwrites the shared value; an absent one keeps
                    // whatever was stored before.
                    LJUIDataSign.Instance.refreshTime = playerMe.RefreshTime;
                }
                OnGetSignItem();
            }
        }

        /// <summary>
        /// Rebuilds LJUIDataSign from the cached player record and config tables, then pushes it to
        /// the panel. Callers must have filled playerMe and the four tables first, which
        /// OnDataQuery checks for its own call.
        /// </summary>
        private void OnGetSignItem()
        {

            LJUIDataSign Instance = LJUIDataSign.Instance;
            Instance.signinTimes = playerMe.SigninTimes;
            Instance.lastSigninTime = playerMe.LastSigninTime;
            Instance.vipLevel = (int)playerMe.VipLevel;
            Instance.signinDouble = playerMe.SigninDouble;
            // The list is cleared before refilling, so a rebuild never appends a second month of
            // entries.
            Instance.signList.Clear();

            // Both the month used for the table lookup and the day count come from server time
            // shifted back five hours, the same shift the panel uses for its month caption.
            var now = LJTime.ServerTime.AddHours(-5);
            // Each month owns a block of 31 sign table ids, whatever its length. For March, (3 -
            // 1) * 31 + 1 = 63, so days 1 to 31 map to ids 63 to 93, and a 30-day month leaves its
            // last id unused.
            int startIndex = (now.Month - 1) * 31 + 1;


            // On the first day of the month, once server time is past the stored refresh time, the
            // local sign count is reset to zero before the list is drawn.
            if (LJTime.ServerTime.Day == 1)
            {
                DateTime? refreshTime = Instance.refreshTime;
                if (refreshTime.HasValue && LJTime.ServerTime > refreshTime.Value)
                {
                    Instance.signinTimes = 0;
                }
            }

            // There is one entry per calendar day: February yields 28 or 29 entries, so the
            // panel's list length follows the month.
            int countOfDays = DateTime.DaysInMonth(now.Year, now.Month);

            for (int i = 0; i < countOfDays; i++)
            {
                LJDtSignTab tmp = signCfg.GetTab(i + startIndex) as LJDtSignTab;
                SignItem item = new SignItem();
                item.SignTime = tmp.SignTime;
                item.AwardID = tmp.AwardID;
                item.AwardType = tmp.AwardType;
                item.AwardNum = tmp.AwardNum;
                item.DoubleLevel = tmp.DoubleLevel;

                // The award id is looked up in equipment, then items, then heroes. Each match
                // overwrites the fields set by earlier ones, so a hero match wins for icon and
                // name, while quality and description stay from any earlier match.
                var tabItem = equipCfg.GetTab(item.AwardID) as LJDtEquipTab;
                if (tabItem != null)
                {
                    {
                        item.IconId = tabItem.IconResId;
                        item.ItemQuality = tabItem.Quality;
                        item.AwardName = tabItem.Name;
                        item.AwardDesc = tabItem.Desc;
                        item.AwardMoney = tabItem.SellMoneys;
                        item.AwardReqLevel = tabItem.EquipLevel;
                    }
                }

                var tabPItem = itemCfg.GetTab(item.AwardID) as LJDtPItemTab;
                if (tabPItem != null)
                {
                    item.IconId = tabPItem.IconResId;
                    item.IconType = tabPItem.Type;

                    item.ItemQuality = tabPItem.Quality;
                    item.AwardName = tabPItem.Name;
                    item.AwardDesc = tabPItem.Desc;
                    item.AwardMoney = tabPItem.SellMoneys;
                    // The item level is narrowed to ushort to fit the same field that equipment
                    // fills with its level.
                    item.AwardReqLevel = (ushort)tabPItem.Level;
                }

                var tabHero = heroCfg.GetTab(item.AwardID) as LJDtHeroTab;
                if (tabHero != null)
                {
                    item.IconId = tabHero.IconResId;
                    item.AwardName = tabHero.Name;
                }
                // The award type is narrowed to a byte before being read as a drop-good enum
                // value.
                item.signIconType = (DropGoodTypeEnum)(byte)item.AwardType;
                Instance.signList.Add(item);
            }
            // The panel gets the singleton itself and writes each entry's canSign and needPay
            // flags into it, which OnItemClick reads later.
            signPanel.SetData(LJUIDataSign.Instance);
        }
        #endregion

        #region 响应界面事件

        /// <summary>
        /// The panel sets itemIndex from the clicked button before it sends ItemClickEvent; an
        /// index outside the list does nothing.
        /// </summary>
        private void OnItemClick()
        {
            if (LJUIDataSign.Instance.itemIndex >= 0 &&
                LJUIDataSign.Instance.itemIndex < LJUIDataSign.Instance.signList.Count)
            {
                var item = LJUIDataSign.Instance.signList[LJUIDataSign.Instance.itemIndex];
                if (item.canSign)
                {
                    var signop = new LJDtPlayerMe.OPSign();
                    // The requested sign count is the one-based day position: index 4, the fifth
                    // entry, asks for sign count 5.
                    signop.SignTimes = LJUIDataSign.Instance.itemIndex + 1;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(
                        LJDataGlobal.IdDtPlayerMe, signop));
                }
                else if (item.needPay)
                {
                    // A paid-only entry asks the player to confirm; OnCallBackDialogSign opens the
                    // gift activity panel only when OK was chosen.
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("NeedPaid"),
                        LJUIUtils.Instance.GetString("Yes"),
                        LJUIUtils.Instance.GetString("No"),
                        DialogStyle.OK_CLOSE, OnCallBackDialogSign, false);
                }
                else
                {
                    // Any other entry shows the map tips panel in sign-tips mode, modal and set to
                    // close on its own.
                    LJUIDataMap.Instance.showTips = tipsType.SignTips;
                    LJMsgUIShow.MsgArg args = new LJMsgUIShow.MsgArg();
                    args.IsModel = true;
                    args.IsCloseAuto = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.mapTipsPanelId, args));
                }
            }
        }
        /// <summary>
        /// Reads the choice from the shared dialog data; the argument is not used.
        /// </summary>
        private void OnCallBackDialogSign(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg args = new LJMsgUIShow.MsgArg();
                args.IsModel = true;
                args.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.ActivityGiftPanelId, args));
            }
        }

        /// <summary>
        /// 处理签到数据变化
        /// </summary>
        private void OnSignChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Only player-record changes are handled, and only two operation kinds in the change
            // list have an effect; others are skipped.
            LJDtPlayerMe tmpData = data as LJDtPlayerMe;
            if (tmpData != null)
            {
                foreach (var changeParam in changeParams)
                {
                    if (changeParam is LJDtPlayerMe.OPSignRes)
                    {
                        // After a sign result, the shared sign fields are refreshed from the
                        // record and the list is redrawn before the reward panel opens. The
                        // entries themselves are not rebuilt here; only the counts used to mark
                        // them change.
                        LJUIDataSign.Instance.lastSigninTime = tmpData.LastSigninTime;
                        LJUIDataSign.Instance.signinDouble = tmpData.SigninDouble;
                        LJUIDataSign.Instance.signinTimes = tmpData.SigninTimes;
                        LJUIDataSign.Instance.vipLevel = (int)tmpData.VipLevel;
                        signPanel.SetData(LJUIDataSign.Instance);
                        LJMsgUIShow.MsgArg args = new LJMsgUIShow.MsgArg();
                        args.IsModel = true;
                        args.IsCloseAuto = false;

                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.UISignGainPanelId, args));
                    }
                    if (changeParam is LJDtPlayerMe.OPRefreshTimeChangeNotice)
                    {
                        // A refresh-time notice only stores the new time; no redraw follows until
                        // the panel's polling or the next data answer.
                        LJUIDataSign.Instance.refreshTime = (changeParam as LJDtPlayerMe.OPRefreshTimeChangeNotice).RefreshTime;

                    }
                }
            }
        }

        /// <summary>
        /// 处理关闭按钮点击事件.
        /// </summary>
        private void OnCloseBtnClick()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.signPanelId));

        }

        /// <summary>
        /// 处理签到详情按钮点击事件.
        /// </summary>
        private void OnSignInfoBtnClick()
        {
            // The tips type is written to shared data before the words-tips panel is shown, since
            // the show message carries only the modal and auto-close settings.
            LJUIDataSign.Instance.wordsTipsType = WordsTipsType.SignTips;
            LJMsgUIShow.MsgArg args = new LJMsgUIShow.MsgArg();
            args.IsModel = true;
            args.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.WordsTipsPanelId, args));

        }

        #endregion
 
    }
}
