/*
 * Shows the player's bag as a tabbed grid of item buttons and reports tab, close and item clicks
 * to listeners through SendMessage. The chosen tab index, the clicked button and the clicked item
 * id are stored in the LJUIDataBag singleton. SetData reads flags on the bag data to choose
 * between a full rebuild and a count-only update. A full rebuild clears the list, refills cateBag
 * through GetBagItem (filter by category, then sort) and lays it out with AppendOneItem.
 * AppendOneItem creates the first 24 buttons at once and queues the rest as a load task team, so
 * the task manager is destroyed before each rebuild and on close.
 */
using System.Collections.Generic;
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Load;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelBag : LJUIPanel
    {
     
        /// <summary>
        /// Event names passed to SendMessage by the tab, close-button and item click handlers.
        /// </summary>
        public const string OnTabClickEvent = "OnTabClickEvent";
        public const string OnCloseBtnClickEvent = "OnCloseBtnClickEvent";
        public const string OnItemClickEvent = "OnItemClickEvent";

        private LJUITab tab;
        private LJUIBagItemList scrollist;
        private LJUIButton closeBtn;

        /// <summary>
        /// Id of a pending timer, or -1 when there is none; CancelTimer cancels it and resets it to
        /// -1.
        /// </summary>
        private int appTimer = -1;

        /// <summary>
        /// Items of the current category in display order. GetBagItem refills this same list in
        /// place and returns it, so the button with name suffix i always shows cateBag[i].
        /// </summary>
        private List<LJDtBagItem> cateBag = new List<LJDtBagItem>();
        /// <summary>
        /// Sort rank per item type for the All view, where a lower weight sorts first, e.g. Box (1)
        /// before Key (2) before Reel (12). Filled once in IntialValues; a type missing from it
        /// makes CompareAll treat the pair as equal.
        /// </summary>
        private Dictionary<LJItemTypeEnum, int> TypeWeight = new Dictionary<LJItemTypeEnum, int>();

        /// <summary>
        /// Grid cell layout: pad is the gap between cells, and wide and high are the cell width and
        /// height that AppendOneItem uses to place each button.
        /// </summary>
        private float pad = 3.3f;
        private int wide = 96;
        private int high = 96;

        public LJUIPanelBag(int id)
            : base(id)
        {
            
        }

        public void SelectTab(int index)
        {
            // Forwards to the tab widget, so IntialValues must have run first to find it.
            tab.SelectTab(index);
        }

        public override void IntialValues()
        {
            // Widgets are found by their names in the panel layout; SelectTab, SetData and
            // AppendOneItem rely on these references.
            scrollist = FindWidget<LJUIBagItemList>("LJUIScrollPanelHeroList");
            tab = FindWidget<LJUITab>("LJUITabGroup");
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");

            tab.AddMsgHandler(OnTabClick);
            closeBtn.AddMsgHandler(OnCloseBtnClick);

            tab.InitTab(0);
            // Starts the list with zero items; buttons are added later by AppendItem with the same
            // template name.
            scrollist.CreateItems(0, "LJUIButtonSelectEquip");

            TypeWeight.Add(LJItemTypeEnum.Box, 1);
            TypeWeight.Add(LJItemTypeEnum.Key, 2);
            TypeWeight.Add(LJItemTypeEnum.CharExp, 3);
            TypeWeight.Add(LJItemTypeEnum.Relive, 4);
            TypeWeight.Add(LJItemTypeEnum.Crystal, 5);
            TypeWeight.Add(LJItemTypeEnum.HeroExp, 6);
            TypeWeight.Add(LJItemTypeEnum.Gold, 7);
            TypeWeight.Add(LJItemTypeEnum.FighteReel, 8);
            TypeWeight.Add(LJItemTypeEnum.Frag, 9);
            TypeWeight.Add(LJItemTypeEnum.HeroFrag, 10);
            TypeWeight.Add(LJItemTypeEnum.Equip, 11);
            TypeWeight.Add(LJItemTypeEnum.Reel, 12);
        }

        private void OnTabClick(object obj)
        {
            // The tab passes itself as the message argument, and its selected index is saved to
            // the singleton before the event is sent so listeners can read it.
            LJUITab curTab = (LJUITab)obj;
            LJUIDataBag.Instance.tabIndex = curTab.GetSelectedIndex();
            SendMessage(OnTabClickEvent);
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataBag)
                {
                    LJUIDataBag bagData = (LJUIDataBag)data;
                    if(LJUIDataBag.Instance.IsRefreshBagPosition)
                    {
                        // The reset depends only on the singleton's flag, whichever of the
                        // branches below runs.
                        scrollist.ResetPosition();
                    }
                    //如果是使用了宝箱，则重新构建整个背包
                    if (bagData.IsUseBaoXiang)
                    {
                        // The flags are cleared first so the same change is not handled again on
                        // the next SetData; IsItemChange is cleared too because the full rebuild
                        // covers it.
                        bagData.IsUseBaoXiang = false;
                        bagData.IsItemChange = false;

                        // The task manager is destroyed before the list is cleared, because
                        // AppendOneItem may have queued a task team for items past the first 24
                        // that targets this list.
                        LJLoadTaskManager.Instance.Destroy();
                        scrollist.ClearItem();
                        cateBag = GetBagItem(bagData, bagData.curCategory);
                        UpdateBag(bagData);
                    }
                    else if (bagData.IsItemChange)
                    {
                        // Count-only update: cateBag is refilled, then the entry whose id matches
                        // the last clicked item has its count written onto the clicked button.
                        bagData.IsItemChange = false;
                        cateBag = GetBagItem(bagData, bagData.curCategory);
                        int i;
                        for (i = 0; i < cateBag.Count; i++)
                        {
                            if (cateBag[i].ItemId == LJUIDataBag.Instance.clickItemId)
                            {
                                //更新该背包物品的数量
                                if (LJUIDataBag.Instance.clickItem != null)
                                {
                                    LJUIButton temp = (LJUIButton)LJUIDataBag.Instance.clickItem;
                                    temp.SetText(cateBag[i].Number.ToString());
                                }
                                break;
                            }
                        }
                        // i equals cateBag.Count only when no entry matched, meaning the clicked
                        // item is no longer in this category; if the clicked button still has a
                        // transform, the whole grid is rebuilt.
                        if (i >= cateBag.Count && LJUIDataBag.Instance.clickItem != null && ((LJUIButton)LJUIDataBag.Instance.clickItem).cachedTransform != null)
                        {
                            LJLoadTaskManager.Instance.Destroy();
                            scrollist.ClearItem();
                            cateBag = GetBagItem(bagData, bagData.curCategory);
                            UpdateBag(bagData);
                        }

                    }
                    else if (bagData.IsDataChange)
                    {
                        // Any other data change also rebuilds the grid from scratch.
                        bagData.IsDataChange = false;

                        LJLoadTaskManager.Instance.Destroy();
                        scrollist.ClearItem();
                        cateBag = GetBagItem(bagData, bagData.curCategory);
                        UpdateBag(bagData);
                    }
                    
                }
                //设置获取物品位置的委托类
                LJUIDataBag.Instance.GetUIItemByBagId=GetItemByIdForGuide;
                return true;
            }
            return false;
        }

        private void OnCloseBtnClick(object obj)
        {
            // The close event is sent first, then the task manager is destroyed, as in the rebuild
            // paths of SetData.
            SendMessage(OnCloseBtnClickEvent);
            LJLoadTaskManager.Instance.Destroy();
        }

        /// <summary>
        /// 获取当前标签页的背包数据
        /// </summary>
        private List<LJDtBagItem> GetBagItem(LJUIDataBag bagData, Category cate)
        {
            // Clears and refills the cateBag field itself and returns it, so callers that assign
            // the result get the same list back.
            List<LJDtBagItem> allBagData = bagData.bag;
            cateBag.Clear();
            // All keeps every item, sorted by CompareAll. Custom keeps items that
            // LJUIDataBag.IsCustomItem accepts, and any other category keeps items whose ResType
            // byte equals the category's byte value.
            if (cate == Category.All)
            {
                foreach (LJDtBagItem item in allBagData)
                {
                    cateBag.Add(item);
                }
                SortItems_All();
                return cateBag;
            }
            else
            {
                foreach (LJDtBagItem item in allBagData)
                {
                    if (cate != Category.Custom && (byte)cate == (byte)item.ResType)
                    {
                        cateBag.Add(item);
                        // The list is re-sorted after every addition rather than once after the
                        // loop.
                        SortItems_Cate();
                    }
                    else if (cate == Category.Custom && LJUIDataBag.IsCustomItem(item.ResType))
                    {
                        cateBag.Add(item);
                        // Custom items are sorted by SortItems_Consume, which uses CompareCate.
                        SortItems_Consume();
                    }
                }
                return cateBag;
            }
        }

        private void UpdateBag(LJUIDataBag bagData)
        {
            // The bag data argument is not used; the layout comes from cateBag.
            AppendOneItem(null);
        }

        private void CancelTimer()
        {
            CancelTimer(appTimer);
            appTimer = -1;
        }

        private void AppendOneItem(object obj)
        {
            //先加载一页背包
            for (int i = 0; i < 24; i++)
            {
                // With fewer than 24 items this returns before any load task team is built.
                if (i >= cateBag.Count)
                {
                    return;
                }
                // Four columns per row, so the first 24 buttons fill six rows.
                int row = i / 4;
                int column = i % 4;

                // Cell centre: x = column*(wide+pad) + wide/2 + pad, and y is the negative of the
                // same form with row and high. For i = 5 (row 1, column 1), x = 96 + 48 + 3.3 +
                // 3.3 = 150.6 and y = -150.6; wide/2 is integer division.
                Vector3 fPosition = new Vector3(column * wide + wide / 2 + column * pad + pad, -row * high - high / 2 - row * pad - pad, 0);
                LJDtBagItem item = cateBag[i];
                scrollist.AppendItem("LJUIButtonSelectEquip", fPosition);
                // The lookup assumes the appended button is named with the template name plus its
                // index i; GetItemByIdForGuide builds names the same way.
                string widgetname = "LJUIButtonSelectEquip" + i;
                LJUIImage sts1 = scrollist.FindWidget<LJUIImage>(widgetname, "LJUIImageEquipIcon");
                LJUILabel label1 = scrollist.FindWidget<LJUILabel>(widgetname, "LJUILabelEquipSum");
                LJUIImage sts3 = scrollist.FindWidget<LJUIImage>(widgetname, "LJUIImageEquipSide");
                // Both fragment types also make the chip icon visible.
                if (item.ResType == LJItemTypeEnum.Frag || item.ResType == LJItemTypeEnum.HeroFrag)
                {
                    LJUIImage chipicon = scrollist.FindWidget<LJUIImage>(widgetname, "LJUIImageChipIcon");
                    chipicon.SetVisible(true);
                }
                LJUIButton temp = scrollist.FindWidget<LJUIButton>(widgetname, widgetname);
                temp.AddMsgHandler(OnItemClick);
                // The item id is stored as text on the button and parsed back in OnItemClick.
                temp.userData = item.ItemId.ToString();
                sts1.SetIcon(item.iconResId);
                sts3.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(item.ResType, (byte)item.Quality));
                label1.SetText(item.Number.ToString(), 0);
            }
            //生成加载任务
            LJLoadTaskTeam task = new LJLoadBagTaskTeam(cateBag, scrollist, OnItemClick);
            for (int i = 24;i<cateBag.Count;i++)
            {
                int row = i / 4;
                int column = i % 4;
                var p = new Vector3(column * wide + wide / 2 + column * pad + pad, -row * high - high / 2 - row * pad - pad, 0);
                LJLoadTask subtask = new LJLoadBagTask((i - 24), i, p, task);
                task.AddTask(subtask);
            }
            // A team with no subtasks (exactly 24 items) is not registered with the manager.
            if (task.TaskCount > 0)
            {
                LJLoadTaskManager.Instance.AddTaskTeam(task);
            }
            else
                task = null;
        }

        private void OnItemClick(object obj)
        {
            // obj is the clicked button, and its userData holds the item id text set when the
            // button was created.
            LJUIButton button = (LJUIButton)obj;
            // The button and id are stored before the event so that SetData's count-only update
            // can find the button to relabel.
            LJUIDataBag.Instance.clickItem = obj;
            LJUIDataBag.Instance.clickItemId = int.Parse(button.userData);
            
            SendMessage(OnItemClickEvent);
        }


        private void SortItems_All()
        {
            if (cateBag != null && cateBag.Count > 0)
            {
                cateBag.Sort(CompareAll);
            }
        }

        private void SortItems_Cate()
        {
            if (cateBag != null && cateBag.Count > 0)
            {
                cateBag.Sort(CompareCate);
            }
        }

        private void SortItems_Consume()
        {
            if (cateBag != null && cateBag.Count > 0)
            {
                // Uses CompareCate, the same comparer as SortItems_Cate.
                cateBag.Sort(CompareCate);
            }
        }

        /// <summary>
        /// Orders by TypeWeight, then Quality, then ItemId, all ascending. For example, Gold (7)
        /// sorts before Equip (11), and two Equip items of equal Quality put the lower ItemId
        /// first. If either type has no weight, 0 is returned.
        /// </summary>
        private int CompareAll(LJDtBagItem item1, LJDtBagItem item2)
        {
            int typeweight1 = 0;
            int typeweight2 = 0;

            if (TypeWeight.TryGetValue(item1.ResType, out typeweight1) && TypeWeight.TryGetValue(item2.ResType, out typeweight2))
            {
                if (typeweight1 < typeweight2)
                {
                    return -1;
                }
                else if (typeweight1 > typeweight2)
                {
                    return 1;
                }
                else
                {
                    if (item1.Quality < item2.Quality)
                    {
                        return -1;
                    }
                    else if (item1.Quality > item2.Quality)
                    {
                        return 1;
                    }
                    else if (item1.ItemId < item2.ItemId)
                    {
                        return -1;
                    }
                    else if (item1.ItemId > item2.ItemId)
                    {
                        return 1;
                    }
                    return 0;
                }
            }
            return 0;
        }

        private int CompareCate(LJDtBagItem item1, LJDtBagItem item2)
        {
            // When neither item is a hero fragment, Quality and then ItemId decide; when either
            // one is a hero fragment, only ItemId is compared.
            if (item1.ResType != LJItemTypeEnum.HeroFrag && item2.ResType != LJItemTypeEnum.HeroFrag)
            {
                if (item1.Quality < item2.Quality)
                {
                    return -1;
                }
                else if (item1.Quality > item2.Quality)
                {
                    return 1;
                }
                else if (item1.ItemId < item2.ItemId)
                {
                    return -1;
                }
                else if (item1.ItemId > item2.ItemId)
                {
                    return 1;
                }
                return 0;
            }
            else
            {
                if (item1.ItemId < item2.ItemId)
                {
                    return -1;
                }
                else if (item1.ItemId > item2.ItemId)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same ordering rules as CompareAll, including returning 0 when either type has no weight.
        /// </summary>
        private int CompareConsume(LJDtBagItem item1, LJDtBagItem item2)
        {
            int typeweight1 = 0;
            int typeweight2 = 0;

            if (TypeWeight.TryGetValue(item1.ResType, out typeweight1) && TypeWeight.TryGetValue(item2.ResType, out typeweight2))
            {
                if (typeweight1 < typeweight2)
                {
                    return -1;
                }
                else if (typeweight1 > typeweight2)
                {
                    return 1;
                }
                else
                {
                    if (item1.Quality < item2.Quality)
                    {
                        return -1;
                    }
                    else if (item1.Quality > item2.Quality)
                    {
                        return 1;
                    }
                    else if (item1.ItemId < item2.ItemId)
                    {
                        return -1;
                    }
                    else if (item1.ItemId > item2.ItemId)
                    {
                        return 1;
                    }
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取背包物品位置的委托
        /// </summary>
        public string GetItemByIdForGuide(int id)
        {
            // Returns the widget name of the first matching entry in cateBag's current order, as
            // named in AppendOneItem, or null when the id is not in the current category.
            for (int i = 0; i < cateBag.Count; ++i)
            {
                if (cateBag[i].ItemId == id)
                {
                    return "LJUIButtonSelectEquip" + i;
                }
            }
            return null;
        }

        public override void Destroy()
        {
            // Drops the widget references, empties and releases both collections and unhooks the
            // guide delegate before the base teardown; the other methods cannot run afterwards
            // because these fields are null.
            tab = null;
            scrollist = null;
            closeBtn = null;

            if (cateBag != null)
            {
                cateBag.Clear();
            }
            cateBag = null;
            if (TypeWeight != null)
            {
                TypeWeight.Clear();
            }
            TypeWeight = null;
            Cymevel.Mercenary2.UI.Data.LJUIDataBag.Instance.GetUIItemByBagId = null;

            base.Destroy();
        }
    }
}
