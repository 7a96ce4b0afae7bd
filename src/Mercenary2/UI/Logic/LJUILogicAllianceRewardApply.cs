/*
 * Drives the alliance reward application panel for the good chosen in the shared push-map data.
 * Showing the panel starts a query sequence: an apply-queue query for that good and a player
 * query. The first push-map reply then triggers a plain push-map query, and that second reply only
 * supplies the next assign time. The tuituQuey counter tells the two push-map replies apart, and
 * the panel is filled once the queue data, the player and the second reply are all present. When
 * the panel's countdown ends it sends endTimeEvent, which reruns the whole sequence.
 */
using System;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicAllianceRewardApply : LJUILogic
    {
        public LJUIPanelAllianceRewardApply listPanel;
        private LJPDtAllianceTuitu pdt;
        private LJDtPlayerMe _playerMe;

        /// <summary>
        /// Counts push-map replies since the last show: 1 means the apply-queue reply, and 2 or
        /// more means the follow-up reply carrying the assign time.
        /// </summary>
        private int tuituQuey;

        public LJUILogicAllianceRewardApply(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(this.OnPanelMsgHandler);
                this.listPanel = (LJUIPanelAllianceRewardApply)this.Panel;
                return true;
            }
            return false;
        }


        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                String message = obj as string;
                this.ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    this.OnShowDataPre();
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    // Auto-hide closes the rank look panel and returns to the reward info panel.
                    LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.AllianceRankLookPanel);
                    LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.AllianceRewardInfo, true);
                    break;
            }
        }

        private void ProcessPanelMessage(String message)
        {
            switch (message)
            {
                case "endTimeEvent":
                    this.timeFinishEvent();
                    break;
            }
        }

        private void OnShowDataPre()
        {
            // The counter is reset before the queries go out, so a rerun starts again from the
            // apply-queue reply.
            this.tuituQuey = 0;
            LJDtAllianceTuitu.QPAllianceTuituApplyGoodQueue msg = new LJDtAllianceTuitu.QPAllianceTuituApplyGoodQueue();
            msg.Refresh = true;
            // SelShowRewardGoodTab must be set before this panel shows; its Key is converted to
            // the goods id.
            msg.GoodsId = Convert.ToInt32(LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab.Key);

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, this.OnDataQuery, msg));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, this.OnDataQuery, new LJDtPlayer.QPBase()));

        }

        /// <summary>
        /// 数据回调
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQuery(LJData data)
        {
            // 玩家的推图信息
            if (data is LJDtAllianceTuitu)
            {
                this.tuituQuey++;
                if (this.tuituQuey == 1)
                {
                    this.pdt = (LJPDtAllianceTuitu)data as LJPDtAllianceTuitu;

                    LJDtAllianceTuitu.QPAllianceTuitu msg = new LJDtAllianceTuitu.QPAllianceTuitu();
                    msg.Refresh = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, this.OnDataQuery, msg));
                }
                else
                {
                    //time
                    LJPDtAllianceTuitu tempPdt = (LJPDtAllianceTuitu)data as LJPDtAllianceTuitu;
                    if (this.pdt != null)
                    {
                        // Only the assign time is taken from the second reply; the queue data
                        // stays as it came in the first reply.
                        this.pdt.NextAssignTime = tempPdt.NextAssignTime;
                    }
                }
            }

            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            // The counter is checked as well because pdt and _playerMe keep their values from an
            // earlier show. Without it, a rerun's player reply would fill the panel before the
            // follow-up reply had arrived.
            if (this.pdt != null && this._playerMe != null && this.tuituQuey >= 2)
            {
                FillAllTuituInfos();
            }
        }

        private void FillAllTuituInfos()
        {
            int time = -1;
            DateTime nextDate = pdt.NextAssignTime;

            // Seconds left until the next assign, truncated; for example 90.7 seconds gives
            // 90. The value is negative once that time has passed.
            time = (int)(nextDate - LJTime.ServerTime).TotalSeconds;

            // Passes the fighter list, the chosen good's count and rank, the seconds left and the
            // player's character id.
            listPanel.FillData(pdt.FighterInfos, LJUIDataAllianceTuituData.Instance.SelShowRewardGoodCount,
                LJUIDataAllianceTuituData.Instance.SelShowRewardGoodRank, time, this._playerMe.CharId);
        }

        private void timeFinishEvent()
        {
            this.OnShowDataPre();
        }


    }

}
