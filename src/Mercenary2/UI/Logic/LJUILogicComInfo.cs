/*
 * Runs the crafting screen. On show it queries the player's bag, then rebuilds the breadcrumb path
 * and ingredient list in the shared LJUIDataEquip singleton and pushes that singleton to the
 * panel. Item data comes from the equipment, item and mission config tables. Panel events arrive
 * as name strings and go to the back, breadcrumb, ingredient, map and compose handlers. Each
 * handler edits the shared path and list, then calls SetData again. FillData reads equipCfg,
 * itemCfg, missionCfg and pdt without checks, so the config queries sent in Initial and the bag
 * query must have answered before the panel is shown.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Drives the crafting screen. appEquips is the breadcrumb path from the root equipment down to
    /// the item being crafted, and then the ingredient without a recipe whose maps are shown, if
    /// one was clicked. curSubEquipData holds the direct ingredients of the item being crafted.
    /// </summary>
    public class LJUILogicComInfo : LJUILogic
    {
        LJUIPanelComInfo composeInfoPanel;
        LJDtEquipCfg equipCfg;
        LJDtPItemCfg itemCfg;
        LJDtPlayerMe pdt;
        LJDtMissionCfg missionCfg;
        /// <summary>
        /// Id of the item last focused or the leaf last clicked; OnTopItemClick compares against it
        /// so that clicking the current breadcrumb does nothing.
        /// </summary>
        private int focusId;

        public LJUILogicComInfo(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }
        /// <summary>
        /// Registers the panel handler, queries the three config tables (all answered through
        /// OnDataOk) and subscribes to player data changes; if base initialisation fails, none of
        /// this happens and false is returned.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                composeInfoPanel = (LJUIPanelComInfo)this.Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataOk, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataOk, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgMission, OnDataOk, new LJData.QPAll()));
                // The same delegate is removed on PanelDestory, so the subscription lasts for the
                // panel's lifetime.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnEquipOk));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lifecycle events arrive as PanelBaseMessage values and clicks arrive as event name
        /// strings; string matches are exact and case-sensitive, and unknown strings are ignored.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage msg = (LJUIDefine.PanelBaseMessage)obj;
                if (msg == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    UpdateEquipInfo();
                }
                else if (msg == LJUIDefine.PanelBaseMessage.PanelAutoHide ||
                    msg == LJUIDefine.PanelBaseMessage.PanelHide)
                {
                    // Hiding either panel hides both this info panel and ComposeUI, so the two
                    // always close together.
                    OnClose();
                }
                else if (msg == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnEquipOk));
                }
            }
            else if (obj is String)
            {
                String str = (String)obj;
                if (str.Equals("TopBtnClickEvent"))
                {
                    OnTopItemClick();
                }
                else if (str.Equals("ComposeBtnClickEvent"))
                {
                    OnComposeBtnClick();
                }
                else if (str.Equals("ItemClickEvent"))
                {
                    OnTreeItemClick();
                }
                else if (str.Equals("BackBtnClickEvent"))
                {
                    OnBackBtnClick();
                }
                else if (str.Equals("OnMapBtnClickEvent"))
                {
                    OnMapBtnClick();
                }
            }
        }

        /// <summary>
        /// Dispatches on runtime type; data of any other type is ignored.
        /// </summary>
        private void OnDataOk(LJData data)
        {
            if (data is LJDtEquipCfg)
            {
                equipCfg = (LJDtEquipCfg)data;
            }
            else if (data is LJDtPItemCfg)
            {
                itemCfg = (LJDtPItemCfg)data;
            }
            else if (data is LJDtMissionCfg)
            {
                missionCfg = (LJDtMissionCfg)data;
            }
        }

        private void OnClose()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ComposeInfoUI));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ComposeUI));
        }

        /// <summary>
        /// Resets PlayComSound so a rebuild caused by showing the panel or by a bag change does not
        /// replay the compose sound; only OnComposeBtnClick sets it to true.
        /// </summary>
        private void UpdateEquipInfo()
        {
            LJUIDataEquipUI.Instance.PlayComSound = false;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnBagDataOk, new LJDtPlayerMe.QPBag()));
        }

        /// <summary>
        /// Rebuilds from the root equipment each time, so any drill-down is lost on every bag
        /// change; when the result is not player data, the previous state is left as it was.
        /// </summary>
        private void OnBagDataOk(LJData data)
        {
            pdt = data as LJDtPlayerMe;
            if (pdt == null)
            {
                return;
            }
            LJUIDataEquip.Instance.curSubEquipData.Clear();
            LJUIDataEquip.Instance.appEquips.Clear();
            LJDtEquipment tarEquipment = LJUIDataEquip.Instance.equip;
            FocusItem(tarEquipment.Id);
            this.composeInfoPanel.SetData(LJUIDataEquip.Instance);
        }

        /// <summary>
        /// Appends the item to the path. With a recipe it lists the ingredients and hides the maps;
        /// without one it becomes the clicked item and its drop maps are shown. focusId is updated
        /// either way.
        /// </summary>
        private void FocusItem(int itemId)
        {
            SubEquipUIData data = null;
            // FillData always assigns a new object before any return, so this check never skips;
            // an id found in neither table gives an entry with default fields.
            FillData(itemId, out data);//显示状态
            if (data != null)
            {
                LJUIDataEquip.Instance.appEquips.Add(data);
                if (data.Formula != null && data.Formula.Count != 0)
                {
                    FillSubItemDatas(data.Formula);
                    LJUIDataEquip.Instance.IsShowMapUI = false;
                }
                else//没有配方,里面数据显示状态
                {
                    LJUIDataEquip.Instance.clickTreeData = data;
                    LJUIDataEquip.Instance.clickTreeData.maps = data.maps;
                    LJUIDataEquip.Instance.IsShowMapUI = true;
                }
            }
            focusId = itemId;
        }

        /// <summary>
        /// Adds one entry per recipe ingredient in dictionary order, with NeedNum set to the
        /// required count; for example, {1001:2, 1002:1} adds two entries with NeedNum 2 and 1.
        /// </summary>
        private void FillSubItemDatas(Dictionary<int, UInt16> formula)
        {
            foreach (KeyValuePair<int, UInt16> item in formula)
            {
                SubEquipUIData data = null;
                FillData(item.Key, out data);
                if (data != null)
                {
                    LJUIDataEquip.Instance.curSubEquipData.Add(data);
                    data.NeedNum = item.Value;
                }
            }
        }

        /// <summary>
        /// Looks the id up in the equipment table first and falls back to the item table, so
        /// equipment wins when both hold it. Only equipment carries a gold cost; item rows keep
        /// Cost at 0. A non-empty recipe is stored as Formula. Otherwise the entry is marked as a
        /// leaf and gets one DropMapInfo per drop map found in the mission table, and unknown
        /// missions are skipped.
        /// </summary>
        private void FillData(int itemId, out SubEquipUIData data)
        {
            String name;
            uint itemNum;
            int iconId;
            LJItemTypeEnum itemType;
            byte quality;
            int id;
            Dictionary<int, UInt16> formula;
            List<int> mapIds;
            LJDtEquipTab equipTab = equipCfg.GetTab(itemId) as LJDtEquipTab;
            uint cost = 0;
            data = new SubEquipUIData();
            if (equipTab == null)
            {
                LJDtPItemTab itemTab = itemCfg.GetTab(itemId) as LJDtPItemTab;
                if (itemTab == null)
                {
                    // Returns the blank object already assigned to data, with IsLeaf false and no
                    // maps.
                    return;
                }
                name = itemTab.Name;
                itemNum = GetItemCount(pdt.BagItems, itemId);
                iconId = itemTab.IconResId;
                itemType = (LJItemTypeEnum)itemTab.Type;
                quality = itemTab.Quality;
                id = itemTab.Id;
                formula = itemTab.MergeFormula;
                mapIds = itemTab.DropMaps;
            }
            else
            {
                name = equipTab.Name;
                itemNum = GetItemCount(pdt.BagItems, itemId);
                iconId = equipTab.IconResId;
                // Equipment rows are always typed Equip, while item rows cast their stored Type.
                itemType = LJItemTypeEnum.Equip;
                quality = equipTab.Quality;
                id = equipTab.Id;
                formula = equipTab.MergeFormula;
                cost = equipTab.MergeCostGold;
                mapIds = equipTab.DropMaps;
            }
            data.Name = name;
            data.Number = itemNum;
            data.IconId = iconId;
            data.Type = itemType;
            data.Quality = quality;
            data.Id = id;
            if (formula != null && formula.Count != 0)
            {
                data.Formula = formula;
            }
            else
            {
                // mapIds is only read when there is no recipe.
                for (int i = 0; i < mapIds.Count; i++)
                {
                    LJDtMissionTab itemMissionTab = missionCfg.GetTab(mapIds[i]) as LJDtMissionTab;
                    if (itemMissionTab != null)
                    {
                        DropMapInfo mapInfo = new DropMapInfo();
                        mapInfo.Name = itemMissionTab.Chapters;
                        mapInfo.FullName = itemMissionTab.MissionName;
                        mapInfo.ID = itemMissionTab.MissionId;
                        // IsPass stays false unless a mission with this id appears in the player's
                        // PVE maps; if it appears in several, the last one found decides.
                        mapInfo.IsPass = false;
                        foreach (LJDtPVEMap map in pdt.PVEMaps)
                        {
                            LJDtMission mission = map.Missions.Find((LJDtMission tempMission) => { return tempMission.Id == mapInfo.ID; });
                            if (mission != null)
                            {
                                mapInfo.IsPass = mission.IsPass;
                            }
                        }
                        data.maps.Add(mapInfo);
                    }
                }
                data.IsLeaf = true;
            }
            data.Cost = cost;
        }

        /// <summary>
        /// Sums Number over every bag stack whose ItemId matches, so stacks of 5 and 7 give 12; no
        /// match gives 0. The running total is kept as a ushort and widened to uint on return.
        /// </summary>
        private uint GetItemCount(List<LJDtBagItem> bag, int itemId)
        {
            ushort num = 0;
            List<LJDtBagItem> itemInfos = bag.FindAll((LJDtBagItem item) =>
            {
                return item.ItemId == itemId;
            });
            foreach (LJDtBagItem item in itemInfos)
            {
                num += (ushort)item.Number;
            }
            return num;
        }

        /// <summary>
        /// Steps back one breadcrumb to the second-to-last entry and also records it as
        /// topClickIndex. For a path [A,B,C], index 1 removes B and C and then re-focuses B, which
        /// appends B again with its ingredients, giving [A,B]. With a single entry the index is -1
        /// and the screen closes; with an empty path the index is -2 and nothing happens.
        /// </summary>
        private void OnBackBtnClick()
        {
            int index = LJUIDataEquip.Instance.topClickIndex = LJUIDataEquip.Instance.appEquips.Count - 2;
            if (index >= 0 && index < LJUIDataEquip.Instance.appEquips.Count)
            {
                SubEquipUIData cur = LJUIDataEquip.Instance.appEquips[index];
                LJUIDataEquip.Instance.curSubEquipData.Clear();
                LJUIDataEquip.Instance.appEquips.RemoveRange(index, LJUIDataEquip.Instance.appEquips.Count - index);
                FocusItem(cur.Id);
                // Forces the map list off after FocusItem, even if the re-focused entry has no
                // recipe.
                LJUIDataEquip.Instance.IsShowMapUI = false;
                this.composeInfoPanel.SetData(LJUIDataEquip.Instance);
            }
            else if (LJUIDataEquip.Instance.appEquips.Count == 1)
            {
                OnClose();
            }
        }

        /// <summary>
        /// Jumps to the breadcrumb index the panel stored. The path is cut from that index and the
        /// entry is re-focused, which appends it again, so a click on 0 in [A,B,C] gives [A] with
        /// A's ingredients.
        /// </summary>
        private void OnTopItemClick()
        {
            int index = LJUIDataEquip.Instance.topClickIndex;
            if (index >= 0 && index < LJUIDataEquip.Instance.appEquips.Count)
            {
                SubEquipUIData cur = LJUIDataEquip.Instance.appEquips[index];
                if (cur.Id == this.focusId)
                {
                    return;
                }
                LJUIDataEquip.Instance.curSubEquipData.Clear();
                LJUIDataEquip.Instance.appEquips.RemoveRange(index, LJUIDataEquip.Instance.appEquips.Count - index);
                FocusItem(cur.Id);
                LJUIDataEquip.Instance.IsShowMapUI = false;
                this.composeInfoPanel.SetData(LJUIDataEquip.Instance);
            }
        }

        /// <summary>
        /// After CanCompose passes, sends the compose operation and pushes LJUIDataEquipUI rather
        /// than the breadcrumb data to the panel. The bag change notice that follows reaches
        /// OnEquipOk, which resets PlayComSound and rebuilds the screen.
        /// </summary>
        private void OnComposeBtnClick()
        {
            if (CanCompose())
            {
                LJDtPlayerMe.OPComposeEquip data = new LJDtPlayerMe.OPComposeEquip();
                // The item crafted is the last entry on the path that has a recipe, not a clicked
                // ingredient shown after it.
                SubEquipUIData cur = LJUIDataEquip.Instance.appEquips.FindLast(e => !e.IsLeaf) ?? LJUIDataEquip.Instance.appEquips[LJUIDataEquip.Instance.appEquips.Count - 1];
                data.EquipId = cur.Id;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, data));
                LJUIDataEquipUI.Instance.PlayComSound = true;
                this.composeInfoPanel.SetData(LJUIDataEquipUI.Instance);
            }
            else
            {
                LJUIDataEquipUI.Instance.PlayComSound = false;
            }
        }

        /// <summary>
        /// First checks that every ingredient is held in enough quantity, then checks the gold cost
        /// of the item being crafted. If the player data has not loaded yet, composing is refused
        /// without a message.
        /// </summary>
        private bool CanCompose()
        {
            // Enough is evaluated on each entry; an empty ingredient list passes this check.
            foreach (SubEquipUIData sub in LJUIDataEquip.Instance.curSubEquipData)
            {
                if (!sub.Enough)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NoEnoughSubEquip, "");
                    return false;
                }
            }
            if (pdt != null)
            {
                List<SubEquipUIData> appEquips = LJUIDataEquip.Instance.appEquips;
                // Uses the same target choice as compose: for a path [A,B,leaf] B's cost is
                // checked, and with no leaf the last entry's cost is checked.
                if (pdt.Gold < (appEquips.FindLast(e => !e.IsLeaf) ?? appEquips[appEquips.Count - 1]).Cost)
                {
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("GoldLack"), LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"), DialogStyle.OK_CLOSE, OnCallBackDialogLackGold, false);
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs when the gold dialog closes; only an OK choice opens the purchase dialog, as a
        /// modal panel that closes automatically.
        /// </summary>
        void OnCallBackDialogLackGold(System.Object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PurchaseDialog, arg));
            }
        }

        /// <summary>
        /// The index comes from bottomItemClickIndex; an out-of-range index is ignored. Once the
        /// player data has loaded, a recipe ingredient is re-focused, which appends it to the path
        /// and lists its own ingredients.
        /// </summary>
        private void OnTreeItemClick()
        {
            int index = LJUIDataEquip.Instance.bottomItemClickIndex;
            if (index >= 0 && index < LJUIDataEquip.Instance.curSubEquipData.Count)
            {
                SubEquipUIData subData = LJUIDataEquip.Instance.curSubEquipData[index];
                LJUIDataEquip.Instance.clickTreeData = subData;
                // A leaf shown before leaves the path. An ingredient with its own recipe becomes
                // the new focus. A leaf is pushed onto the path without clearing the ingredient
                // list, so the map list shows beside it.
                LJUIDataEquip.Instance.appEquips.RemoveAll(e => e.IsLeaf);
                if (!subData.IsLeaf)
                {
                    LJUIDataEquip.Instance.curSubEquipData.Clear();
                    // Without player data the ingredient list stays cleared and nothing is
                    // focused, but the panel is still refreshed.
                    if (pdt != null)
                    {
                        LJUIDataEquip.Instance.IsShowMapUI = false;
                        FocusItem(subData.Id);
                    }
                }
                else
                {
                    LJUIDataEquip.Instance.IsShowMapUI = true;
                    LJUIDataEquip.Instance.appEquips.Add(subData);
                    focusId = subData.Id;
                }
                this.composeInfoPanel.SetData(LJUIDataEquip.Instance);
            }
        }

        /// <summary>
        /// Triggers one full bag query and rebuild for each bag change notice in the batch.
        /// </summary>
        private void OnEquipOk(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtPlayerMe equipList = data as LJDtPlayerMe;
            if (equipList != null)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        UpdateEquipInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Uses clickMapIndex to pick from the clicked item's drop maps and ignores an out-of-range
        /// index. An uncleared mission shows an error. A cleared one jumps to its mission through
        /// LJMapManager, and if its row is missing from the mission table nothing happens.
        /// </summary>
        private void OnMapBtnClick()
        {
            int index = LJUIDataEquip.Instance.clickMapIndex;
            List<DropMapInfo> mapInfos = LJUIDataEquip.Instance.clickTreeData.maps;
            if (index >= 0 && index < mapInfos.Count)
            {
                DropMapInfo mapInfo = mapInfos[index];
                if (mapInfo.IsPass == false)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NotPass, "");
                    return;
                }
                LJDtMissionTab missionTab = missionCfg.GetTab(mapInfo.ID) as LJDtMissionTab;
                if (missionTab != null)
                {
                    LJMapManager.Instance.ShortcutMission(missionTab.MapId, missionTab.MissionId);
                }
            }

        }
    }
}
