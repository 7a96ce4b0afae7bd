/*
 * Controls the main screen panel. Initial hooks its handlers into several shared UI data
 * singletons and asks for the game-master config. Click events from the panel arrive as strings
 * and are sent to methods that open or hide other panels. Player data arrives in two ways: a query
 * answer, requested each time the panel is shown, and a PlayerMe change handler. Both copy fields
 * into LJUIDataMain and pass it to the panel through SetData. On PanelDestory the same callbacks
 * and handlers are cleared, so Initial must run before any panel message is handled.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicMain : LJUILogic
    {
        /// <summary>
        /// This is the same object as Panel, cast in Initial. Every SetData and top-menu call goes
        /// through it, so it stays null until Initial succeeds.
        /// </summary>
        private LJUIPanelMain mainPanel;
        /// <summary>
        /// Holds the latest player snapshot. Both OnDataQuery and OnDataChange write it, and
        /// OnPhysicalTipsBtnClick reads RefreshTime from it.
        /// </summary>
        private LJDtPlayerMe playerMe;
        /// <summary>
        /// Set only by a query answer. OnGetCharInfo needs it for the physical recovery settings.
        /// </summary>
        private LJDtGameMasterCfg gameCfg;

        public LJUILogicMain(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        /// <summary>
        /// Registers nothing and returns false if base.Initial fails. Most callbacks are assigned
        /// with = and so replace any earlier single callback; buyPhysicalCb is added with +=. The
        /// six notice types all go to the same handler. Only the config query is sent here; the
        /// player query is sent on PanelShow.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                mainPanel = (LJUIPanelMain)Panel;
                Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(OnPanelMsgHandler));
                LJUIDataMain.Instance.buyPhysicalCb += OnBuyPhyscial;
                //菜单操作响应
                LJUIDataMainOPMenu.Instance.OpMenu = MenuOpCallBack;
                LJUIDataMainOPMenu.Instance.ClosePanelCB = MenuOpClosePanel;
                LJUIDataMain.Instance.topMenuStateCallBack = OnChangeMenuState;
                LJUIDataUITopMain.Instance.SetMoneyState = SetTopMoney;
                LJUIDataMainOPMenuBack.Instance.MenuBackCB = MenuOpBackCB;
                LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.HeroCanEquip, OnNoticeChange);
                LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.HeroCanUpSkill, OnNoticeChange);
                LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.HeroGetNewTask, OnNoticeChange);
                LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.SummonNewHero, OnNoticeChange);
                LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.HeroGetNewDaily, OnNoticeChange);
                LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.CanCallHero, OnNoticeChange);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgGameMaster, OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                LJUIDataBuyPhysical.Instance.temp = 0;
                LJUIDataChatWorldsReplace.Instance.start = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// PanelBaseMessage values go to lifecycle handling. Strings are matched by exact
        /// comparison against the known event names. Unknown strings and any other object type are
        /// ignored.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            else if (obj is string)
            {
                string str = (string)obj;
                if (str.CompareTo("HeroBtnClickEvent") == 0)
                {
                    OnHeroBtnClick();
                }
                else if (str.CompareTo("BagBtnClickEvent") == 0)
                {
                    OnBagBtnClick();
                }
                else if (str.CompareTo("MainTaskClickEvent") == 0)
                {
                    OnMainTaskBtnClick();
                }
                else if (str.CompareTo("DailyTaskClickEvent") == 0)
                {
                    OnDailyTaskBtnClick();
                }
                else if (str.CompareTo("BuyGoldBtnClickEvent") == 0)
                {
                    OnBuyGoldBtnClick();
                }
                else if (str.CompareTo("BuyEnergyBtnClickEvent") == 0)
                {
                    OnBuyEnergyBtnClick();
                }
                else if (str.CompareTo("BookBtnClickEvent") == 0)
                {
                    OnBookBtnClick();
                }
                else if (str.CompareTo("JewelBtnClickEvent") == 0)
                {
                    OnJewelBtnClick();
                }
                else if (str.CompareTo("PhysicalTipsBtnClickEvent") == 0)
                {
                    OnPhysicalTipsBtnClick();
                }
            }
        }

        /// <summary>
        /// PanelShow requests fresh player data and sets LJUICDTimeManager running. It also sends
        /// the guide screen message, but only when guiding is on and a target object exists.
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                UpdatePlayerInfo();
                LJUICDTimeManager.Instance.IsRun = true;
                if (LJGlobal.isGuider && LJGlobal.guiderTargetObj != null)
                    LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuiderSetScreen(LJGlobal.guiderTargetObj.transform, false));
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                // The callbacks are cleared on destroy so the shared data singletons no longer
                // call into this controller. The notice and PlayerMe change handlers are removed
                // for the same reason.
                LJUIDataMain.Instance.buyPhysicalCb = null;
                LJUIDataMainOPMenu.Instance.OpMenu = null;
                LJUIDataMainOPMenuBack.Instance.MenuBackCB = null;
                LJUIDataMainOPMenu.Instance.ClosePanelCB = null;
                LJUIDataMain.Instance.topMenuStateCallBack = null;
                LJUIDataUITopMain.Instance.SetMoneyState = null;
                LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.HeroCanEquip, OnNoticeChange);
                LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.HeroCanUpSkill, OnNoticeChange);
                LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.HeroGetNewTask, OnNoticeChange);
                LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.SummonNewHero, OnNoticeChange);
                LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.HeroGetNewDaily, OnNoticeChange);
                LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.CanCallHero, OnNoticeChange);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            }
        }

        /// <summary>
        /// Opens the hero panel as modal and not auto-closing, with a blurred background. The other
        /// button handlers below build their MsgArg the same way and differ only in these flags and
        /// the panel id.
        /// </summary>
        private void OnHeroBtnClick()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = false;
            msgArg.IsShowBlurBg = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.HeroStaticPanel, msgArg));
        }

        /// <summary>
        /// Queries only the base player fields. The answer comes back through OnDataQuery, which
        /// sets playerMe.
        /// </summary>
        private void UpdatePlayerInfo()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
        }

        /// <summary>
        /// If the changed data is not an LJDtPlayerMe, playerMe is set to null and nothing is
        /// pushed to the panel.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            playerMe = data as LJDtPlayerMe;
            if (playerMe != null)
                OnChangeCharInfo();
        }

        /// <summary>
        /// Each answer fills one of the two fields. OnGetCharInfo runs only once both are non-null,
        /// so whichever answer arrives second triggers it. The notice refresh runs after every
        /// answer.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtGameMasterCfg)
            {
                gameCfg = data as LJDtGameMasterCfg;
            }

            if (playerMe != null && gameCfg != null)
            {
                OnGetCharInfo();
            }

            OnNoticeChange(null);
        }

        /// <summary>
        /// Used on the change path. Compared with OnGetCharInfo, it also copies arena, expedition
        /// and maze money and StaminaPointMax, but does not touch the recovery settings.
        /// </summary>
        private void OnChangeCharInfo()
        {
            LJUIDataMain data = LJUIDataMain.Instance;

            data.name = playerMe.Name;
            data.level = playerMe.Level;
            data.vipLevel = (byte)playerMe.VipLevel;
            data.arenaMoney = playerMe.RacePoint;
            data.expeditionMoney = playerMe.DragonMoney;
            data.mazeMoney = playerMe.MazeMoney;
            data.diamond = playerMe.Diamond;
            data.gold = playerMe.Gold;
            data.headIconId = playerMe.HeadIconResId;
            data.curStren = playerMe.CurStrength;
            data.maxStren = playerMe.MaxStrength;
            data.StaminaPoint = playerMe.StaminaPoint;
            data.StaminaPointMax = playerMe.StaminaPointMax;

            mainPanel.SetData(data);

            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = false;
            msgArg.IsCloseAuto = false;
        }

        /// <summary>
        /// Used on the query path. It copies fewer currency fields than OnChangeCharInfo, but it
        /// adds the physical recovery settings from config tab 0.
        /// </summary>
        private void OnGetCharInfo()
        {
            LJUIDataMain data = LJUIDataMain.Instance;

            data.name = playerMe.Name;
            data.level = playerMe.Level;
            data.vipLevel = (byte)playerMe.VipLevel;
            data.diamond = playerMe.Diamond;
            data.gold = playerMe.Gold;
            data.headIconId = playerMe.HeadIconResId;
            data.curStren = playerMe.CurStrength;
            data.maxStren = playerMe.MaxStrength;
            data.StaminaPoint = playerMe.StaminaPoint;

            // The value is split on '|': the first part becomes the recovery time and the second
            // the amount per tick. For example, "300|1" gives physicalRecoverTime 300 and
            // physicalRecoverNumPerTime 1. An empty or null value leaves the earlier values
            // unchanged. A value with one part, or a non-numeric part, makes the parse throw.
            string temp = (gameCfg.GetTab(0) as LJDtGameMasterTab).PhysicalRecovery;
            if (temp != "" && temp != null)
            {
                string[] tempa = temp.Split('|');
                data.physicalRecoverNumPerTime = int.Parse(tempa[1]);
                data.physicalRecoverTime = int.Parse(tempa[0]);
            }
            mainPanel.SetData(data);

            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = false;
            msgArg.IsCloseAuto = false;
        }

        /// <summary>
        /// Opens the bag panel as modal and auto-closing, with no blurred background.
        /// </summary>
        private void OnBagBtnClick()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.BagMainPanel, msgArg));
        }

        private void OnMainTaskBtnClick()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.MainTaskPanel, msgArg));
        }

        private void OnDailyTaskBtnClick()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            msgArg.IsShowBlurBg = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.DailyTask, msgArg));
        }

        /// <summary>
        /// Nothing is shown unless CheckIsOpen reports the ExchangeGold function as open.
        /// </summary>
        private void OnBuyGoldBtnClick()
        {
            if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.ExchangeGold, true))
            {
                LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
                msgArg.IsModel = true;
                msgArg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.ExchangeGoldPanel, msgArg));
            }
        }

        /// <summary>
        /// No panel is opened here; the whole purchase is left to LJUIDataBuyPhysical.
        /// </summary>
        private void OnBuyEnergyBtnClick()
        {
            LJUIDataBuyPhysical.Instance.BuyPhysical();
        }

        private void OnBookBtnClick()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = false;
            msgArg.IsShowBlurBg = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.HandBookPanel, msgArg));
        }

        private void OnJewelBtnClick()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.BuyVipAndChargePanel, msgArg));
        }

        /// <summary>
        /// The sound flag is true only during this SetData call. Later SetData calls with the same
        /// instance then do not play the sound again.
        /// </summary>
        private void OnBuyPhyscial(object obj)
        {

            LJUIDataUIMain.Instance.IsPlayAddPhysicalSound = true;
            mainPanel.SetData(LJUIDataUIMain.Instance);
            LJUIDataUIMain.Instance.IsPlayAddPhysicalSound = false;
        }

        /// <summary>
        /// Acts as a toggle driven by physicalTipShow. The hide branch clears the flag; the show
        /// branch does not set it here.
        /// </summary>
        private void OnPhysicalTipsBtnClick()
        {
            if (LJUIDataPhysicalTip.Instance.physicalTipShow)
            {
                LJUIDataPhysicalTip.Instance.physicalTipShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PhysicalTips));
            }
            else
            {
                // If server time has passed the stored refresh time, the next refresh is moved one
                // day later, and only one day is added. For example, a refresh time of 05:00 today
                // with server time 09:00 becomes 05:00 tomorrow.
                LJUIDataExchangeGold.Instance.refreshTime = playerMe.RefreshTime;
                if (LJTime.ServerTime.Ticks - LJUIDataExchangeGold.Instance.refreshTime.Value.Ticks > 0)
                    LJUIDataExchangeGold.Instance.refreshTime = LJUIDataExchangeGold.Instance.refreshTime + new TimeSpan(24, 0, 0);
                // For each Diamond2XDL item whose last exchange was more than one day before the
                // next refresh, buyPhysicalTime is reset to 0. For example, with the next refresh
                // at 05:00 tomorrow, an exchange made two days ago counts as stale.
                foreach (LJDtPlayerMe.LJExchangeItem ex in LJUIDataExchangeGold.Instance.exchangeItems)
                {
                    if (ex.Type == LJExchangeMoneyTypeEnum.Diamond2XDL)
                    {
                        if (LJUIDataExchangeGold.Instance.refreshTime.Value - ex.LastExchangeTime > new TimeSpan(1, 0, 0, 0))
                        {
                            LJUIDataExchangeGold.Instance.buyPhysicalTime = 0;
                        }
                    }
                }
                LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
                msgArg.IsModel = false;
                msgArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PhysicalTips, msgArg));
            }

        }

        /// <summary>
        /// The argument is ignored. This method serves both as the notice callback and as the
        /// refresh after every query answer.
        /// </summary>
        private void OnNoticeChange(object obj)
        {
            mainPanel.SetData(LJUIDataUINotice.Instance);
        }

        /// <summary>
        /// True marks the menu as open. False marks it closed and records the triggering panel id;
        /// the id is ignored when the menu opens.
        /// </summary>
        private void MenuOpCallBack(bool flag, int id)
        {
            if (flag)
            {
                LJUIDataMainOPMenu.Instance.IsOpenMenu = true;
            }
            else
            {
                LJUIDataMainOPMenu.Instance.IsOpenMenu = false;
                LJUIDataMainOPMenu.Instance.OpenTriggerPanelId = id;
            }

            mainPanel.SetData(LJUIDataMainOPMenu.Instance);
        }

        /// <summary>
        /// obj must be a boxed bool, or the cast throws.
        /// </summary>
        private void MenuOpBackCB(object obj)
        {
            bool flag = (bool)obj;
            if (flag)
            {
                LJUIDataMainOPMenuBack.Instance.IsFullBack = true;
            }
            else
            {
                LJUIDataMainOPMenuBack.Instance.IsFullBack = false;
            }
            mainPanel.SetData(LJUIDataMainOPMenuBack.Instance);
        }

        /// <summary>
        /// As in MenuOpBackCB, obj must be a boxed bool. True shows the top menu and false hides
        /// it.
        /// </summary>
        private void OnChangeMenuState(object obj)
        {
            bool flag = (bool)obj;
            if (flag)
            {
                mainPanel.ShowTopMenu();
            }
            else
            {
                mainPanel.HideTopMenu();
            }
        }

        /// <summary>
        /// The id comes from obj.ToString(), and a non-numeric value does nothing.
        /// OpenTriggerPanelId holds the parsed id only while the close-panel data is pushed, then
        /// is set back to -1.
        /// </summary>
        private void MenuOpClosePanel(object obj)
        {
            int id = 0;
            if (Int32.TryParse(obj.ToString(), out id))
            {
                LJUIDataMainOPMenu.Instance.OpenTriggerPanelId = id;
                mainPanel.SetData(LJUIDataMainOPMenuClosePanel.Instance);
                LJUIDataMainOPMenu.Instance.OpenTriggerPanelId = -1;
            }
        }

        /// <summary>
        /// The argument is ignored; the panel is sent the current LJUIDataUITopMain instance.
        /// </summary>
        private void SetTopMoney(object obj)
        {
            mainPanel.SetData(LJUIDataUITopMain.Instance);
        }
    }
}
