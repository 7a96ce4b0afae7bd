/*
 * Drives the reward queue panel. When the panel is shown, it sends four data queries that all
 * answer through OnDataQuery: alliance tuitu data, alliance, local player and alliance master
 * config. It fills the panel only once all four results are cached. While the panel is shown it
 * listens for tuitu data changes, and it re-queries everything after an apply-good result arrives.
 * String events from the panel open the reward goods list, send an apply request after a
 * membership-time check, or toggle the game tips panel. Hide and auto-hide both remove the change
 * handler.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicRewardQueue : LJUILogic
    {
        #region Fields

        /// <summary>
        /// Cached tuitu data from the last query reply. It is also pushed into
        /// LJUIDataAllianceTuituData so code outside this class can read it.
        /// </summary>
        LJPDtAllianceTuitu pdt;

        /// <summary>
        /// The same object as Panel, typed so FillData can be called on it. It is set only when
        /// initialisation succeeds.
        /// </summary>
        LJUIPanelRewardQueue listPanel;

        LJDtAlliance _dtAlliance;

        LJDtPlayerMe _playerMe;

        /// <summary>
        /// Alliance master config. OnApplyGood reads the application wait time from its tab 0.
        /// </summary>
        LJDtAllianceMasterCfg _allianceCfg;

        #endregion

        #region Constructor

        public LJUILogicRewardQueue(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        #endregion

        #region LJUILogic

        /// <summary>
        /// Hooks the panel's message handler and keeps a typed panel reference only when base
        /// initialisation succeeds. On failure listPanel stays null.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                listPanel = (LJUIPanelRewardQueue)Panel;
                return true;
            }

            return false;
        }

        #endregion

        #region UI

        /// <summary>
        /// 数据查询后的回调
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            // Each query reply arrives here separately, so each branch caches only its own type
            // and the fill below waits for all four.
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtAlliance)
            {
                _dtAlliance = data as LJDtAlliance;
            }
        	
            if (data is LJDtAllianceTuitu)
            {
                pdt = (LJPDtAllianceTuitu)data;
                // Shares the tuitu data through the UI-wide singleton that also holds the selected
                // reward tab and chapter used by OnApplyGood.
                LJUIDataAllianceTuituData.Instance.TuituPdt = pdt;
            }

            if (data is LJDtAllianceMasterCfg)
            {
                _allianceCfg = data as LJDtAllianceMasterCfg;
            }

            
            // The cached fields are never cleared on hide. On a later show, this check can pass
            // with the previous show's values as soon as the first new reply arrives.
            if (pdt != null && _dtAlliance != null && _playerMe != null && _allianceCfg != null)
            {
                //填充界面数据信息
                FillAllRewardInfos(pdt.ApplyRank);
            }
        }


        /// <summary>
        /// 填充消息界面
        /// </summary>
        private void FillAllRewardInfos(int rank)
        {
            // Passes the goods info, goods id, application count and rank straight to the panel,
            // which does all the layout.
            listPanel.FillData(pdt.GoodsInfo, pdt.GoodsId, pdt.ApplyNum, rank);
        }


        /// <summary>
        /// 消息事件处理器回调
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            // 响应面板显示消息
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // Base messages drive the show/hide lifecycle; string messages are button events
                // raised by the panel.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }

            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        /// <summary>
        /// 面板消息处理
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        // Queries are sent first, then OnDataChange is registered for tuitu data
                        // so later apply results can refresh the panel.
                        OnQueryData();
                        RegisterChangeMsg();
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {
                        UnRegisterChangeMsg();
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    {
                        // Auto-hide removes the change handler and then asks the UI layer to hide
                        // this panel's own id.
                        HidePanel();
                        break;
                    }
            }
        }


        private void OnQueryData()
        {
            LJDtAllianceTuitu.QPAllianceTuituGoodInfo goodInfoPara = new LJDtAllianceTuitu.QPAllianceTuituGoodInfo();
            // Only the tuitu query asks for a refresh; the other three use plain parameter
            // objects. Every reply returns to OnDataQuery.
            goodInfoPara.Refresh = true;

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, OnDataQuery, goodInfoPara));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtAlliance, OnDataQuery, new LJDtAlliance.QPAllianceAfter()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgAllianceMaster, OnDataQuery, new LJData.QPAll()));
        }

        private void HidePanel()
        {
            UnRegisterChangeMsg();

            // Hiding goes through the UI message system rather than the panel directly, so the
            // regular PanelHide path also runs.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelRewardQueue));
        }


        /// <summary>
        /// 处理面板消息
        /// </summary>
        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case LJUIPanelRewardQueue.APPLYGOODLISTEVENT:
                    {
                        OnApplyGoodList();
                        break;
                    }

                case LJUIPanelRewardQueue.APPLYGOODEVENT:
                    {
                        OnApplyGood();
                        break;
                    }

                case LJUIPanelRewardQueue.TipsBtnClickEvent:
                    {
                        OnTipShowEvent();
                        break;
                    }
            }
        }


        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterChangeMsg()
        {
            // Registers only for tuitu data. UnRegisterChangeMsg sends the matching removal with
            // the same id and handler.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtAllianceTuitu, OnDataChange));
        }

        private void UnRegisterChangeMsg()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtAllianceTuitu, OnDataChange));
        }

        private void OnApplyGoodList()
        {
            // The goods list opens modal and auto-closing. This panel is hidden before the goods
            // panel is shown.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
          
            LJMsgUIShow showMsg = new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelRewardGoods, arg);

            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelRewardQueue));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, showMsg);
        }

        private void OnApplyGood()
        {
            // Stays false unless the local player is found among alliance members and has been a
            // member long enough.
            bool can = false;
            LJDtAllianceMasterTab tab = _allianceCfg.GetTab(0) as LJDtAllianceMasterTab;
            foreach (var one in _dtAlliance.AllianceData.CharAlliacneInfos){
                if(one.CharId == _playerMe.CharId){
                    // Compares fractional minutes since joining with the configured wait time. For
                    // example, joined 90 minutes ago with ApplyTime 60 allows the request; joined
                    // 45 minutes ago does not.
                    if ((LJTime.ServerTime - one.JoinTime).TotalMinutes >= tab.ApplyTime)
	                {
                        can = true;
	                }
                }
            }

            // A player missing from the member list also ends here, showing the time error and
            // sending nothing.
            if (!can)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.RESULT_ALLIANCE_SHENQING_TIMEERROR, string.Empty);
                return;
            }
            LJDtAllianceTuitu.OPAllianceTuituApplyGood goodOpPara = new LJDtAllianceTuitu.OPAllianceTuituApplyGood();
            // The good id is the selected reward tab's Key converted to int. The chapter comes
            // from the same shared selection singleton.
            goodOpPara.GoodId = Convert.ToInt32(LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab.Key);
            goodOpPara.ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAllianceTuitu, goodOpPara));
        }


        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Only tuitu data changes are handled, and only apply-good result parameters react.
            if (data is LJPDtAllianceTuitu)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtAllianceTuitu.QPAllianceTuituApplyGoodRes)
                    {
                        // Each apply result shows a notice and re-queries all four sources, so the
                        // panel is refilled through OnDataQuery.
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.COMMON_INFO_APPLY_GOOD_RESULT, string.Empty);
                        OnQueryData();
                    }
                }
            }
        }

        private void OnTipShowEvent()
        {
            // Toggles the tips panel using the shared TipsShow flag. The flag flips before the
            // show or hide message is sent.
            if (LJUIDataSign.Instance.TipsShow)
            {
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelGameTips));
            }
            else
            {
                LJUIDataSign.Instance.TipsShow = true;

                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJMsgUIShow showMsg = new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelGameTips, arg);
                LJGame.Instance.SendMessage(this, MsgTarget.UI, showMsg);
            }
        }

        #endregion
    }
}
