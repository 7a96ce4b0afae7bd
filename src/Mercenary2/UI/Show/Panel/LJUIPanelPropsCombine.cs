/*
 * Shows a list of combinable props, taken from every item-config tab whose Type is 31. The player
 * picks one, sees up to three of its ingredients with owned and needed counts, and can send a
 * compose operation. IntialValues binds the widgets and wrappers and subscribes to player-data
 * changes. OnPanelShow queries player data and the special shop config, and the list is filled
 * once both have arrived, then again on every bag-change notice. _activeItemId is the shared
 * selection: RefreshActiveProps sets it, and the refill loop and the combine button read it.
 * Combining checks gold first and then ingredients, pricing any missing ingredients in diamonds
 * before asking for confirmation.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.TalkingDataShareSdk;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelPropsCombine : LJUIPanel
    {
        #region private members
        /// <summary>
        /// Prefix given to CreateItems; each row is then found as the prefix plus its index, e.g.
        /// "LJUIList0", "LJUIList1".
        /// </summary>
        private const string ScrollItemName = "LJUIList";

        private LJUIScrollist _scrollList;
        private LJUITab _tabGroup;

        private LJUIImage _imgActivePropIcon;
        private LJUIImage _imgActivePropQuality;
        private LJUILabel _labCombineMoney;
        private LJUILabel _labComposeName;

        private LJUIButton _btnCombine;

        /// <summary>
        /// One wrapper per scroll row, in row order, so a row index is also an index into this
        /// list.
        /// </summary>
        private List<PropsWrapper> _propList = new List<PropsWrapper>();
        /// <summary>
        /// Three ingredient slots, filled in the order the selected prop's merge formula
        /// enumerates; formula entries past the third get no slot.
        /// </summary>
        private StuffWrapper _stuff1 = new StuffWrapper();
        private StuffWrapper _stuff2 = new StuffWrapper();
        private StuffWrapper _stuff3 = new StuffWrapper();

        /// <summary>
        /// Set by OnDataQuery; GetKeepNum, the level checks and the combine checks all read it.
        /// </summary>
        private LJDtPlayerMe _dtPlayer;
        private LJDtShopSpecialCfg _cfgShop;
        /// <summary>
        /// 0 shows every prop; any other value shows only props whose PropType equals it.
        /// </summary>
        private int _tabIndex;
        /// <summary>
        /// Item id of the selected prop; 0 means nothing is selected yet, and FillPropsData then
        /// selects the first row.
        /// </summary>
        private int _activeItemId;
        #endregion

        public LJUIPanelPropsCombine(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Binds widgets, builds the prop and ingredient wrappers, and registers OnDataChange on
        /// player data; Destroy unregisters it. The combine button stays disabled until
        /// RefreshActiveProps checks the level requirement.
        /// </summary>
        public override void IntialValues()
        {
            _scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
            _tabGroup = FindWidget<LJUITab>("LJUITabGroup");

            Transform goActive = FindChild("LJUIButtonComposeFinal", cachedTransform);
            _imgActivePropIcon = FindWidget<LJUIImage>("LJUIImageProperty", goActive);
            _imgActivePropQuality = FindWidget<LJUIImage>("LJUIImageQuality", goActive);
            _labComposeName = FindWidget<LJUILabel>("LJUILabelComposeName");
            _labCombineMoney = FindWidget<LJUILabel>("LJUILabelComposeNeedMoney");

            _tabGroup.SelectTab(_tabIndex);
            _tabGroup.AddMsgHandler(OnClickBtnTabGroup);

            _btnCombine = FindWidget<LJUIButton>("LJUIButtonCompose");
            _btnCombine.AddMsgHandler(OnClickBtnCombine);
            _btnCombine.SetEnable(false);

            LJUIButton btnClose = FindWidget<LJUIButton>("LJUIButtonClose");
            btnClose.AddMsgHandler(OnClickBtnClose);

            FindPropsWidget();
            FindStuffWidget();

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe,
                    OnDataChange));
        }

        public override void OnPanelShow()
        {
            if (isShow)
            {
                LJUIUtils.Instance.EnableUI();
            }

            // The two results arrive separately through OnDataQuery; the panel fills only after
            // both are held.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                 new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                     OnDataQuery,
                     new LJDtQueryParam[]{
                         new LJDtPlayerMe.QPBag(), 
                         new LJDtPlayer.QPBase(),
                     }));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                 new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopSpecial, OnDataQuery,
                     new LJDtQueryParam[] { new LJData.QPAll() }));
        }

        /// <summary>
        /// While the scale animation is unfinished, destruction is deferred through delayDestroy
        /// and nothing is released. Otherwise the change handler is removed first, so no bag notice
        /// reaches a panel that is being torn down, and the images each wrapper owns are then
        /// destroyed before the base cleanup runs.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

            _scrollList = null;
            _tabGroup = null;

            if (_imgActivePropIcon != null)
            {
                _imgActivePropIcon.Destroy();
                _imgActivePropIcon = null;
            }

            if (_imgActivePropQuality != null)
            {
                _imgActivePropQuality.Destroy();
                _imgActivePropQuality = null;
            }

            _labCombineMoney = null;
            _labComposeName = null;
            _btnCombine = null;

            _dtPlayer = null;
            _cfgShop = null;

            if (_propList != null)
            {
                // Each prop wrapper destroys its own images before the list is dropped.
                for (int i = 0; i < _propList.Count; i++)
                {
                    _propList[i].Release();
                }
                _propList.Clear();
                _propList = null;
            }

            _stuff1.Release();
            _stuff2.Release();
            _stuff3.Release();
            _stuff1 = null;
            _stuff2 = null;
            _stuff3 = null;

            base.Destroy();
        }

        #region find widget
        /// <summary>
        /// Collects the matching item tabs, creates one scroll row per tab, and binds each row's
        /// widgets into a PropsWrapper. Row i's touch button carries i, so a click maps back to
        /// _propList[i].
        /// </summary>
        private void FindPropsWidget()
        {
            LJDtPItemCfg itemCfg = LJUIUtils.Instance.GetItemCfg();

            List<LJDtPItemTab> itemList = new List<LJDtPItemTab>();
            List<int> keys = itemCfg.GetTabKeys();

            for (int i = 0; i < keys.Count; i++)
            {
                LJDtPItemTab tab = itemCfg.GetTab(keys[i]) as LJDtPItemTab;

                if (tab != null && tab.Type == 31)
                {
                    itemList.Add(tab);
                }
            }

            // With no matching tabs, no rows are created and _propList stays empty.
            if (itemList.Count == 0)
            {
                return;
            }

            _scrollList.CreateItems(itemList.Count, ScrollItemName);

            for (int i = 0; i < itemList.Count; i++)
            {
                string name = ScrollItemName + i;

                PropsWrapper data = new PropsWrapper();
                data.ItemId = itemList[i].Id;
                data.Name = itemList[i].Name;
                data.PropType = itemList[i].BattleItemType;
                data.CombineMoney = itemList[i].MergeMoney;

                // Rows are looked up by name under the panel's own transform, so each generated
                // row name has to resolve to that row.
                data.Go = FindChild(name, cachedTransform).gameObject;

                data.GoBlack = FindChild("LJUIImagePropertyBlack1", data.Go.transform).gameObject;
                data.LabName = _scrollList.FindWidget<LJUILabel>(name, "LJUILabelItemName1");
                data.LabDesc = _scrollList.FindWidget<LJUILabel>(name, "LJUILabelItemInfo1");
                data.LabNum = _scrollList.FindWidget<LJUILabel>(name, "LJUILabelCompose");
                data.LabOpenLevel = _scrollList.FindWidget<LJUILabel>(name, "LJUILabelOpenNew");

                data.ImgIcon = _scrollList.FindWidget<LJUIImage>(name, "LJUIImageProperty");
                data.ImgQuality = _scrollList.FindWidget<LJUIImage>(name, "LJUIImageQuality");
                data.ImgRedPoint = _scrollList.FindWidget<LJUIImage>(name, "LJUIImageComposePoint");
                data.ImgState1 = _scrollList.FindWidget<LJUIImage>(name, "LJUIImagePropertyBg1");
                data.ImgState2 = _scrollList.FindWidget<LJUIImage>(name, "LJUIImagePropertyBg2");

                LJUIButton btnTouch = _scrollList.FindWidget<LJUIButton>(name, "LJUIButtonTouch1");
                // userData is a string; OnClickBtnProp turns it back into the index with
                // int.Parse.
                btnTouch.userData = i.ToString();
                btnTouch.AddMsgHandler(OnClickBtnProp);

                _propList.Add(data);
            }
        }

        /// <summary>
        /// Binds the three fixed ingredient slots and their click handlers, then hides all three
        /// until a prop is selected.
        /// </summary>
        private void FindStuffWidget()
        {
            _stuff1.Go = FindChild("LJUIButtonProperty1", cachedTransform).gameObject;
            _stuff1.ImgIcon = FindWidget<LJUIImage>("LJUIImageProperty", _stuff1.Go.transform);
            _stuff1.ImgQuality = FindWidget<LJUIImage>("LJUIImageQuality", _stuff1.Go.transform);
            _stuff1.LabNum = FindWidget<LJUILabel>("LJUILabelCompose", _stuff1.Go.transform);

            LJUIButton btnStuff1 = FindWidget<LJUIButton>("LJUIButtonProperty1");
            btnStuff1.AddMsgHandler(OnClickBtnStuff1);


            _stuff2.Go = FindChild("LJUIButtonProperty2", cachedTransform).gameObject;
            _stuff2.ImgIcon = FindWidget<LJUIImage>("LJUIImageProperty", _stuff2.Go.transform);
            _stuff2.ImgQuality = FindWidget<LJUIImage>("LJUIImageQuality", _stuff2.Go.transform);
            _stuff2.LabNum = FindWidget<LJUILabel>("LJUILabelCompose", _stuff2.Go.transform);

            LJUIButton btnStuff2 = FindWidget<LJUIButton>("LJUIButtonProperty2");
            btnStuff2.AddMsgHandler(OnClickBtnStuff2);


            _stuff3.Go = FindChild("LJUIButtonProperty3", cachedTransform).gameObject;
            _stuff3.ImgIcon = FindWidget<LJUIImage>("LJUIImageProperty", _stuff3.Go.transform);
            _stuff3.ImgQuality = FindWidget<LJUIImage>("LJUIImageQuality", _stuff3.Go.transform);
            _stuff3.LabNum = FindWidget<LJUILabel>("LJUILabelCompose", _stuff3.Go.transform);

            LJUIButton btnStuff3 = FindWidget<LJUIButton>("LJUIButtonProperty3");
            btnStuff3.AddMsgHandler(OnClickBtnStuff3);

            _stuff1.Active(false);
            _stuff2.Active(false);
            _stuff3.Active(false);
        }
        #endregion

        #region data
        /// <summary>
        /// Refills the panel for each bag-change notice in a player-data change batch, so a batch
        /// holding two notices refills twice. A null cachedTransform means the panel's objects are
        /// gone, and the update is then ignored.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (cachedTransform == null)
            {
                return;
            }

            if (data is LJDtPlayerMe)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];

                    if (param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        LJDtPlayerMe.OPBagChangeNotice info = param as LJDtPlayerMe.OPBagChangeNotice;
                        FillData();
                    }
                }
            }
        }


        /// <summary>
        /// Called once for each query result and keeps the latest result of each kind. Because it
        /// fills only when both are present, the order in which the two results arrive does not
        /// matter.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _dtPlayer = data as LJDtPlayerMe;
            }

            if (data is LJDtShopSpecialCfg)
            {
                _cfgShop = data as LJDtShopSpecialCfg;
            }

            if (_dtPlayer != null && _cfgShop != null)
            {
                FillData();
            }
        }
        #endregion

        #region fill data
        private void FillData()
        {
            // Bag notices can come in after the panel's objects are gone; in that case nothing is
            // touched.
            if (cachedTransform == null)
            {
                return;
            }

            FillPropsData();
        }

        /// <summary>
        /// Updates each row from its item tab: owned count, lock state, icon and quality. A row
        /// whose tab lookup fails keeps its old display. The row matching _activeItemId is
        /// reselected, which also refreshes the detail area and ingredient counts. With no
        /// selection yet, row 0 is selected.
        /// </summary>
        private void FillPropsData()
        {
            for (int i = 0; i < _propList.Count; i++)
            {
                int id = _propList[i].ItemId;
                LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(id);

                if (tab == null)
                {
                    continue;
                }

                int keepNum = GetKeepNum(id);
                // Example: LockLevel 20 with player level 15 gives block true, so the row hides
                // its count and shows the black overlay.
                bool block = _dtPlayer.Level < tab.LockLevel;

                _propList[i].FillData(block, tab.IconResId, tab.Quality, tab.LockLevel, tab.Name, tab.Desc, keepNum);

                if (_activeItemId == id)
                {
                    _propList[i].Select(true);
                    RefreshActiveProps(i);
                }
            }

            if (_activeItemId == 0)
            {
                RefreshActiveProps(0);
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Hides this panel. If it was opened from the props selection panel, the flag is cleared
        /// and that panel is reopened, returning the player to it.
        /// </summary>
        private void OnClickBtnClose(object data)
        {
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.PANEL_UI_PROPSCOMBINE);

            if (LJUIDataProps.Instance.OpenFromPanelPropsSelect)
            {
                LJUIDataProps.Instance.OpenFromPanelPropsSelect = false;
                LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PANEL_UI_PROPS, true, true, false);
            }
        }

        private void OnClickBtnProp(object data)
        {
            // The clicked button arrives as data, with its row index in userData.
            LJUIButton btn = data as LJUIButton;
            int index = int.Parse(btn.userData);

            RefreshActiveProps(index);
        }

        /// <summary>
        /// Each slot opens item info for whichever item it last displayed.
        /// </summary>
        private void OnClickBtnStuff1(object data)
        {
            ShowStuffInfo(_stuff1.ItemId);
        }

        private void OnClickBtnStuff2(object data)
        {
            ShowStuffInfo(_stuff2.ItemId);
        }

        private void OnClickBtnStuff3(object data)
        {
            ShowStuffInfo(_stuff3.ItemId);
        }

        /// <summary>
        /// Checks run in this order: formula present, gold covers MergeMoney, then ingredients. A
        /// gold shortfall ends the click with either an offer to open the gold exchange panel, when
        /// that function is open, or an error. An ingredient shortfall is priced in diamonds and
        /// confirmed by dialog, or the VIP panel is offered when diamonds are short. Only with
        /// every ingredient held is the compose sent without a prompt.
        /// </summary>
        private void OnClickBtnCombine(object data)
        {
            LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(_activeItemId);
            if (tab == null || tab.MergeFormula == null)
            {
                return;
            }

            //提示金币不足
            if (tab.MergeMoney > _dtPlayer.Gold)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
                {
                    string content = LJUIUtils.Instance.GetString("GoldLack");
                    string yes = LJUIUtils.Instance.GetString("Yes");
                    string no = LJUIUtils.Instance.GetString("No");

                    LJUIUtils.Instance.ShowUIDialog(content, yes, no, DialogStyle.OK_CLOSE, (obj) =>
                    {
                        if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                        {
                            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PANEL_UI_TRUCKUP, true, true, false);
                        }
                    }, false);
                }
                else
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.TruckUpHasNoOpen);
                }

                return;
            }

            //是否有材料
            bool hasStuff = true;

            // Stops at the first ingredient whose owned count is below the formula's required
            // count.
            foreach (KeyValuePair<int, ushort> item in tab.MergeFormula)
            {
                int id = item.Key;
                ushort needNum = item.Value;

                if (GetKeepNum(id) < needNum)
                {
                    hasStuff = false;
                    break;
                }
            }

            if (!hasStuff)
            {
                // Diamond cost of the missing units across the formula. An entry adds nothing when
                // it has no item tab, no special shop tab, or a price string that does not split
                // into exactly two parts.
                int totalMoney = 0;

                foreach (KeyValuePair<int, ushort> item in tab.MergeFormula)
                {
                    int id = item.Key;
                    int needNum = item.Value;

                    LJDtPItemTab tabStuff = LJUIUtils.Instance.GetItemTab(id);
                    if (tabStuff == null)
                    {
                        continue;
                    }

                    int typeId = tabStuff.SpecialShopId;
                    LJDtShopSpecialTab tabSpecial = _cfgShop.GetTab(typeId) as LJDtShopSpecialTab;
                    if (tabSpecial != null)
                    {
                        // The price string is parsed as unit then total, and the per-item cost is
                        // total divided by unit. Example: "10|50" with 3 needed and 1 owned gives
                        // 5 per item, 2 lacking, 10 added.
                        List<int> money = LJStringConverter.StringToList<int>(tabSpecial.BuyMoney, '|');

                        if (money.Count == 2)
                        {
                            int unit = money[0];
                            int total = money[1];
                            float costPerItem = total * 1.0f / unit;

                            int keepNum = GetKeepNum(id);
                            int lackNum = needNum - keepNum;

                            // Clamped so an ingredient held in surplus never lowers the total.
                            if (lackNum < 0)
                            {
                                lackNum = 0;
                            }

                            float lackTotal = costPerItem * lackNum;
                            // Truncation happens per ingredient, so two costs of 2.5 add 4, not 5.
                            totalMoney += (int)lackTotal;
                        }
                    }
                }

                // Holding exactly the computed amount is enough to get the confirmation dialog.
                if (_dtPlayer.Diamond >= totalMoney)
                {
                    string content = LJUIUtils.Instance.GetString("MaterialNotEnough", new string[] { totalMoney.ToString() });
                    string yes = LJUIUtils.Instance.GetString("Yes");
                    string no = LJUIUtils.Instance.GetString("No");

                    LJUIUtils.Instance.ShowUIDialog(content, yes, no, DialogStyle.OK_CLOSE, (obj) =>
                    {
                        if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                        {
                            // Confirming sends the same compose operation as the no-shortage path.
                            SendMessage();
                        }
                    }, false);
                }
                else
                {
                    string content = LJUIUtils.Instance.GetString("DiamondLack");
                    string yes = LJUIUtils.Instance.GetString("Yes");
                    string no = LJUIUtils.Instance.GetString("No");

                    LJUIUtils.Instance.ShowUIDialogYesNo(content, yes, no, (obj) =>
                    {
                        if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                        {
                            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PANEL_UI_VIPNAVI, true, true, false);
                        }
                    });
                }
            }

            if (hasStuff)
            {
                SendMessage();
            }
        }

        /// <summary>
        /// Acts only when the selected tab actually changes. Tab 0 shows every row; any other tab
        /// shows only rows whose PropType equals the tab index. The layout is rebuilt and the
        /// scroll position reset so hidden rows leave no gaps. The selected prop is left unchanged
        /// even when its row is filtered out.
        /// </summary>
        private void OnClickBtnTabGroup(object data)
        {
            LJUITab tab = data as LJUITab;
            int index = tab.GetSelectedIndex();

            if (_tabIndex != index)
            {
                _tabIndex = index;

                if (_tabIndex == 0)
                {
                    for (int i = 0; i < _propList.Count; i++)
                    {
                        _propList[i].Active(true);
                    }
                }
                else
                {
                    for (int i = 0; i < _propList.Count; i++)
                    {
                        if (_propList[i].PropType == _tabIndex)
                        {
                            _propList[i].Active(true);
                        }
                        else
                        {
                            _propList[i].Active(false);
                        }
                    }
                }

                _scrollList.RefreshLayout();
                _scrollList.ResetPosition();
            }
        }

        /// <summary>
        /// Sends the compose operation for the selected item and shows the success message at once,
        /// without waiting for a reply. It also reports a purchase event named from a fixed prefix
        /// and the item name, priced at MergeMoney. Bag changes come back later through
        /// OnDataChange.
        /// </summary>
        private void SendMessage()
        {
            LJDtPlayerMe.OPComposeEquip param = new LJDtPlayerMe.OPComposeEquip();
            param.EquipId = _activeItemId;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
                    param));

            LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.FeedSuccess);

            LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(_activeItemId);
            LJTalkingDataShareSdkScript.Instance.OnPurchase("炼制" + tab.Name, 1, tab.MergeMoney);
        }

        /// <summary>
        /// Stores the item's tab and owned count in the bag data singleton, which the opened
        /// drop-info panel reads.
        /// </summary>
        private void ShowStuffInfo(int itemId)
        {
            ClickItemInfo info = new ClickItemInfo();
            info.tab = LJUIUtils.Instance.GetItemTab(itemId);
            info.totalCount = GetKeepNum(itemId);

            LJUIDataBag.Instance.curClickItem = info;
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PANEL_UI_BATTLEDROP, true, true, false);
        }
        #endregion

        #region private functions
        /// <summary>
        /// Makes the given row the selection. It stores the row's item id, highlights only that
        /// row, and fills the detail area from the IconId and Quality that PropsWrapper.FillData
        /// cached. It then refills the ingredient slots from the formula. The index has to be valid
        /// for _propList.
        /// </summary>
        private void RefreshActiveProps(int index)
        {
            _activeItemId = _propList[index].ItemId;

            for (int i = 0; i < _propList.Count; i++)
            {
                if (i == index)
                {
                    _propList[i].Select(true);
                }
                else
                {
                    _propList[i].Select(false);
                }
            }

            int iconId = _propList[index].IconId;
            int quality = _propList[index].Quality;
            int needMoney = _propList[index].CombineMoney;

            string quaCircle = LJUIUtils.Instance.GetFightDropsCircleName(quality);
            _imgActivePropQuality.SetSpriteByName(quaCircle);
            _imgActivePropIcon.SetIcon(iconId);
            _labCombineMoney.SetText(needMoney.ToString(), 0);
            _labComposeName.SetTextByKeyWord(_propList[index].Name);

            // Hiding all slots first means a formula with fewer than three entries leaves the
            // unused slots hidden; StuffWrapper.FillData re-shows each slot it fills.
            _stuff1.Active(false);
            _stuff2.Active(false);
            _stuff3.Active(false);
            LJDtPItemTab tabActive = LJUIUtils.Instance.GetItemTab(_activeItemId);

            if (tabActive != null && tabActive.MergeFormula != null)
            {
                // Slot counter. Entries without an item tab are skipped without using a slot;
                // entries after the third advance the counter but fill nothing.
                int index2 = 1;

                foreach (KeyValuePair<int, ushort> item in tabActive.MergeFormula)
                {
                    int id = item.Key;
                    int needNum = item.Value;

                    LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(id);
                    if (tab == null)
                    {
                        continue;
                    }

                    int icon = tab.IconResId;
                    int qua = tab.Quality;
                    int keepNum = GetKeepNum(id);

                    if (index2 == 1)
                    {
                        _stuff1.FillData(id, icon, qua, keepNum, needNum);
                    }

                    if (index2 == 2)
                    {
                        _stuff2.FillData(id, icon, qua, keepNum, needNum);
                    }

                    if (index2 == 3)
                    {
                        _stuff3.FillData(id, icon, qua, keepNum, needNum);
                    }

                    index2++;
                }
            }

            // Combine is enabled only when the player's level reaches the selected prop's
            // LockLevel.
            _btnCombine.SetEnable(_dtPlayer.Level >= tabActive.LockLevel);
        }

        /// <summary>
        /// Returns the Number of the first bag entry with this id, or 0 when the player holds none.
        /// </summary>
        private int GetKeepNum(int itemId)
        {
            for (int i = 0; i < _dtPlayer.BagItems.Count; i++)
            {
                if (_dtPlayer.BagItems[i].ItemId == itemId)
                {
                    return _dtPlayer.BagItems[i].Number;
                }
            }

            return 0;
        }
        #endregion

        #region two sub class
        /// <summary>
        /// Widgets of one scroll row, plus the item data behind it; IconId and Quality are whatever
        /// FillData last set.
        /// </summary>
        public class PropsWrapper
        {
            public GameObject Go;
            public GameObject GoBlack;
            public LJUILabel LabName;
            public LJUILabel LabDesc;
            public LJUILabel LabNum;
            public LJUILabel LabOpenLevel;

            public LJUIImage ImgIcon;
            public LJUIImage ImgQuality;
            public LJUIImage ImgRedPoint;
            public LJUIImage ImgState1;
            public LJUIImage ImgState2;

            public int ItemId;
            public int PropType;
            public int CombineMoney;
            public int IconId;
            public int Quality;
            public string Name;

            /// <summary>
            /// Fills the row and resets it to the unselected look (State2 shown); FillPropsData
            /// then reselects the active row. A locked row hides its count and shows the black
            /// overlay.
            /// </summary>
            public void FillData(bool isBlock, int iconId, int quality, int openLevel, string name, string desc, int num)
            {
                IconId = iconId;
                Quality = quality;

                LabName.SetTextByKeyWord(name);
                LabDesc.SetTextByKeyWord(desc);

                LabNum.SetText(num.ToString(), 0);
                LabNum.Visible = !isBlock;

                LabOpenLevel.SetTextByKeyWord("LevelOpenLocks", openLevel.ToString());

                string qualityName = LJUIUtils.Instance.GetFightDropsCircleName(quality);
                ImgQuality.SetSpriteByName(qualityName);

                ImgIcon.SetIcon(iconId);
                ImgState1.Visible = false;
                ImgState2.Visible = true;
                ImgRedPoint.Visible = false;

                NGUITools.SetActive(GoBlack, isBlock);
            }

            public void Active(bool state)
            {
                NGUITools.SetActiveSelf(Go, state);
            }

            /// <summary>
            /// Destroys the images this row owns; labels and game objects are only dereferenced.
            /// </summary>
            public void Release()
            {
                Go = null;
                GoBlack = null;

                LabName = null;
                LabDesc = null;
                LabNum = null;
                LabOpenLevel = null;

                if (ImgIcon != null)
                {
                    ImgIcon.Destroy();
                    ImgIcon = null;
                }

                if (ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }

                if (ImgRedPoint != null)
                {
                    ImgRedPoint.Destroy();
                    ImgRedPoint = null;
                }

                if (ImgState1 != null)
                {
                    ImgState1.Destroy();
                    ImgState1 = null;
                }
                if (ImgState2 != null)
                {
                    ImgState2.Destroy();
                    ImgState2 = null;
                }
            }

            /// <summary>
            /// State1 marks the row as selected and State2 as unselected; exactly one of them is
            /// visible.
            /// </summary>
            public void Select(bool state)
            {
                ImgState1.Visible = state;
                ImgState2.Visible = !state;
            }
        }

        /// <summary>
        /// One ingredient slot, showing the owned and needed counts and a quality frame chosen for
        /// battle-stuff items.
        /// </summary>
        public class StuffWrapper
        {
            public GameObject Go;

            public LJUIImage ImgIcon;
            public LJUIImage ImgQuality;
            public LJUILabel LabNum;

            public int ItemId;

            public void FillData(int itemId, int iconId, int quality, int keepNum, int needNum)
            {
                ItemId = itemId;

                NGUITools.SetActive(Go, true);

                // Example: 1 owned of 3 needed shows "1/3".
                string text = string.Format("{0}/{1}", keepNum, needNum);
                LabNum.SetText(text);

                ImgIcon.SetIcon(iconId);
                string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(
                    LJItemTypeEnum.BattleItemStuff, (byte)quality);
                ImgQuality.SetSpriteByName(spriteName);
            }

            public void Active(bool state)
            {
                NGUITools.SetActive(Go, state);
            }

            /// <summary>
            /// Destroys the slot's two images and drops its other references.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabNum = null;
                
                if (ImgIcon != null)
                {
                    ImgIcon.Destroy();
                    ImgIcon = null;
                }

                if (ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }
            }
        }
        #endregion
    }
}
