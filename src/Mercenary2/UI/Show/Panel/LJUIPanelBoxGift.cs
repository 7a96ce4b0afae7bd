/*
 * Shows three star-gift chests on the current map, each with up to three reward slots, and lets
 * the player claim a chest's reward. IntialValues binds the scene widgets into three GiftWrapper
 * objects, each holding three DropItem slots, and registers OnDataChange under id 0xb8.
 * OnPanelShow then calls FillData, which reads the three StarGiftTab entries from LJUIDataMap and
 * asks each wrapper to fill its slots and its claim state. A claim button sends an OPStarGiftGet
 * request, and the matching OPStarGiftGetRes marks that chest as claimed. Holding a reward icon
 * opens tips panel 0x36, and OnUpdate hides it 0.3 seconds after the last hold.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Panel for the three star-gift chests; IntialValues must run before OnPanelShow because
    /// FillData uses the widgets it binds.
    /// </summary>
    public class LJUIPanelBoxGift : LJUIPanel
    {
        /// <summary>
        /// Root award object, found in IntialValues, hidden there and shown again at the start of
        /// FillData.
        /// </summary>
        private GameObject _go;
        /// <summary>
        /// Each star marker is shown only when its chest's GiftStar equals the number in the field
        /// name; the widget bound to it is named in IntialValues and does not always share that
        /// number.
        /// </summary>
        private LJUIImage _imagePoint6;
        private LJUIImage _imagePoint7;
        private LJUIImage _imagePoint12;
        private LJUIImage _imagePoint14;
        private LJUIImage _imagePoint18;
        private LJUIImage _imagePoint21;
        /// <summary>
        /// Set true at the end of FillData and false in Destroy; OnDataChange ignores every change
        /// while it is false.
        /// </summary>
        private bool _isInit;
        /// <summary>
        /// Created with the panel so IntialValues can assign widgets into them; chest 1, 2 and 3
        /// map to wrappers 1, 2 and 3 and to gift index 1, 2 and 3.
        /// </summary>
        private GiftWrapper _giftWrapper1 = new GiftWrapper();
        private GiftWrapper _giftWrapper2 = new GiftWrapper();
        private GiftWrapper _giftWrapper3 = new GiftWrapper();
        /// <summary>
        /// Server time of the most recent Hold on a reward icon; OnUpdate measures the tip's 0.3
        /// second timeout from it.
        /// </summary>
        private DateTime time;

        public LJUIPanelBoxGift(int id) : base(id)
        {
        }

        /// <summary>
        /// Releases widgets and unregisters the data handler, unless the scale animation is still
        /// running.
        /// </summary>
        public override void Destroy()
        {
            // Cleared first so that no later data change touches the wrappers, including in the
            // branch that defers destruction.
            this._isInit = false;
            // While scaling is not done, only delayDestroy is set and nothing is released or
            // unregistered here.
            if (!base.isScaleDone)
            {
                base.delayDestroy = true;
            }
            else
            {
                // Removes the same id and handler that IntialValues added; the wrappers are nulled
                // below, so a change arriving after this would otherwise reach released objects.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xb8, new DataChangeHandler(this.OnDataChange)));
                this._go = null;
                if (this._giftWrapper1 != null)
                {
                    this._giftWrapper1.Release();
                    this._giftWrapper1 = null;
                }
                if (this._giftWrapper2 != null)
                {
                    this._giftWrapper2.Release();
                    this._giftWrapper2 = null;
                }
                if (this._giftWrapper3 != null)
                {
                    this._giftWrapper3.Release();
                    this._giftWrapper3 = null;
                }
                if (this._imagePoint6 != null)
                {
                    this._imagePoint6.Destroy();
                    this._imagePoint6 = null;
                }
                if (this._imagePoint7 != null)
                {
                    this._imagePoint7.Destroy();
                    this._imagePoint7 = null;
                }
                if (this._imagePoint12 != null)
                {
                    this._imagePoint12.Destroy();
                    this._imagePoint12 = null;
                }
                if (this._imagePoint14 != null)
                {
                    this._imagePoint14.Destroy();
                    this._imagePoint14 = null;
                }
                if (this._imagePoint18 != null)
                {
                    this._imagePoint18.Destroy();
                    this._imagePoint18 = null;
                }
                if (this._imagePoint21 != null)
                {
                    this._imagePoint21.Destroy();
                    this._imagePoint21 = null;
                }
                base.Destroy();
            }
        }

        /// <summary>
        /// Redraws all three chests from LJUIDataMap each time the panel is shown.
        /// </summary>
        private void FillData()
        {
            // Undoes the hiding done in IntialValues.
            NGUITools.SetActive(this._go, true);
            // Hides every slot first, so a chest whose drop list has fewer than three entries
            // leaves its unused slots hidden.
            this._giftWrapper1.Clear();
            this._giftWrapper2.Clear();
            this._giftWrapper3.Clear();
            // A null tab skips that chest entirely: its star markers and slots keep the state left
            // by Clear or by an earlier show.
            LJUIDataMap.StarGiftTab starGiftTab1 = LJUIDataMap.Instance.StarGiftTab1;
            if (starGiftTab1 != null)
            {
                int giftStar = starGiftTab1.GiftStar;
                // Example: GiftStar 6 shows _imagePoint6 and hides _imagePoint7; any other value,
                // such as 5, hides both.
                this._imagePoint6.SetVisible(giftStar == 6);
                this._imagePoint7.SetVisible(giftStar == 7);
                int giftDropId = starGiftTab1.GiftDropId;
                this._giftWrapper1.FillData(1, giftStar, giftDropId);
            }
            LJUIDataMap.StarGiftTab starGiftTab2 = LJUIDataMap.Instance.StarGiftTab2;
            if (starGiftTab2 != null)
            {
                int giftStar2 = starGiftTab2.GiftStar;
                this._imagePoint12.SetVisible(giftStar2 == 12);
                this._imagePoint14.SetVisible(giftStar2 == 14);
                int giftDropId2 = starGiftTab2.GiftDropId;
                this._giftWrapper2.FillData(2, giftStar2, giftDropId2);
            }
            LJUIDataMap.StarGiftTab starGiftTab3 = LJUIDataMap.Instance.StarGiftTab3;
            if (starGiftTab3 != null)
            {
                int giftStar3 = starGiftTab3.GiftStar;
                // 0x12 and 0x15 are 18 and 21, the star values for the third chest's two markers.
                this._imagePoint18.SetVisible(giftStar3 == 0x12);
                this._imagePoint21.SetVisible(giftStar3 == 0x15);
                int giftDropId3 = starGiftTab3.GiftDropId;
                this._giftWrapper3.FillData(3, giftStar3, giftDropId3);
            }
            // From here on, claim results from OnDataChange are applied to the wrappers.
            this._isInit = true;
        }

        /// <summary>
        /// Binds each chest's gray overlay, star markers, claimed image, claim button and three
        /// reward slots, then subscribes to data changes.
        /// </summary>
        public override void IntialValues()
        {
            // slotNumber is the running award slot number shared by all three loops. It goes 1..3 for
            // chest 1, 4..6 for chest 2 and 7..9 for chest 3, so the loop order must follow the
            // chest order.
            int slotNumber = 0;
            int slotsPerChest = 3;
            // FindChild's result is dereferenced at once, so the prefab must contain every named
            // child.
            this._go = base.FindChild("LJUIAward", base.cachedTransform, false).gameObject;
            // Kept hidden until FillData has filled the slots.
            NGUITools.SetActive(this._go, false);
            this._giftWrapper1.GoGray = base.FindChild("LJUIGray1", base.cachedTransform, false).gameObject;
            // _imagePoint6 is bound to LJUIPanePoint1 and _imagePoint7 to LJUIPanePoint7.
            this._imagePoint6 = base.FindWidget<LJUIImage>("LJUIPanePoint1", (UnityEngine.Transform)null, true);
            this._imagePoint7 = base.FindWidget<LJUIImage>("LJUIPanePoint7", (UnityEngine.Transform)null, true);
            this._giftWrapper1.ImgGeted = base.FindWidget<LJUIImage>("LJUIImageGet1", (UnityEngine.Transform)null, true);
            this._giftWrapper1.BtnGet = base.FindWidget<LJUIButton>("LJUIButtonGet1", (UnityEngine.Transform)null, true);
            this._giftWrapper1.BtnGet.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickGetBtn));
            // The claim buttons carry their gift index as a string, "1", "2" or "3", which
            // OnClickGetBtn converts back into the index it sends.
            this._giftWrapper1.BtnGet.userData = "1";
            for (int i = 0; i < slotsPerChest; i++)
            {
                slotNumber++;
                DropItem dropItem = new DropItem {
                    Go = base.FindChild("LJUIButtonAward" + slotNumber, base.cachedTransform, false).gameObject,
                    IconPhoto = base.FindWidget<LJUIImage>("LJUIImageAwardIcon" + slotNumber, (UnityEngine.Transform)null, true),
                    IconQuality = base.FindWidget<LJUIImage>("LJUIImageAwardSide" + slotNumber, (UnityEngine.Transform)null, true),
                    IconFrag = base.FindWidget<LJUIImage>("LJUIImageChipIcon" + slotNumber, (UnityEngine.Transform)null, true),
                    LabelDropCount = base.FindWidget<LJUILabel>("LJUILabelAwardNum" + slotNumber, (UnityEngine.Transform)null, true),
                    BtnIcon = base.FindWidget<LJUIButton>("LJUIButtonAward" + slotNumber, (UnityEngine.Transform)null, true)
                };
                // BothClick_Hold lets OnIconClick see Hold states from this button, which open the
                // item tips.
                dropItem.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                dropItem.BtnIcon.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnIconClick));
                this._giftWrapper1.Items.Add(dropItem);
            }
            this._giftWrapper2.GoGray = base.FindChild("LJUIGray2", base.cachedTransform, false).gameObject;
            this._imagePoint12 = base.FindWidget<LJUIImage>("LJUIPanePoint2", (UnityEngine.Transform)null, true);
            this._imagePoint14 = base.FindWidget<LJUIImage>("LJUIPanePoint14", (UnityEngine.Transform)null, true);
            this._giftWrapper2.ImgGeted = base.FindWidget<LJUIImage>("LJUIImageGet2", (UnityEngine.Transform)null, true);
            this._giftWrapper2.BtnGet = base.FindWidget<LJUIButton>("LJUIButtonGet2", (UnityEngine.Transform)null, true);
            this._giftWrapper2.BtnGet.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickGetBtn));
            this._giftWrapper2.BtnGet.userData = "2";
            for (int j = 0; j < slotsPerChest; j++)
            {
                slotNumber++;
                DropItem dropItem = new DropItem {
                    Go = base.FindChild("LJUIButtonAward" + slotNumber, base.cachedTransform, false).gameObject,
                    IconPhoto = base.FindWidget<LJUIImage>("LJUIImageAwardIcon" + slotNumber, (UnityEngine.Transform)null, true),
                    IconQuality = base.FindWidget<LJUIImage>("LJUIImageAwardSide" + slotNumber, (UnityEngine.Transform)null, true),
                    IconFrag = base.FindWidget<LJUIImage>("LJUIImageChipIcon" + slotNumber, (UnityEngine.Transform)null, true),
                    LabelDropCount = base.FindWidget<LJUILabel>("LJUILabelAwardNum" + slotNumber, (UnityEngine.Transform)null, true),
                    BtnIcon = base.FindWidget<LJUIButton>("LJUIButtonAward" + slotNumber, (UnityEngine.Transform)null, true)
                };
                dropItem.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                dropItem.BtnIcon.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnIconClick));
                this._giftWrapper2.Items.Add(dropItem);
            }
            this._giftWrapper3.GoGray = base.FindChild("LJUIGray3", base.cachedTransform, false).gameObject;
            // Third chest markers: _imagePoint18 is bound to LJUIPanePoint4 and _imagePoint21 to
            // LJUIPanePoint3.
            this._imagePoint18 = base.FindWidget<LJUIImage>("LJUIPanePoint4", (UnityEngine.Transform)null, true);
            this._imagePoint21 = base.FindWidget<LJUIImage>("LJUIPanePoint3", (UnityEngine.Transform)null, true);
            this._giftWrapper3.ImgGeted = base.FindWidget<LJUIImage>("LJUIImageGet3", (UnityEngine.Transform)null, true);
            this._giftWrapper3.BtnGet = base.FindWidget<LJUIButton>("LJUIButtonGet3", (UnityEngine.Transform)null, true);
            this._giftWrapper3.BtnGet.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickGetBtn));
            this._giftWrapper3.BtnGet.userData = "3";
            for (int k = 0; k < slotsPerChest; k++)
            {
                slotNumber++;
                DropItem dropItem = new DropItem {
                    Go = base.FindChild("LJUIButtonAward" + slotNumber, base.cachedTransform, false).gameObject,
                    IconPhoto = base.FindWidget<LJUIImage>("LJUIImageAwardIcon" + slotNumber, (UnityEngine.Transform)null, true),
                    IconQuality = base.FindWidget<LJUIImage>("LJUIImageAwardSide" + slotNumber, (UnityEngine.Transform)null, true),
                    IconFrag = base.FindWidget<LJUIImage>("LJUIImageChipIcon" + slotNumber, (UnityEngine.Transform)null, true),
                    LabelDropCount = base.FindWidget<LJUILabel>("LJUILabelAwardNum" + slotNumber, (UnityEngine.Transform)null, true),
                    BtnIcon = base.FindWidget<LJUIButton>("LJUIButtonAward" + slotNumber, (UnityEngine.Transform)null, true)
                };
                dropItem.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                dropItem.BtnIcon.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnIconClick));
                this._giftWrapper3.Items.Add(dropItem);
            }
            // Registered last, after all wrappers have their widgets; Destroy removes this handler
            // with the same id.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(0xb8, new DataChangeHandler(this.OnDataChange)));
        }

        /// <summary>
        /// Each show refreshes the chests from current data rather than keeping the previous state.
        /// </summary>
        public override void OnPanelShow()
        {
            this.FillData();
        }

        /// <summary>
        /// Hides the tips panel once holding has stopped for more than 0.3 seconds.
        /// </summary>
        public override void OnUpdate()
        {
            // Each Hold in OnIconClick restamps time, so the timeout runs from the last Hold; if
            // TipsShow is false nothing happens.
            if (LJUIDataSign.Instance.TipsShow && ((LJTime.ServerTime - this.time).TotalSeconds > 0.300000011920929))
            {
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(0x36));
            }
        }

        /// <summary>
        /// Sends a claim request for the chest whose button was clicked; the UI changes only when
        /// the result arrives in OnDataChange.
        /// </summary>
        private void OnClickGetBtn(object data)
        {
            LJUIButton button = data as LJUIButton;
            // userData was set to "1", "2" or "3" in IntialValues, so giftIndex is the chest
            // number.
            int giftIndex = Convert.ToInt32(button.userData);
            LJDtPlayerMe.OPStarGiftGet request = new LJDtPlayerMe.OPStarGiftGet {
                MapId = LJMapManager.Instance.GetCurMapId(),
                GiftIndex = giftIndex
            };
            // Sent under the same id 0xb8 that OnDataChange is registered for.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xb8, new LJDtOperationParam[] { request }));
        }

        /// <summary>
        /// Applies claim results: for each OPStarGiftGetRes in the change list, marks the matching
        /// chest as claimed.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Changes that arrive before the first FillData or after Destroy are dropped.
            if (this._isInit)
            {
                if (data is LJDtPlayerMe)
                {
                    for (int i = 0; i < changeParams.Count; i++)
                    {
                        LJDtOperationParam param = changeParams[i];
                        if (param is LJDtPlayerMe.OPStarGiftGetRes)
                        {
                            LJDtPlayerMe.OPStarGiftGetRes res = param as LJDtPlayerMe.OPStarGiftGetRes;
                            if (res.GiftIndex == 1)
                            {
                                this._giftWrapper1.SetReward();
                            }
                            if (res.GiftIndex == 2)
                            {
                                this._giftWrapper2.SetReward();
                            }
                            if (res.GiftIndex == 3)
                            {
                                this._giftWrapper3.SetReward();
                            }
                            // Shown once for every claim result, whatever its GiftIndex; an index
                            // outside 1 to 3 updates no chest but still shows this message.
                            LJUIUtils.Instance.ShowUIErrorInfo(0x40, string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the tips panel for a held reward icon, using the item id that DropItem.FillData
        /// stored in the button.
        /// </summary>
        private void OnIconClick(object obj)
        {
            LJUIButton button = obj as LJUIButton;
            // userData always holds digits once a slot is filled: either "0" or an item id.
            int itemId = int.Parse(button.userData);
            // Zero marks currency-type drops, which open no tips.
            if (itemId != 0)
            {
                // Only the Hold state counts; a plain click does nothing here.
                if (button.GetButtonState() == LJUIButton.OperateType.Hold)
                {
                    // Restamped on every Hold even while a tip is already open, which keeps
                    // OnUpdate from hiding it.
                    this.time = LJTime.ServerTime;
                    if (!LJUIDataSign.Instance.TipsShow)
                    {
                        LJUIDataSign.Instance.TipsShow = true;
                        // The tips panel reads its item key and position from LJUIDataSign, so
                        // they are set before ShowPanel is called.
                        LJUIDataSign.Instance.itemKey = button.userData;
                        LJUIDataSign.Instance.TipsPosition = button.cachedTransform.position;
                        LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(button.cachedTransform).size;
                        LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(base.cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
                        LJUIDataMap.Instance.showTips = tipsType.FightTips;
                        LJUIUtils.Instance.ShowPanel(0x36, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// One reward slot: its root object, icon, quality frame, fragment badge, count label and
        /// the button that opens tips.
        /// </summary>
        private class DropItem
        {
            public GameObject Go;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconFrag;
            public LJUILabel LabelDropCount;
            public LJUIButton BtnIcon;

            public void Clear()
            {
                UIUtils.SetActive(this.Go, false);
            }

            /// <summary>
            /// Shows the slot and draws one drop entry into it, storing in the button the id that
            /// OnIconClick reads.
            /// </summary>
            public void FillData(LJUIUtils.LJDropItem dropItem)
            {
                UIUtils.SetActive(this.Go, true);
                // Diamond, DragonCoin, Gold, RacePoint, XDL, CharExp, Diamond2 and VipExp get "0",
                // so holding them shows no tip; every other drop type stores its itemId.
                if (((dropItem.DropType == LJDropDownEnum.Diamond) || (dropItem.DropType == LJDropDownEnum.DragonCoin)) || (((dropItem.DropType == LJDropDownEnum.Gold) || (dropItem.DropType == LJDropDownEnum.RacePoint)) || ((((dropItem.DropType == LJDropDownEnum.XDL) || (dropItem.DropType == LJDropDownEnum.CharExp)) || (dropItem.DropType == LJDropDownEnum.Diamond2)) || (dropItem.DropType == LJDropDownEnum.VipExp))))
                {
                    this.BtnIcon.userData = "0";
                }
                else
                {
                    this.BtnIcon.userData = dropItem.itemId.ToString();
                }
                this.IconQuality.Visible = true;
                this.IconPhoto.SetIcon(dropItem.itemIcon);
                this.IconQuality.SetSpriteByName(dropItem.itemQualityName);
                string countText = string.Format("x{0}", dropItem.itemNum);
                this.LabelDropCount.SetText(countText, 0);
                // IconFrag visibility is set only for Item drops whose item tab is found; for any
                // other drop it is left as it was before this call.
                if (dropItem.DropType == LJDropDownEnum.Item)
                {
                    int itemId = dropItem.itemId;
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
                    if (itemTab != null)
                    {
                        LJItemTypeEnum type = (LJItemTypeEnum) itemTab.Type;
                        this.IconFrag.Visible = (type == LJItemTypeEnum.Frag) || (type == LJItemTypeEnum.HeroFrag);
                    }
                }
            }

            /// <summary>
            /// Destroys the three image widgets; Go, LabelDropCount and BtnIcon are only
            /// unreferenced.
            /// </summary>
            public void Release()
            {
                this.Go = null;
                if (this.IconPhoto != null)
                {
                    this.IconPhoto.Destroy();
                    this.IconPhoto = null;
                }
                if (this.IconQuality != null)
                {
                    this.IconQuality.Destroy();
                    this.IconQuality = null;
                }
                if (this.IconFrag != null)
                {
                    this.IconFrag.Destroy();
                    this.IconFrag = null;
                }
                // The label and button are not destroyed here, only dropped.
                this.LabelDropCount = null;
                this.BtnIcon = null;
            }
        }

        /// <summary>
        /// One chest: its gray overlay, claimed image, claim button and three slots, plus the
        /// claim-state logic.
        /// </summary>
        private class GiftWrapper
        {
            public int GiftIndex;
            public GameObject GoGray;
            public LJUIImage ImgGeted;
            public LJUIButton BtnGet;
            /// <summary>
            /// Filled with exactly three DropItems by IntialValues; FillData indexes 0 to 2
            /// directly.
            /// </summary>
            public List<LJUIPanelBoxGift.DropItem> Items = new List<LJUIPanelBoxGift.DropItem>();

            public void Clear()
            {
                for (int i = 0; i < this.Items.Count; i++)
                {
                    this.Items[i].Clear();
                }
            }

            /// <summary>
            /// Fills up to three slots from the drop list of dropId, then sets the claimed,
            /// claimable or locked look for giftIndex.
            /// </summary>
            public void FillData(int giftIndex, int starCount, int dropId)
            {
                this.GiftIndex = giftIndex;
                List<LJUIUtils.LJDropItem> dropItems = LJUIUtils.Instance.GetDropItems(dropId);
                // Entries past the third are ignored, since only indexes 0, 1 and 2 are drawn.
                for (int i = 0; i < dropItems.Count; i++)
                {
                    LJUIUtils.LJDropItem dropItem = dropItems[i];
                    if (i == 0)
                    {
                        this.Items[0].FillData(dropItem);
                    }
                    if (i == 1)
                    {
                        this.Items[1].FillData(dropItem);
                    }
                    if (i == 2)
                    {
                        this.Items[2].FillData(dropItem);
                    }
                }
                // An already claimed chest takes the claimed look from SetReward, and IsCanGetGift
                // is not checked.
                if (LJUIDataMap.Instance.IsAlreadyGetGift(giftIndex))
                {
                    this.SetReward();
                }
                else
                {
                    // Example: unclaimed and claimable gives button shown and gray overlay hidden;
                    // unclaimed and not claimable gives button hidden and gray overlay shown; the
                    // claimed image is hidden in both.
                    bool visible = LJUIDataMap.Instance.IsCanGetGift(giftIndex);
                    this.ImgGeted.Visible = false;
                    this.BtnGet.Visible = visible;
                    NGUITools.SetActive(this.GoGray, !visible);
                }
            }

            /// <summary>
            /// Releases the claimed image and every slot; GoGray and BtnGet are only unreferenced.
            /// </summary>
            public void Release()
            {
                this.GoGray = null;
                this.BtnGet = null;
                if (this.ImgGeted != null)
                {
                    this.ImgGeted.Destroy();
                    this.ImgGeted = null;
                }
                // Items becomes null afterwards, so Clear or FillData must not run on a released
                // wrapper.
                if (this.Items != null)
                {
                    for (int i = 0; i < this.Items.Count; i++)
                    {
                        this.Items[i].Release();
                        this.Items[i] = null;
                    }
                    this.Items.Clear();
                    this.Items = null;
                }
            }

            /// <summary>
            /// Claimed look: gray overlay and claim button hidden, claimed image shown; reached
            /// from FillData and from a claim result.
            /// </summary>
            public void SetReward()
            {
                NGUITools.SetActive(this.GoGray, false);
                this.BtnGet.Visible = false;
                this.ImgGeted.Visible = true;
            }
        }
    }
}
