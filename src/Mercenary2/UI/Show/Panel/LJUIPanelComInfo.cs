/*
 * Drives the equipment compose panel. It switches between a recipe view (LJUIItem1) and a drop-map
 * view (LJUIItem2) depending on the LJUIDataEquip it receives. IntialValues must run first: it
 * caches the widgets and builds group, which maps an ingredient count (1 to 4) to the fixed
 * material slots laid out for that count. SetData sends equip data to UpdateMap or
 * UpdateComposeScroll; both rebuild the top chain scroll and treat the last entry of appEquips as
 * the selected equipment. Top, bottom and map button clicks store the button's position in a field
 * of LJUIDataEquip.Instance and then send a named message, so listeners read the index from that
 * shared singleton. OnUpdate recolours the cost label against the player's gold, using the cost
 * captured by the latest refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelComInfo : LJUIPanel
    {
        /// <summary>
        /// Message names passed to SendMessage; listeners tell the clicks apart by these strings,
        /// so changing a value changes what they must match.
        /// </summary>
        public const string ComposeBtnClickEvent = "ComposeBtnClickEvent";
        public const string TopBtnClickEvent = "TopBtnClickEvent";
        public const string ItemClickEvent = "ItemClickEvent";
        public const string BackBtnClickEvent = "BackBtnClickEvent";
        public const string OnMapBtnClickEvent = "OnMapBtnClickEvent";

        /// <summary>
        /// Cached widgets of one bottom material slot, a child named LJUICompose plus its number;
        /// the same slot can appear in more than one layout in group.
        /// </summary>
        private class ItemInfo
        {
            public Transform tran;
            public LJUIButton btn;
            public LJUIImage icon;
            public LJUIImage bound;
            public LJUILabel num;
            public LJUIImage fragIcon;
        }

        private LJUILabel costLabel;
        private LJUIButton comBtn;
        private LJUIScrollist topScroll;
        private LJUIImage centerImage;
        private LJUIImage centerSideImage;
        private LJUILabel equipNameLabel;
        private LJUIButton backBtn;
        private LJUIScrollist mapList;
        private LJUISound comSound;
        /// <summary>
        /// Key is an ingredient count; value is the ordered slots shown for that count. Filled once
        /// by InitGroup.
        /// </summary>
        private Dictionary<byte, List<ItemInfo>> group = new Dictionary<byte, List<ItemInfo>>();

        private int lastGold;

        /// <summary>
        /// Gold price of the selected (last) equipment, written by UpdateTopScroll and
        /// UpdateComposeScroll and read by OnUpdate.
        /// </summary>
        private uint cost;

        public LJUIPanelComInfo(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            costLabel = FindWidget<LJUILabel>("LJUILabelSellNumber");
            comBtn = FindWidget<LJUIButton>("LJUIButtonCompose");
            topScroll = FindWidget<LJUIScrollist>("LJUIScrollPanelEquip");
            centerImage = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            centerSideImage = FindWidget<LJUIImage>("LJUIImageEquipSide");
            equipNameLabel = FindWidget<LJUILabel>("LJUILabelEquipName");
            backBtn = FindWidget<LJUIButton>("LJUIButtonBack");
            mapList = FindWidget<LJUIScrollist>("LJUIScrollPanelMap");

            comSound = FindWidget<LJUISound>("LJUIInfoSound");

            comBtn.AddMsgHandler(OnComposeBtnClick);
            backBtn.AddMsgHandler(OnBackBtnClick);
            // The map view starts hidden; SetData later switches between LJUIItem1 and LJUIItem2.
            UIUtils.SetActive(FindChild("LJUIItem2", cachedTransform).gameObject, false);

            InitGroup();
        }

        /// <summary>
        /// Slot layout per ingredient count, for example three ingredients use slots 4, 1 and 5 in
        /// that order. Slots 1, 2 and 3 are shared between layouts, so a shared slot's button
        /// receives handler and userData from every AddItem call that lists it, and the last call's
        /// userData stays.
        /// </summary>
        private void InitGroup()
        {
            AddItem(1, 1);
            AddItem(2, 2, 3);
            AddItem(3, 4, 1, 5);
            AddItem(4, 2, 3, 6, 7);
        }

        /// <summary>
        /// Slots whose child transform is absent are skipped, so a list can be shorter than num.
        /// userData here is the position in num; ShowGroup overwrites it with the position in the
        /// returned list before the slot is shown.
        /// </summary>
        private void AddItem(byte key, params int[] num)
        {
            List<ItemInfo> list = new List<ItemInfo>();
            for (int i = 0; i < num.Length; i++)
            {
                int index = num[i];
                Transform tran = FindChild("LJUICompose" + index, cachedTransform);
                if (tran != null)
                {
                    ItemInfo item = new ItemInfo();
                    item.tran = tran;
                    item.btn = FindWidget<LJUIButton>("LJUIButtonBottomEquip" + index);
                    item.icon = FindWidget<LJUIImage>("LJUIImageEquipIcon" + index);
                    item.fragIcon = FindWidget<LJUIImage>("LJUIImageChipIcon" + index);
                    item.num = FindWidget<LJUILabel>("LJUILabelBottomEquip" + index);
                    item.bound = FindWidget<LJUIImage>("LJUIImageEquipSide" + index);
                    item.btn.AddMsgHandler(OnItemBtnClick);
                    item.btn.userData = i.ToString();
                    list.Add(item);
                }
            }
            // Dictionary.Add throws on a repeated key, so each count may be registered only once.
            group.Add(key, list);
        }

        /// <summary>
        /// bottom button click
        /// </summary>
        /// <param name="obj"></param>
        private void OnItemBtnClick(object obj)
        {
            // userData is the slot's position in the current layout, set by ShowGroup, which lines
            // up with the index into curSubEquipData.
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);
            // The index is stored before the message is sent so listeners can read it from the
            // singleton.
            LJUIDataEquip.Instance.bottomItemClickIndex = index;
            SendMessage(LJUIPanelComInfo.ItemClickEvent);
        }

        private void OnComposeBtnClick(object obj)
        {
            SendMessage(LJUIPanelComInfo.ComposeBtnClickEvent);
        }

        private void OnBackBtnClick(object obj)
        {
            SendMessage(LJUIPanelComInfo.BackBtnClickEvent);
        }

        /// <summary>
        /// Hides every slot of every layout, then shows only the slots for key and renumbers their
        /// buttons 0 to n-1. Hiding all first is needed because layouts share slots, e.g. slot 1
        /// belongs to layouts 1 and 3. key must be a registered count, otherwise group[key] throws
        /// KeyNotFoundException.
        /// </summary>
        private List<ItemInfo> ShowGroup(byte key)
        {
            List<ItemInfo> list = null;

            foreach (KeyValuePair<byte, List<ItemInfo>> pair in group)
            {
                foreach (ItemInfo item in pair.Value)
                {
                    UIUtils.SetActive(item.tran.gameObject, false);
                }
            }

            list = group[key];

            int index = 0;
            foreach (ItemInfo item in list)
            {
                item.btn.userData = index.ToString();
                UIUtils.SetActive(item.tran.gameObject, true);
                index++;
            }

            return list;
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                // Equip data refreshes one of the two views; LJUIDataEquipUI only plays the
                // compose sound. Any other data type still returns true once the base accepts it.
                if (data is LJUIDataEquip)
                {
                    LJUIDataEquip ldata = (LJUIDataEquip)data;
                    if (ldata.IsShowMapUI)
                    {
                        UpdateMap(ldata);
                    }
                    else
                    {
                        UpdateComposeScroll(ldata);
                    }
                }
                else if (data is LJUIDataEquipUI)
                {
                    LJUIDataEquipUI ldata = data as LJUIDataEquipUI;
                    if (ldata.PlayComSound)
                    {
                        comSound.Play();
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// update left map scroll
        /// </summary>
        /// <param name="data"></param>
        private void UpdateMap(LJUIDataEquip data)
        {
            // Shows the map view and lists the drop maps of clickTreeData, one row per
            // DropMapInfo.
            UIUtils.SetActive(FindChild("LJUIItem1", cachedTransform).gameObject, false);
            UIUtils.SetActive(FindChild("LJUIItem2", cachedTransform).gameObject, true);

            UpdateTopScroll(data);
            // The last appEquips entry is the selected equipment, so appEquips must not be empty.
            SubEquipUIData selectedData = data.appEquips[data.appEquips.Count - 1];
            equipNameLabel.SetTextByKeyWord(selectedData.Name, string.Empty, string.Empty);

            List<DropMapInfo> maps = data.clickTreeData.maps;
            mapList.ClearItem();
            // Rows are named Item2 followed by their index, e.g. the third map is Item22; the
            // lookups below rebuild that name.
            bool isCreated = mapList.CreateItems(maps.Count, "Item2");
            if (isCreated)
            {
                int index = 0;
                foreach (DropMapInfo map in maps)
                {
                    string item = string.Format("{0}{1}", "Item2", index);
                    LJUILabel chapterLabel = mapList.FindWidget<LJUILabel>(item, "LJUILabelChapter");
                    LJUILabel mapNameLabel = mapList.FindWidget<LJUILabel>(item, "LJUILabelMapName");
                    LJUILabel isOpen = mapList.FindWidget<LJUILabel>(item, "LJUILabelOpen");
                    LJUIButton itemBtn = mapList.FindWidget<LJUIButton>(item, "LJUIButtonMap");
                    // Rows are recreated after ClearItem, so each row's button gets its index and
                    // handler again on every refresh.
                    itemBtn.userData = index.ToString();
                    itemBtn.AddMsgHandler(OnMapBtnClick);

                    chapterLabel.SetTextByKeyWord(map.Name, string.Empty, string.Empty);
                    mapNameLabel.SetTextByKeyWord(map.FullName, string.Empty, string.Empty);

                    // Maps not yet passed show the MissionNoPass text; passed ones get an empty
                    // string.
                    if (!map.IsPass)
                    {
                        isOpen.SetText(LJUIUtils.Instance.GetString("MissionNoPass"), 0);
                    }
                    else
                    {
                        isOpen.SetText(string.Empty, 0);
                    }
                    
                    index++;
                }
            }
            mapList.ResetPosition();
        }

        /// <summary>
        /// update right compose scroll
        /// </summary>
        /// <param name="data"></param>
        private void UpdateComposeScroll(LJUIDataEquip data)
        {
            // Shows the recipe view: the target equipment in the centre, its ingredients in the
            // bottom slots and the cost label.
            UIUtils.SetActive(FindChild("LJUIItem1", cachedTransform).gameObject, true);
            UIUtils.SetActive(FindChild("LJUIItem2", cachedTransform).gameObject, false);

            UpdateTopScroll(data);
            // Icon, cost and frame come from the last appEquips entry; cost repeats the value
            // UpdateTopScroll just set.
            int id = data.appEquips[data.appEquips.Count - 1].IconId;
            cost = data.appEquips[data.appEquips.Count - 1].Cost;
            centerImage.SetIcon(id);
            centerSideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, data.appEquips[data.appEquips.Count - 1].Quality));

            // Ingredients come from the singleton's curSubEquipData, not from the argument; their
            // count picks the slot layout and their order matches slot order.
            List<SubEquipUIData> list = LJUIDataEquip.Instance.curSubEquipData;
            List<ItemInfo> itemInfos = ShowGroup((byte)list.Count);
            int index = 0;
            foreach (ItemInfo item in itemInfos)
            {
                // The loop walks slots, not ingredients, so if AddItem skipped a slot the trailing
                // ingredients are not shown.
                SubEquipUIData uiData = list[index];
                item.icon.SetIcon(uiData.IconId);
                item.bound.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(uiData.Type, uiData.Quality));

                if (uiData.Type == LJItemTypeEnum.Frag)
                {
                    item.fragIcon.SetVisible(true);
                }
                else
                {
                    item.fragIcon.SetVisible(false);
                }

                // Shows owned over needed, e.g. Number 3 and NeedNum 5 give 3/5.
                string num = string.Format("{0}{1}{2}", uiData.Number, "/", uiData.NeedNum);
                item.num.SetText(num, 0);
                index++;
            }
            costLabel.SetText(cost.ToString(), 0);
        }

        private void OnTopBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            // userData is the item's position in appEquips, set by UpdateTopScroll.
            int index = int.Parse(btn.userData);
            LJUIDataEquip.Instance.topClickIndex = index;
            SendMessage(LJUIPanelComInfo.TopBtnClickEvent);
        }

        /// <summary>
        /// update top equip scroll
        /// </summary>
        /// <param name="data"></param>
        private void UpdateTopScroll(LJUIDataEquip data)
        {
            // Rebuilds the equipment chain from appEquips as items Item0, Item1 and so on. The
            // last item is selected: its green arrow is hidden, its select frame shown and its
            // Cost copied to cost. Every earlier item shows the arrow. With three entries, Item2
            // is selected.
            List<SubEquipUIData> list = data.appEquips;
            topScroll.ClearItem();
            bool isCreate = topScroll.CreateItems(list.Count, "Item");
            int id = 0;
            if (isCreate)
            {
                int index = 0;
                foreach (SubEquipUIData uiData in list)
                {
                    id = uiData.IconId;
                    string item = string.Format("{0}{1}", "Item", index);
                    LJUIImage icon = topScroll.FindWidget<LJUIImage>(item, "LJUIImageEquipTopIcon");
                    LJUIImage fragIcon = topScroll.FindWidget<LJUIImage>(item, "LJUIImageChipIcon");
                    icon.SetIcon(id);

                    if (uiData.Type == LJItemTypeEnum.Frag)
                    {
                        fragIcon.SetVisible(true);
                    }
                    else
                    {
                        fragIcon.SetVisible(false);
                    }

                    LJUIButton btn = topScroll.FindWidget<LJUIButton>(item, "LJUIButtonTopEquip");
                    LJUIImage arrowGreen = topScroll.FindWidget<LJUIImage>(item, "LJUIImageArrowGreen");
                    LJUIImage selectSide = topScroll.FindWidget<LJUIImage>(item, "LJUIImageSelectSide");
                    LJUIImage side = topScroll.FindWidget<LJUIImage>(item, "LJUIImageEquipSideBg");
                    if (index == list.Count - 1)
                    {
                        arrowGreen.SetVisible(false);
                        selectSide.SetVisible(true);
                        cost = uiData.Cost;
                    }
                    else
                    {
                        arrowGreen.SetVisible(true);
                        selectSide.SetVisible(false);
                    }
                    side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(uiData.Type, uiData.Quality));
                    btn.AddMsgHandler(OnTopBtnClick);
                    btn.userData = index.ToString();
                    index++;
                }
            }
        }

        private void OnMapBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);
            LJUIDataEquip.Instance.clickMapIndex = index;
            SendMessage(LJUIPanelComInfo.OnMapBtnClickEvent);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                PlayAnimation("GameObject", "LJUIPanelCompose_Right");
                return true;
            }
            return false;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Recolours only when gold differs from lastGold, comparing against the cost of the
            // latest refresh; one colour when gold covers cost, another otherwise. Components are
            // 0 to 1, hence the division by 255.
            if (LJUIDataMain.Instance.gold != lastGold && costLabel != null)
            {
                if (LJUIDataMain.Instance.gold >= cost)
                {
                    costLabel.SetColor(new Color(84 / 255.0f, 1f, 9 / 255.0f));
                }
                else
                {
                    costLabel.SetColor(new Color(1f, 60 / 255.0f, 0));
                }
            }
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, destruction is deferred through
            // delayDestroy and this call releases nothing.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            costLabel = null;
            comBtn = null;
            topScroll = null;
            group.Clear();
            group = null;
            centerImage = null;
            centerSideImage = null;
            equipNameLabel = null;
            backBtn = null;
            mapList = null;
            // The sound widget is released explicitly before its reference is cleared.
            if (comSound != null)
            {
                comSound.Destory();
            }
            comSound = null;
            base.Destroy();
        }
    }
}
