/*
 * Shows the alliance battle result. Initialisation sends two queries, one for the mission config
 * and one for the alliance push-map data, and the result panel is filled only when both have
 * arrived. The panel's show message can come before or after that point, so the isDataOk and
 * isDelayShow flags make ShowUI run once data is ready: either straight away on show, or later
 * from the data callback. FillData sorts the player's dropped boxes into the player and alliance
 * drop lists on the shared singleton. ShowUI opens the alliance drop panel only when there are
 * alliance drops, and panel buttons end the fight, toggle tips or open the personal rank panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicAllianceFightResult : LJUILogic
    {
        private LJUIPanelAllianceFightResult resultPanel;
        /// <summary>
        /// Only its presence matters here: the mission config gates readiness, but none of its
        /// contents are read.
        /// </summary>
        private LJDtMissionCfg mCfg;
        /// <summary>
        /// Set once both replies are in and never reset afterwards.
        /// </summary>
        private bool isDataOk = false;
        /// <summary>
        /// Remembers a show request that came before the data, so the data callback can show the UI
        /// when the data arrives.
        /// </summary>
        private bool isDelayShow = false;

        private LJDtAllianceTuitu aPdt;

        public LJUILogicAllianceFightResult(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }


        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(this.OnPanelMsgHandler);
                this.resultPanel = (LJUIPanelAllianceFightResult)this.Panel;

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtQuery(LJDataGlobal.IdDtCfgMission, this.OnDataQuery, new LJData.QPAll()));

                //fix empty mission key in fight end
                LJDtAllianceTuitu.QPAllianceTuitu msg = new LJDtAllianceTuitu.QPAllianceTuitu();
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, this.OnDataQuery, msg));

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
                    if (isDataOk)
                    {
                        this.ShowUI();
                    }
                    else
                    {
                        this.isDelayShow = true;
                    }
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
            }
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtMissionCfg)
            {
                mCfg = (LJDtMissionCfg)data;
            }
            else if (data is LJDtAllianceTuitu)
            {
                aPdt = (LJDtAllianceTuitu)data;
            }

            // Each reply re-checks both fields, so a reply that arrives after readiness fills
            // again and, if a show was pending, shows again.
            if (mCfg != null && aPdt != null)
            {
                isDataOk = true;

                FillData();

                if (this.isDelayShow)
                {
                    this.ShowUI();
                }
            }
        }

        private void ShowUI()
        {
            // The panel reads everything from the shared singleton, including the lists FillData
            // has just built.
            resultPanel.SetData(LJUIDataAllianceTuituData.Instance);

            if (LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance != null)
            {
                LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.AllianceResultDrop, true, true, false);
            }
        }

        private void FillData()
        {
            List<Int32> dropBoxInfo = LJUIDataAllianceTuituData.Instance.DropBox;
            List<LJFightDropItem> playerDropInfo = aPdt.PlayerDropItemList;
            List<LJFightDropItem> guildDropInfo = aPdt.GuildDropItemList;

            // Both lists are cleared first so drops from an earlier battle never carry over. They
            // are created lazily, so null means no drops of that kind.
            LJUIDataAllianceTuituData.Instance.CurBattleDrops_player = null;
            LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance = null;

            if (dropBoxInfo != null)
            {
                if (dropBoxInfo.Count > 0)
                {
                    // For each box id the player list is searched first and the guild list only if
                    // that fails. An id found in both counts as a player drop, and an id found in
                    // neither is left out of both lists. For example, DropBox [101, 202, 303] with
                    // player items {101} and guild items {202} gives one player entry and one
                    // alliance entry, and 303 is skipped.
                    for (int i = 0; i < dropBoxInfo.Count; i++)
                    {
                        int id = dropBoxInfo[i];
                        LJFightDropItem item = FindDropItem(id, playerDropInfo);
                        LJDtConfigTab tab = null;
                        DropInfo di = new DropInfo();
                        if (item != null)
                        {
                            tab = GetConfigTab(item.ConfigId);
                            di.Tab = tab;
                            if (LJUIDataAllianceTuituData.Instance.CurBattleDrops_player == null)
                            {
                                LJUIDataAllianceTuituData.Instance.CurBattleDrops_player = new List<DropInfo>();
                            }
                            LJUIDataAllianceTuituData.Instance.CurBattleDrops_player.Add(di);
                        }
                        else
                        {
                            item = FindDropItem(id, guildDropInfo);
                            if (item != null)
                            {
                                if (LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance == null)
                                {
                                    LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance = new List<DropInfo>();
                                }
                                tab = GetConfigTab(item.ConfigId);
                                di.Tab = tab;
                                LJUIDataAllianceTuituData.Instance.CurBattleDrops_alliance.Add(di);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first item whose ConfigId equals the id, or null when
        /// none matches.
        /// </summary>
        private LJFightDropItem FindDropItem(Int32 itemId, List<LJFightDropItem> dropItems)
        {
            for (int index = 0; index < dropItems.Count; index++)
            {
                if (itemId == dropItems[index].ConfigId)
                {
                    return dropItems[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Both lookups run every time. An equipment tab wins over an item tab with the same id,
        /// and null comes back when neither table has the id, which leaves DropInfo.Tab null.
        /// </summary>
        private LJDtConfigTab GetConfigTab(int itemId)
        {
            LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(itemId);
            LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
            if (equipTab != null)
            {
                return equipTab;
            }
            if (itemTab != null)
            {
                return itemTab;
            }

            return null;
        }

        private void ProcessPanelMessage(String message)
        {
            switch (message)
            {
                case "CloseBtnEvent":
                    // Closing the result ends the fight with the fight-again action.
                    LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
                    break;
                case "TipsBtnClickEvent":
                    this.OnTipShowEvent();
                    break;
                case "DataBtnEvent":
                    OnDataBtnClick();
                    break;
            }
        }

        private void OnDataBtnClick()
        {
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.AllianceMyRankPanel, true);
        }

        private void OnTipShowEvent()
        {
            // TipsShow in the sign data is the flag for whether the tips panel is open; each click
            // flips it and hides or shows the panel to match.
            if (LJUIDataSign.Instance.TipsShow == true)
            {
                LJUIDataSign.Instance.TipsShow = false;

                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIHide((int)LJUIDefine.PanelId.TipsPanel));
            }
            else
            {
                LJUIDataSign.Instance.TipsShow = true;

                LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
                // Tips are shown non-modal and without auto-close, so they stay open until the
                // next click hides them.
                msgArg.IsModel = false;
                msgArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((int)LJUIDefine.PanelId.TipsPanel, msgArg));
            }
        }
    }

}
