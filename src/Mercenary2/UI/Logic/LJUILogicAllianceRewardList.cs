/*
 * Shows the reward items for the alliance chapter currently selected in the shared
 * LJUIDataAllianceTuituData. Initial reads the selected chapter id once and sends two asynchronous
 * data queries, for mission config and item config, and both answer through OnDataQuery. Once both
 * results are held, FillItemData turns the mission tab's ShowItem ids into item tabs and passes
 * them to the panel. Panel base messages and string messages are received but trigger no work
 * here.
 */
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicAllianceRewardList : LJUILogic
    {
        private LJUIPanelAllianceRewardList listPanel;

        /// <summary>
        /// Looked up with the chapter id as the key into mission config; if no tab has that id it
        /// stays null and the list is never filled.
        /// </summary>
        private LJDtMissionTab missonTab;

        private LJDtPItemCfg itemCfg;

        /// <summary>
        /// Captured once in Initial, so a later change to SelChapterId does not reach this
        /// instance.
        /// </summary>
        private int currentChapterId;

        public LJUILogicAllianceRewardList(byte id, LJUIPanel panel) : base(id, panel) { }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);

                listPanel = (LJUIPanelAllianceRewardList)Panel;

                currentChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;

                // Both queries answer through OnDataQuery, and the two results may arrive in
                // either order.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgMission,
                        OnDataQuery, new LJDtMissionCfg.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem,
                        OnDataQuery, new LJDtPItemCfg.QPAll()));

                return true;
            }

            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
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
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
            
        }

        #region Data

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtMissionCfg)
            {
                LJDtMissionCfg missionCfg = (data as LJDtMissionCfg);
                missonTab = missionCfg.GetTab(currentChapterId) as LJDtMissionTab;
            }

            if (data is LJDtPItemCfg)
            {
                itemCfg = (data as LJDtPItemCfg);
            }

            // Filling waits for both results; any later callback that arrives while both are held
            // fills the panel again.
            if (itemCfg != null && missonTab != null)
            {
                FillItemData();
            }
        }

        // 处理数据
        private void FillItemData()
        {
            List<int> showItems = missonTab.ShowItem;
            List<LJDtPItemTab> itemList = new List<LJDtPItemTab>();
            LJDtPItemTab itemTab = null;

            // Ids without an item tab are skipped, so the list keeps ShowItem order minus missing
            // items, and an empty ShowItem sends an empty list to the panel.
            foreach (int itemId in showItems)
            {
                itemTab = itemCfg.GetTab(itemId) as LJDtPItemTab;
                if (itemTab != null)
                    itemList.Add(itemTab);
            }

            listPanel.FillData(itemList);
        }

        #endregion

        #region Class

        /// <summary>
        /// Pairs an item id with an item type byte; FillData overwrites both fields, so one
        /// instance can be refilled.
        /// </summary>
        public class ItemWrapper
        {
            public int ItemId;

            public byte ItemType;

            public ItemWrapper() { }

            public void FillData(int id, byte type)
            {
                ItemId = id;
                ItemType = type;
            }
        }

        #endregion
    }
}
