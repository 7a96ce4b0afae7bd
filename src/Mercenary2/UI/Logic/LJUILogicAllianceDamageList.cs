/*
 * Drives the alliance damage-list panel. On show it sends one query for the damage data of the
 * chapter selected in the shared push-map data. The reply replaces the shared TuituPdt and fills
 * the panel with its fighter damage list in the order received. An auto-hide message closes the
 * panel through the UI message target, and string messages from the panel are accepted but do
 * nothing.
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
    public class LJUILogicAllianceDamageList : LJUILogic
    {
        private LJPDtAllianceTuitu pdt;

        private LJUIPanelAllianceDamageList listPanel;
        
        public LJUILogicAllianceDamageList(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(this.OnPanelMsgHandler);
                // The cast assumes this logic is paired with an LJUIPanelAllianceDamageList.
                this.listPanel = (LJUIPanelAllianceDamageList)this.Panel;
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

            // pdt keeps its value between shows, so once any push-map reply has arrived, a later
            // callback refills the panel from the newest one held.
            if (pdt != null)
            {
                FillAllTuituInfos();
            }
        }

        private void FillAllTuituInfos()
        {
            // Unlike the all-star panel, no sorting happens here; the list goes to the panel as
            // the data layer returned it.
            listPanel.FillData(pdt.FighterDamageInfos);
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
            LJDtAllianceTuitu.QPAllianceTuituDamage msg = new LJDtAllianceTuitu.QPAllianceTuituDamage();
            msg.Refresh = true;
            // The chapter is the one stored in the shared data by whichever panel opened this one.
            msg.ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, this.OnDataQuery, msg));
        }

        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                 new LJMsgUIHide((int)LJUIDefine.PanelId.AllianceDamageListPanel));

        }

        /// <summary>
        /// 处理由信号传递过来的消息
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelMessage(String message)
        {
        }


    }

}
