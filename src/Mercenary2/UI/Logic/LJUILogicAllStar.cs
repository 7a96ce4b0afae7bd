/*
 * Drives the all-star damage leaderboard panel. When the panel shows, it sends two data queries,
 * both answered through OnDataQuery: the alliance war damage for the selected chapter and current
 * mission, and the hero config. The panel is filled only once both answers are held, with damage
 * entries sorted from highest to lowest. A string event from the panel asks for the fight record
 * at the stored record index, and a reply of push-map data switches to the alliance fight record
 * screen. An auto-hide message closes the panel through the UI message target.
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
    public class LJUILogicAllStar : LJUILogic
    {
        /// <summary>
        /// Latest push-map data, also written into the shared singleton so other panels can read
        /// it.
        /// </summary>
        private LJPDtAllianceTuitu pdt;

        private LJUIPanelAllStar listPanel;

        /// <summary>
        /// Hero config, which the panel needs alongside the damage list; filling waits until this
        /// is non-null.
        /// </summary>
        private LJDtHeroCfg heroCfg;

        public LJUILogicAllStar(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(this.OnPanelMsgHandler);
                // The cast assumes this logic is paired with an LJUIPanelAllStar.
                this.listPanel = (LJUIPanelAllStar)this.Panel;
                return true;
            }
            return false;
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
                pdt = LJUIDataAllianceTuituData.Instance.TuituPdt = (LJPDtAllianceTuitu)data;
            }

            if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
            }

            // The two replies may arrive in either order, so each call checks both fields; once
            // both are set, every later reply refills the panel.
            if (pdt != null && heroCfg != null)
            {
                FillAllTuituInfos();
            }
        }

        /// <summary>
        /// Comparison for a descending sort by DamageValue: 500 against 300 returns -1, so 500
        /// comes first; the reverse returns 1; equal damage returns 0, which leaves their relative
        /// order to List.Sort.
        /// </summary>
        private int FighterCompare(LJFighterDamageInfo info1, LJFighterDamageInfo info2)
        {
            int result = 0;
            if (info1.DamageValue > info2.DamageValue)
            {
                result = -1;
            }
            else if (info1.DamageValue < info2.DamageValue)
            {
                result = 1;
            }
            return result;
        }

        private void FillAllTuituInfos()
        {
            LJDtMissionTab missionTab = LJMapManager.Instance.GetMissionTab(LJMapManager.Instance.GetCurMissionId());
            // Nothing is shown when the current mission has no mission table entry.
            if (null != missionTab)
            {
                if (pdt.FighterDamageInfos != null && pdt.FighterDamageInfos.Count > 0)
                {
                    //降序，其中0表示相等
                    pdt.FighterDamageInfos.Sort(FighterCompare);
                }
                listPanel.FillData(missionTab.Chapters, missionTab.MissionName, pdt.FighterDamageInfos, heroCfg);
            }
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
                    this.OnQueryData();
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    this.HidePanel();
                    break;
            }
        }

        private void OnQueryData()
        {
            LJDtAllianceTuitu.QPAllianceWarDamage msg = new LJDtAllianceTuitu.QPAllianceWarDamage();
            msg.Refresh = true;
            // The chapter comes from the shared selection, while the mission id comes from the map
            // manager's current mission.
            msg.ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;

            int chapter = LJMapManager.Instance.GetCurMapId();
            int mission = LJMapManager.Instance.GetCurMissionId();
            msg.MissonId = mission;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, this.OnDataQuery, msg));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, this.OnDataQuery, new LJData.QPAll()));
        }

        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                 new LJMsgUIHide((int)LJUIDefine.PanelId.AllStarPanel));

        }

        /// <summary>
        /// 处理由信号传递过来的消息
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelMessage(String message)
        {
            // Only this one event name is handled; any other string is ignored.
            if (message.Equals("CheckRecordBtnEvent"))
            {
                this.OnCheckRecord();
            }
        }

        private void OnCheckRecord()
        {
            int chapter = LJMapManager.Instance.GetCurMapId();
            int mission = LJMapManager.Instance.GetCurMissionId();

            LJDtAllianceTuitu.QPAllianceFightRecord msg = new LJDtAllianceTuitu.QPAllianceFightRecord();
            msg.ChapterId = chapter;
            msg.MissionId = mission;
            // CheckRecordIndex, set on the shared data, picks which ranking entry's record is
            // loaded.
            msg.Ranking = LJUIDataAllianceTuituData.Instance.CheckRecordIndex;
            msg.Refresh = true;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, this.OnRecordDataQuery, msg));
        }

        private void OnRecordDataQuery(LJData data)
        {
            // 玩家的推图信息
            if (data is LJDtAllianceTuitu)
            {
                // The reply's content is not read here; arriving as push-map data is enough to
                // switch screens.
                LJUIHelperFight.Instance.GoToAllianceFightRecord();
            }
        }


    }

}
