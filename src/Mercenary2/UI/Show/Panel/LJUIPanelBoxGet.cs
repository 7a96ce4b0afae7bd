/*
 * Displays the result of a box draw, either one box or a grid of ten, in a gold or silver variant
 * picked by LJUIDataBox.Instance.CurDrawBox. SetData dispatches on the type of data it is given:
 * LJUIDataBox resets the panel and fills the slots, LJUIDataBoxUI reports the outcome of a pick-up
 * request and triggers the opening, and LJUIDataBoxHide shows or hides the active layout. Until
 * pick-all has been requested, clicking a closed box only sends an event and queues the request;
 * the box animates when the success reply arrives. Opening a hero drop pauses the open-all timer
 * and shows the new-hero panel, and the close callback restores this panel. The fields openCount,
 * openQueue, timerId and IsPickedAll are the state shared across these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Behaviour;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// SetData and every click handler dereference widgets that IntialValues looks up, so they rely
    /// on it having run first.
    /// </summary>
    public class LJUIPanelBoxGet : LJUIPanel
    {
        #region Constants

        /// <summary>
        /// Click OkBtn
        /// </summary>
        public const string OkBtnClickEvent = "OkBtnClickEvent";

        /// <summary>
        /// Click AgainBtn
        /// </summary>
        public const string AgainBtnClickEvent = "AgainBtnClickEvent";

        /// <summary>
        /// Click one item in one Box
        /// </summary>
        public const string PickUpOneClickEvent = "PickUpOneClickEvent";

        /// <summary>
        /// Click OpenAllBtn
        /// </summary>
        public const string PickUpAllClickEvent = "PickUpAllClickEvent";

        #endregion

        #region Member Variables
        /// <summary>
        /// Widgets for one box slot, which is either a grid cell or the single box. Each slot has
        /// two parallel widget sets, under gAnimTran and under sAnimTran. The setters choose the
        /// set by reading LJUIDataBox.Instance.CurDrawBox at call time, so that value must already
        /// hold the current draw's type.
        /// </summary>
        class BoxUIItem
        {
            public LJUIImage sIcon { get; set; }
            public LJUIButton Btn { get; set; }
            public LJUILabel Name { get; set; }
            public LJUIImage sSide { get; set; }
            public LJUIImage sfragImage { get; set; }
            public LJUIImage gfragImage { get; set; }
            public LJUILabel sNum { get; set; }
            public LJUIImage gIcon { get; set; }
            public LJUILabel gName { get; set; }
            public LJUIImage gSide { get; set; }
            public LJUILabel gNum { get; set; }
            public Transform gAnimTran { get; set; }
            public Transform sAnimTran { get; set; }
            /// <summary>
            /// Set true only by OpenBox or PickUpOneBox, and reset by UpdateInfo and InitialUI. It
            /// stops a slot from opening twice and gates the delayed name display.
            /// </summary>
            public bool IsOpen { get; set; }
            public Transform GoldEffectTran { get; set; }
            public Transform SilverEffectTran { get; set; }
            /// <summary>
            /// The drop shown in this slot. CheckNewHero reads its DropType and Id, and
            /// OnHeroShowClose reads its Id and IconId.
            /// </summary>
            public BoxItemUIData boxItem { get; set; }

            /// <summary>
            /// The null checks let slots whose widgets were not found pass through. Fragment
            /// overlays and side images are not touched here.
            /// </summary>
            public void Hide()
            {
                if (sIcon != null)
                {
                    sIcon.SetVisible(false);
                }
                if (sNum != null)
                {
                    sNum.SetVisible(false);
                }
                if (Name != null)
                {
                    Name.SetVisible(false);
                }
                if (gIcon != null)
                {
                    gIcon.SetVisible(false);
                }
                if (gNum != null)
                {
                    gNum.SetVisible(false);
                }
            }

            public void Show()
            {
                if (sIcon != null)
                {
                    sIcon.SetVisible(true);
                }
                if (sNum != null)
                {
                    sNum.SetVisible(true);
                }
                if (Name != null)
                {
                    // The name appears only after animTime, the longer of the two open clips, so
                    // it follows the open animation. Show runs before the caller sets IsOpen, but
                    // by the time the delay fires IsOpen is already true.
                    LJBhvDelaySystem.Instance.DelayTime(ShowName, LJUIDataBox.Instance.animTime);
                }
                if (gIcon != null)
                {
                    gIcon.SetVisible(true);
                }
                if (gNum != null)
                {
                    gNum.SetVisible(true);
                }
            }

            public void ShowName()
            {
                // This check is made when the delay fires, so a slot that UpdateInfo reset to
                // closed during the wait does not get its name shown.
                if (IsOpen)
                {
                    Name.SetVisible(true);
                }
            }

            public void SetIcon(int id, LJItemTypeEnum type)
            {
                // Frag and HeroFrag get the fragment overlay. Example: a HeroFrag in a BoxGold
                // draw sets gIcon and shows gfragImage, and leaves sIcon and sfragImage as they
                // were.
                bool isFrag = type == LJItemTypeEnum.Frag || type == LJItemTypeEnum.HeroFrag;
                if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    gIcon.SetIcon(id);
                    if (isFrag)
                    {
                        gfragImage.SetVisible(true);
                    }
                    else
                    {
                        gfragImage.SetVisible(false);
                    }
                }
                else
                {
                    sIcon.SetIcon(id);
                    if (isFrag)
                    {
                        sfragImage.SetVisible(true);
                    }
                    else
                    {
                        sfragImage.SetVisible(false);
                    }
                }
            }

            public void SetNumber(int num)
            {
                // A count of 1 clears both labels, so a single item shows no number. Any other
                // value, 0 included, is written only to the label of the current box type.
                if (num == 1)
                {
                    gNum.SetText(string.Empty);
                    sNum.SetText(string.Empty);
                }
                else
                {
                    if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                    {
                        gNum.SetText(num.ToString());
                    }
                    else
                    {
                        sNum.SetText(num.ToString());
                    }
                }
            }

            public void SetSide(string spName)
            {
                // The sprite name comes from GetItemBIconByQuality, so it reflects the item type
                // and quality.
                if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    gSide.SetSpriteByName(spName);
                }
                else
                {
                    sSide.SetSpriteByName(spName);
                }
            }
        }

        private LJUIButton openAllBtn;
        private LJUIButton okBtn, againTenBtn, againOneBtn;
        private LJUILabel againTenCostLabel, againOneCostLabel;
        private LJUIImage moneyIconImage, moneyOnceIconImage;
        private LJUIButton shareBtn;
        //one times click times
        private byte openCount;
        //one times draw times
        private byte openIndex;
        /// <summary>
        /// why not use openCount? Because total count will changed by user picking up out of the box
        /// </summary>
        private byte totalBoxCount;

        /// <summary>
        /// The touch hint is shown only for the ten-box layout. It is hidden once every box is open
        /// or once the single box opens.
        /// </summary>
        private Transform tipsTran;
        /// <summary>
        /// Optional, and null-checked wherever it is played.
        /// </summary>
        private LJUISound openSound;

        /// <summary>
        /// Length of the metalopen clip. IntialValues compares it with animGL and stores the larger
        /// in animTime.
        /// </summary>
        private float animSL;
        private float animGL;

        private BoxUIItem changeFragItem;

        /// <summary>
        /// oneBoxTran and tenBoxTran are the two layouts. UpdateInfo switches between them by draw
        /// count, and LJUIDataBoxHide toggles them for gold draws.
        /// </summary>
        private Transform oneBoxTran;
        private Transform tenBoxTran;
        /// <summary>
        /// A snapshot of the grid slots still closed when a pick-all succeeded. OpenNextBox walks
        /// it using openIndex.
        /// </summary>
        private List<BoxUIItem> needOpenItems;
        BoxUIItem oneBoxUIItems;
        /// <summary>
        /// The slot that most recently opened the new-hero panel. OnHeroShowClose may redraw it as
        /// hero fragments.
        /// </summary>
        BoxUIItem changeBoxItem;
        /// <summary>
        /// The ten grid slots. A slot's position in this list equals the number stored in its
        /// Btn.userData.
        /// </summary>
        private List<BoxUIItem> boxUIItems = new List<BoxUIItem>();
        /// <summary>
        /// The position restored when the new-hero panel closes. IntialValues sets it to zero, the
        /// same origin SetData moves the panel to.
        /// </summary>
        Vector3 oldPos = Vector3.zero;

        /// <summary>
        /// -1 means no open-all timer is running. CheckNewHero pauses the timer and OnHeroShowClose
        /// resumes it.
        /// </summary>
        int timerId = -1;
        /// <summary>
        /// Grid indexes whose pick-up request has been sent but not yet answered. A success reply
        /// opens them in click order and clears the list, and a failure clears it too.
        /// </summary>
        List<int> openQueue = new List<int>(); 

        /// <summary>
        /// The time at which the last slot in needOpenItems was opened. OpenNextBox waits more than
        /// one second after this before it finishes.
        /// </summary>
        float lastTime = 0;

        #endregion

        #region Constructer

        public LJUIPanelBoxGet(int id)
            : base(id)
        {

        }

        #endregion

        #region Implement Methods

        /// <summary>
        /// Builds the ten grid slots from children whose names end in 1 to 10, then the single-box
        /// slot from children with no suffix. It also measures the open clips and hides the touch
        /// hint.
        /// </summary>
        public override void IntialValues()
        {
            for (int i = 0; i < 10; i++)
            {
                Transform bt = FindChild("LJUIButtonBox" + (i + 1), cachedTransform, false);
                BoxUIItem itemUI = new BoxUIItem();
                itemUI.Btn = FindWidget<LJUIButton>("LJUIButtonBox" + (i + 1), (UnityEngine.Transform)null, true);
                // The button stores its zero-based index as a string. For example, LJUIButtonBox3
                // stores "2", and OnBoxItemClick parses that back into a list index.
                itemUI.Btn.userData = i.ToString();
                itemUI.Btn.AddMsgHandler(OnBoxItemClick);
                itemUI.Name = FindWidget<LJUILabel>("LJUILabelBox" + (i + 1), bt);
                // If the box child is missing, the slot keeps only Btn and Name and its animation
                // and effect fields stay null. OpenBox skips animation and effects when either
                // animation transform is null.
                if (bt != null)
                {
                    itemUI.gAnimTran = FindChild("Goldone", bt, false);
                    itemUI.sAnimTran = FindChild("metalone", bt, false);
                    itemUI.SilverEffectTran = FindChild("Tx_Ui_DiamondBox", bt, false);
                    itemUI.GoldEffectTran = FindChild("Tx_Ui_GoldBox", bt, false);
                    itemUI.gIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon" + (i + 1), itemUI.gAnimTran);
                    itemUI.gNum = FindWidget<LJUILabel>("LJUILabelEquipSum" + (i + 1), itemUI.gAnimTran);
                    itemUI.gSide = FindWidget<LJUIImage>("LJUIImageEquipSide" + (i + 1), itemUI.gAnimTran);
                    itemUI.gfragImage = FindWidget<LJUIImage>("LJUIImageChipIcon" + (i + 1), itemUI.gAnimTran);

                    itemUI.sfragImage = FindWidget<LJUIImage>("LJUIImageChipIcon" + (i + 1), itemUI.sAnimTran);
                    itemUI.sIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon" + (i + 1), itemUI.sAnimTran);
                    itemUI.sNum = FindWidget<LJUILabel>("LJUILabelEquipSum" + (i + 1), itemUI.sAnimTran);
                    itemUI.sSide = FindWidget<LJUIImage>("LJUIImageEquipSide" + (i + 1), itemUI.sAnimTran);
                }
                boxUIItems.Add(itemUI);
            }
            // The single box reuses the BoxUIItem type, but its child names carry no number,
            // except its name label, LJUILabelBox1.
            oneBoxUIItems = new BoxUIItem();
            oneBoxTran = FindChild("LJUIOne", cachedTransform);
            oneBoxUIItems.Btn = FindWidget<LJUIButton>("LJUIButtonBoxOne", (UnityEngine.Transform)null, true);
            tipsTran = FindChild("LJUIImageTouchBg", cachedTransform);
            // A click on this button goes to OnOpenOneBox, which requests the pick-up with index
            // 0. The box itself opens in PickUpOneBox once SetData gets the reply.
            oneBoxUIItems.Btn.AddMsgHandler(OnOpenOneBox);
            oneBoxUIItems.gAnimTran = FindChild("Goldone", oneBoxTran);
            oneBoxUIItems.sAnimTran = FindChild("metalone", oneBoxTran);
            oneBoxUIItems.gNum = FindWidget<LJUILabel>("LJUILabelEquipSum", oneBoxUIItems.gAnimTran);
            oneBoxUIItems.gIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon", oneBoxUIItems.gAnimTran);
            oneBoxUIItems.gfragImage = FindWidget<LJUIImage>("LJUIImageChipIcon", oneBoxUIItems.gAnimTran);
            oneBoxUIItems.gSide = FindWidget<LJUIImage>("LJUIImageEquipSide", oneBoxUIItems.gAnimTran);
            oneBoxUIItems.Name = FindWidget<LJUILabel>("LJUILabelBox1", oneBoxTran);

            oneBoxUIItems.sNum = FindWidget<LJUILabel>("LJUILabelEquipSum", oneBoxUIItems.sAnimTran);
            oneBoxUIItems.sIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon", oneBoxUIItems.sAnimTran);
            oneBoxUIItems.sfragImage = FindWidget<LJUIImage>("LJUIImageChipIcon", oneBoxUIItems.sAnimTran);
            oneBoxUIItems.sSide = FindWidget<LJUIImage>("LJUIImageEquipSide", oneBoxUIItems.sAnimTran);
            oneBoxUIItems.GoldEffectTran = FindChild("Tx_Ui_GoldBox", oneBoxTran);
            oneBoxUIItems.SilverEffectTran = FindChild("Tx_Ui_DiamondBox", oneBoxTran);

            againTenCostLabel = FindWidget<LJUILabel>("LJUILabelAgainNum", (UnityEngine.Transform)null, true);
            againOneCostLabel = FindWidget<LJUILabel>("LJUILabelAgainOneNum", (UnityEngine.Transform)null, true);
            openAllBtn = FindWidget<LJUIButton>("LJUIButtonOpenAll", (UnityEngine.Transform)null, true);
            okBtn = FindWidget<LJUIButton>("LJUIButtonOk", (UnityEngine.Transform)null, true);
            againTenBtn = FindWidget<LJUIButton>("LJUIButtonAgain", (UnityEngine.Transform)null, true);
            againOneBtn = FindWidget<LJUIButton>("LJUIButtonAgainOne", (UnityEngine.Transform)null, true);
            shareBtn = FindWidget<LJUIButton>("LJUIButtonShare", (UnityEngine.Transform)null, true);
            openSound = FindWidget<LJUISound>("LJUIShowSound", (UnityEngine.Transform)null, true);
            moneyIconImage = FindWidget<LJUIImage>("LJUIImageAgainCoin", (UnityEngine.Transform)null, true);
            moneyOnceIconImage = FindWidget<LJUIImage>("LJUIImageAgainOneCoin", (UnityEngine.Transform)null, true);

            openAllBtn.AddMsgHandler(OnOpenAllBtnClick);
            okBtn.AddMsgHandler(OnOkBtnClick);
            againTenBtn.AddMsgHandler(OnTenAgainBtnClick);
            againOneBtn.AddMsgHandler(OnOneAgainBtnClick);
            
            tenBoxTran = FindChild("LJUITen", cachedTransform);

            // The clip lengths are read from the single box only and shared through
            // LJUIDataBox.Instance.animTime, which delays names and the again and ok buttons in
            // both layouts. Example: metalopen 1.2 s and goldopen 1.5 s give an animTime of 1.5.
            Animation animSmall = oneBoxUIItems.sAnimTran.animation;
            Animation animBig = oneBoxUIItems.gAnimTran.animation;
            animSL = animSmall["metalopen"].length;
            animGL = animBig["goldopen"].length;
            LJUIDataBox.Instance.animTime = animSL > animGL ? animSL : animGL;

            // Places the panel at the origin and records that origin as oldPos in one assignment.
            oldPos = cachedTransform.localPosition = Vector3.zero;
            UIUtils.SetActive(tipsTran.gameObject, false);
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                // Moving back to the origin on every accepted data puts the panel back if
                // CheckNewHero had moved it away.
                cachedTransform.localPosition = Vector3.zero;
                if (data is LJUIDataBox)
                {
                    // InitialUI runs first: it clears IsOpen on every slot, hides the buttons and
                    // zeroes openCount. UpdateInfo can then reopen boxes marked as already open,
                    // and openCount counts those from zero.
                    InitialUI();
                    UpdateInfo((LJUIDataBox)data);
                }
                else if (data is LJUIDataBoxUI)
                {
                    LJUIDataBoxUI uiData = (LJUIDataBoxUI)data;
                    if (uiData.IsPickUpSuccess)
                    {
                        if (uiData.IsPickOne)
                        {
                            // In a ten-box draw several cells may have been clicked before the
                            // reply arrived, so every queued index is opened. An index queued
                            // twice opens only once, because OpenBox returns early for a slot that
                            // is already open.
                            if (LJUIDataBox.Instance.CurDrawCount == 10)
                            {
                                for (int i = 0; i < openQueue.Count; i++)
                                {
                                    OpenBox(boxUIItems[openQueue[i]]);
                                }
                                openQueue.Clear();
                            }
                            else
                            {
                                // Any draw count other than 10 is treated as the single-box layout
                                // here.
                                PickUpOneBox();
                            }
                        }
                        else
                        {
                            // Each tick of the 0.2 s timer opens one still-closed slot. For
                            // example, with four closed slots, ticks one to four open them, and a
                            // later tick finishes once more than a second has passed since the
                            // fourth opened.
                            openIndex = 0;
                            needOpenItems = boxUIItems.FindAll(item => { return !item.IsOpen; });
                            timerId = SetTimer(0.2f, OpenNextBox);
                        }
                    }
                    else
                    {
                        // On failure the queued cells never became open, so clearing the queue
                        // lets them be clicked and requested again.
                        openQueue.Clear();
                    }
                }
                else if (data is LJUIDataBoxHide)
                {
                    LJUIDataBoxHide hideData = (LJUIDataBoxHide)data;
                    // Only gold draws respond to hide data; for a silver draw it changes nothing.
                    // A draw count of 1 picks the single layout, and any other count picks the ten
                    // layout.
                    if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                    {
                        if (hideData.IsHide)
                        {
                            if (LJUIDataBox.Instance.CurDrawCount == 1)
                            {
                                UIUtils.SetActive(oneBoxTran.gameObject, false);
                            }
                            else
                            {
                                UIUtils.SetActive(tenBoxTran.gameObject, false);
                            }
                        }
                        else
                        {
                            if (LJUIDataBox.Instance.CurDrawCount == 1)
                            {
                                UIUtils.SetActive(oneBoxTran.gameObject, true);
                            }
                            else
                            {
                                UIUtils.SetActive(tenBoxTran.gameObject, true);
                            }
                        }
                    }
                }
                
                // Returns true whenever the base accepted the data, even if its type matched none
                // of the branches above.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only for BoxGold and BoxSilver. For any other box type the panel stays as InitialUI
        /// left it, with all buttons hidden.
        /// </summary>
        private void UpdateInfo(LJUIDataBox data)
        {
            if ((data.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold) || (data.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxSilver))
            {
                if (data.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    // For gold draws the open-all button needs the player's VIP level to reach
                    // GoldOpenAllVipLevel. Silver draws always show it.
                    if ((byte)data.pdt.VipLevel >= LJUIDataBox.Instance.GoldOpenAllVipLevel)
                    {
                        openAllBtn.Visible = true;
                    }
                    else
                    {
                        openAllBtn.Visible = false;
                    }
                }
                else
                {
                    openAllBtn.Visible = true;
                }
                // Only a count of exactly 10 uses the grid. Every other value, 1 or 5 for example,
                // falls through to the single-box layout.
                totalBoxCount = data.CurDrawCount;
                if (totalBoxCount == 10)
                {
                    UIUtils.SetActive(tipsTran.gameObject, true);
                    UIUtils.SetActive(FindChild("LJUITen", cachedTransform).gameObject, true);
                    UIUtils.SetActive(FindChild("LJUIOne", cachedTransform).gameObject, false);
                    // t pairs each slot with the data entry at the same position. Slots beyond
                    // BoxeItems.Count only get their layout and effects reset; their icon, name,
                    // number and button keep whatever the previous draw left.
                    int t = 0;
                    foreach (BoxUIItem item in boxUIItems)
                    {
                        if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                        {
                            UIUtils.SetActive(item.gAnimTran.gameObject, true);
                            UIUtils.SetActive(item.sAnimTran.gameObject, false);
                            PlayAnimation(item.gAnimTran, "idlegoldbox");
                        }
                        else
                        {
                            UIUtils.SetActive(item.sAnimTran.gameObject, true);
                            UIUtils.SetActive(item.gAnimTran.gameObject, false);
                            PlayAnimation(item.sAnimTran, "idlemetalbox");
                        }
                        // Both glow effects stay off until OpenBox turns on the one that matches
                        // the box type.
                        UIUtils.SetActive(item.GoldEffectTran.gameObject, false);
                        UIUtils.SetActive(item.SilverEffectTran.gameObject, false);
                        if (t < data.BoxeItems.Count)
                        {
                            BoxItemUIData dataItem = data.BoxeItems[t];
                            item.SetIcon(dataItem.IconId, dataItem.ItemType);
                            if (item.Name != null)
                            {
                                item.Name.SetTextByKeyWord(dataItem.Name, string.Empty, string.Empty);
                            }
                            item.SetNumber(dataItem.Num);
                            item.SetSide(LJUIUtils.Instance.GetItemBIconByQuality(dataItem.ItemType, dataItem.Quality));
                            // The contents are hidden and the slot is marked closed; OpenBox later
                            // reveals them through Show.
                            item.Hide();
                            item.IsOpen = false;
                            item.Btn.Visible = true;
                            item.boxItem = dataItem;
                            // Boxes the data marks as already open are opened again with
                            // isShowHero false, so redisplaying the panel does not replay the
                            // new-hero panel. Each one still adds to openCount.
                            if (dataItem.IsAlreadyOpen)
                            {
                                OpenBox(item, false);
                            }
                        }
                        t++;
                    }
                    if (data.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                    {
                        // The cost comes from the TenMoney entry for the current box type in the
                        // Boxes dictionary.
                        againTenCostLabel.SetText(data.Boxes[LJDtBox.LJBoxTypeEnum.BoxGold].TenMoney.Number.ToString(), 0);
                    }
                    else
                    {
                        againTenCostLabel.SetText(data.Boxes[LJDtBox.LJBoxTypeEnum.BoxSilver].TenMoney.Number.ToString(), 0);
                    }
                }
                else
                {
                    UIUtils.SetActive(tipsTran.gameObject, false);
                    UIUtils.SetActive(FindChild("LJUITen", cachedTransform).gameObject, false);
                    UIUtils.SetActive(FindChild("LJUIOne", cachedTransform).gameObject, true);
                    if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                    {
                        UIUtils.SetActive(oneBoxUIItems.gAnimTran.gameObject, true);
                        UIUtils.SetActive(oneBoxUIItems.sAnimTran.gameObject, false);
                        PlayAnimation(oneBoxUIItems.gAnimTran, "idlegoldbox");
                    }
                    else
                    {
                        UIUtils.SetActive(oneBoxUIItems.sAnimTran.gameObject, true);
                        UIUtils.SetActive(oneBoxUIItems.gAnimTran.gameObject, false);
                        PlayAnimation(oneBoxUIItems.sAnimTran, "idlemetalbox");
                    }
                    if (oneBoxUIItems.GoldEffectTran != null)
                    {
                        UIUtils.SetActive(oneBoxUIItems.GoldEffectTran.gameObject, false);
                    }
                    if (oneBoxUIItems.SilverEffectTran != null)
                    {
                        UIUtils.SetActive(oneBoxUIItems.SilverEffectTran.gameObject, false);
                    }
                    // The single layout reads only the first entry, so an empty BoxeItems list
                    // throws here.
                    BoxItemUIData dataItem = data.BoxeItems[0];
                    if (oneBoxUIItems.Name != null)
                    {
                        oneBoxUIItems.Name.SetTextByKeyWord(dataItem.Name, string.Empty, string.Empty);
                    }
                    oneBoxUIItems.SetIcon(dataItem.IconId, dataItem.ItemType);
                    oneBoxUIItems.SetNumber(dataItem.Num);
                    oneBoxUIItems.SetSide(LJUIUtils.Instance.GetItemBIconByQuality(dataItem.ItemType, dataItem.Quality));
                    oneBoxUIItems.Hide();
                    oneBoxUIItems.IsOpen = false;
                    oneBoxUIItems.Btn.Visible = true;
                    oneBoxUIItems.boxItem = dataItem;
                    if (dataItem.IsAlreadyOpen)
                    {
                        OnOpenOneBox(null);
                    }
                    if (data.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                    {
                        // The single-draw cost comes from OnceMoney instead of TenMoney.
                        againOneCostLabel.SetText(data.Boxes[LJDtBox.LJBoxTypeEnum.BoxGold].OnceMoney.Number.ToString(), 0);
                    }
                    else
                    {
                        againOneCostLabel.SetText(data.Boxes[LJDtBox.LJBoxTypeEnum.BoxSilver].OnceMoney.Number.ToString(), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the per-draw state before UpdateInfo fills the slots. The cost icons use the
        /// Diamond money icon for gold draws and the Gold money icon otherwise.
        /// </summary>
        private void InitialUI()
        {
            foreach (BoxUIItem item in boxUIItems)
            {
                item.IsOpen = false;
            }

            openAllBtn.Visible = false;
            againOneBtn.Visible = false;
            againTenBtn.Visible = false;
            okBtn.Visible = false;
            openCount = 0;
            openQueue.Clear();
            // Clearing this makes grid clicks send pick-up requests again instead of opening boxes
            // locally.
            LJUIDataBoxUI.Instance.IsPickedAll = false;
            if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
            {
                moneyIconImage.SetSpriteByName(LJUIUtils.Instance.GetMoneyIconByType(LJDropDownEnum.Diamond));
                moneyOnceIconImage.SetSpriteByName(LJUIUtils.Instance.GetMoneyIconByType(LJDropDownEnum.Diamond));
            }
            else
            {
                moneyIconImage.SetSpriteByName(LJUIUtils.Instance.GetMoneyIconByType(LJDropDownEnum.Gold));
                moneyOnceIconImage.SetSpriteByName(LJUIUtils.Instance.GetMoneyIconByType(LJDropDownEnum.Gold));
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Maps the clicked button back to its slot through userData. Clicks on an open slot are
        /// ignored, and after pick-all the box opens locally with no request.
        /// </summary>
        private void OnBoxItemClick(object obj)
        {
            LJUIButton sender = (LJUIButton)obj;
            int index = int.Parse(sender.userData);
            if (boxUIItems[index].IsOpen)
            {
                return;
            }
            if (LJUIDataBoxUI.Instance.IsPickedAll)
            {
                OpenBox(boxUIItems[index]);
                // Example: in a 10-box draw with nine boxes already opened, this click brings
                // openCount to 10, and the again and ok buttons appear at once.
                if (openCount == LJUIDataBox.Instance.CurDrawCount)
                {
                    ShowAgainTenBtn();
                }
            }
            else
            {
                LJUIDataBox.Instance.PickUpIndex = index;
                SendMessage(PickUpOneClickEvent);
                // The index waits here until SetData gets an LJUIDataBoxUI reply, which opens it
                // on success or discards it on failure.
                openQueue.Add(index);
            }
        }

        /// <summary>
        /// Plays the open clip and glow for the current box type, reveals the contents, counts the
        /// opening and may show the new-hero panel. isShowHero false skips that panel for boxes
        /// restored as already open.
        /// </summary>
        private void OpenBox(BoxUIItem boxItem, bool isShowHero = true)
        {
            if (boxItem.IsOpen)
            {
                return;
            }
            if ((boxItem.sAnimTran != null) && (boxItem.gAnimTran != null))
            {
                if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    PlayAnimation(boxItem.gAnimTran, "goldopen");
                }
                else if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxSilver)
                {
                    PlayAnimation(boxItem.sAnimTran, "metalopen");
                }
                if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    if (boxItem.GoldEffectTran != null)
                    {
                        UIUtils.SetActive(boxItem.GoldEffectTran.gameObject, true);
                    }
                    if (boxItem.SilverEffectTran != null)
                    {
                        UIUtils.SetActive(boxItem.SilverEffectTran.gameObject, false);
                    }
                }
                else
                {
                    if (boxItem.GoldEffectTran != null)
                    {
                        UIUtils.SetActive(boxItem.GoldEffectTran.gameObject, false);
                    }
                    if (boxItem.SilverEffectTran != null)
                    {
                        UIUtils.SetActive(boxItem.SilverEffectTran.gameObject, true);
                    }
                }
            }

            boxItem.Show();
            boxItem.IsOpen = true;
            openCount++;
            // IsPickOne is read from the shared LJUIDataBoxUI instance. On the pick-all path
            // OpenNextBox shows the final buttons instead.
            if (LJUIDataBoxUI.Instance.IsPickOne)
            {
                if (openCount == LJUIDataBox.Instance.CurDrawCount)
                {
                    // The buttons wait animTime so they appear after the last open animation,
                    // while the hint and the open-all button are hidden at once.
                    LJBhvDelaySystem.Instance.DelayTime(ShowAgainTenBtn, LJUIDataBox.Instance.animTime);
                    UIUtils.SetActive(tipsTran.gameObject, false);
                    openAllBtn.Visible = false;
                }
            }
           
           
            if (openSound != null)
            {
                openSound.Play();
            }
            CheckNewHero(boxItem, isShowHero);
        }

        /// <summary>
        /// Runs when the new-hero panel closes. It resumes the paused open-all timer, may redraw
        /// the remembered slot as hero fragments, moves the panel back to oldPos and unsubscribes.
        /// </summary>
        private void OnHeroShowClose(object obj)
        {
            if (timerId != -1)
            {
               ResumeTimer(timerId);
            }
            if (changeBoxItem != null)
            {
                if (LJUIDataGainNewHero.Instance.IsChangeToHeroFrag)
                {
                    // The slot is redrawn only when its item Id is in ChangeFragHeroIds. It then
                    // gets ChangeToHeroFragNum as its count, the HeroFrag icon overlay, and the
                    // side image for quality 3.
                    if (LJUIDataGainNewHero.Instance.ChangeFragHeroIds != null &&
                        LJUIDataGainNewHero.Instance.ChangeFragHeroIds.Contains(changeBoxItem.boxItem.Id))
                    {
                        changeBoxItem.SetNumber(LJUIDataGainNewHero.Instance.ChangeToHeroFragNum);
                        changeBoxItem.SetIcon(changeBoxItem.boxItem.IconId, LJItemTypeEnum.HeroFrag);
                        changeBoxItem.SetSide(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.HeroFrag, 3));
                    }
                }
            }
            cachedTransform.localPosition = this.oldPos;
            // CheckNewHero subscribes again on every hero drop, so removing the handler here keeps
            // later closes from running it again.
            LJUIDataGainNewHero.Instance.OnCloseCB -= OnHeroShowClose;
        }

        /// <summary>
        /// Cancels every pending timer, hides the button and requests a pick-all. IsPickedAll is
        /// set at once, before any reply arrives.
        /// </summary>
        private void OnOpenAllBtnClick(object obj)
        {
            ClearAllTimer();
            openAllBtn.Visible = false;
            SendMessage(PickUpAllClickEvent);
            LJUIDataBoxUI.Instance.IsPickedAll = true;
        }

        /// <summary>
        /// Opens PanelBoxShareShow as a non-modal panel that closes automatically.
        /// </summary>
        private void OnShareButton(object obj)
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelBoxShareShow, arg));
        }

        /// <summary>
        /// Timer callback for the pick-all sequence. Each tick opens the next closed slot, and
        /// after the last one the sequence ends on the first tick more than a second later.
        /// </summary>
        void OpenNextBox(object obj)
        {
            if (openIndex == needOpenItems.Count)
            {
                // If needOpenItems was empty, the first tick lands here and finishes as soon as
                // more than a second has passed since the earlier lastTime value. Finishing
                // cancels the timer, resets timerId and shows the again and ok buttons.
                if (Time.time - lastTime > 1)
                {
                    CancelTimer(timerId);
                    timerId = -1;
                    ShowAgainTenBtn();

                    openAllBtn.Visible = false;
                    UIUtils.SetActive(tipsTran.gameObject, false);
                    
                }
            }
            else
            {
                OpenBox(needOpenItems[openIndex]);
                openIndex++;
                if (openIndex == needOpenItems.Count)
                {
                    lastTime = Time.time;
                }
            }
        }

        private void OnTenAgainBtnClick(object obj)
        {
            SendMessage(AgainBtnClickEvent);
        }

        private void OnOneAgainBtnClick(object obj)
        {
            SendMessage(AgainBtnClickEvent);
        }

        private void OnOkBtnClick(object obj)
        {
            SendMessage(OkBtnClickEvent);
        }

        #endregion

        /// <summary>
        /// Only a real click, which passes a non-null argument, sends the request with index 0. A
        /// null argument does nothing.
        /// </summary>
        private void OnOpenOneBox(object obj)
        {
            if (obj != null)
            {
                LJUIDataBox.Instance.PickUpIndex = 0;
                SendMessage(PickUpOneClickEvent);
            }
        }

        /// <summary>
        /// Opens the single box after a successful pick-up. It does nothing if the box is already
        /// open or either animation transform is missing. Unlike OpenBox it leaves openCount
        /// unchanged and shows the again-one button after animTime.
        /// </summary>
        private void PickUpOneBox()
        {
            if ((oneBoxUIItems.sAnimTran != null) && !oneBoxUIItems.IsOpen && (oneBoxUIItems.gAnimTran != null))
            {
                if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    PlayAnimation(oneBoxUIItems.gAnimTran, "goldopen");
                }
                else
                {
                    PlayAnimation(oneBoxUIItems.sAnimTran, "metalopen");
                }
                if (LJUIDataBox.Instance.CurDrawBox == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    if (oneBoxUIItems.GoldEffectTran != null)
                    {
                        UIUtils.SetActive(oneBoxUIItems.GoldEffectTran.gameObject, true);
                    }
                    if (oneBoxUIItems.SilverEffectTran != null)
                    {
                        UIUtils.SetActive(oneBoxUIItems.SilverEffectTran.gameObject, false);
                    }
                }
                else
                {
                    if (oneBoxUIItems.SilverEffectTran != null)
                    {
                        UIUtils.SetActive(oneBoxUIItems.SilverEffectTran.gameObject, true);
                    }
                    if (oneBoxUIItems.GoldEffectTran != null)
                    {
                        UIUtils.SetActive(oneBoxUIItems.GoldEffectTran.gameObject, false);
                    }
                }

                oneBoxUIItems.Show();
                oneBoxUIItems.IsOpen = true;

                LJBhvDelaySystem.Instance.DelayTime(ShowAgainOneBtn, LJUIDataBox.Instance.animTime);
                UIUtils.SetActive(tipsTran.gameObject, false);
                if (openSound != null)
                {
                    openSound.Play();
                }
                CheckNewHero(oneBoxUIItems);
            }
        }

        /// <summary>
        /// Shown once the single box has opened, after the animTime delay.
        /// </summary>
        private void ShowAgainOneBtn()
        {
            againOneBtn.Visible = true;
            okBtn.Visible = true;
        }

        /// <summary>
        /// Shown when every grid box is open, either after a delay or straight from a click or the
        /// end of the pick-all sequence.
        /// </summary>
        private void ShowAgainTenBtn()
        {
            againTenBtn.Visible = true;
            okBtn.Visible = true;
        }

        private void OnClickBtnShare()
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelBoxShareShow, arg));
        }

        /// <summary>
        /// Acts only for hero drops and only when isShowHero is true. It hands the hero Id to
        /// LJUIDataGainNewHero and pauses the open-all timer so no further box opens behind the
        /// hero panel. It then sends the show request with IsCloseAuto false and moves this panel
        /// to (1000, 1000, 1000) until OnHeroShowClose restores it.
        /// </summary>
        private void CheckNewHero(BoxUIItem boxItem, bool isShowHero = true)
        {
            if (isShowHero)
            {
                if (boxItem.boxItem.DropType == LJDropDownEnum.Hero)
                {
                    LJUIDataGainNewHero.Instance.OnCloseCB += new LJUIData.UICallBack(OnHeroShowClose);
                    LJUIDataGainNewHero.Instance.HeroId = boxItem.boxItem.Id;
                    LJUIDataGainNewHero.Instance.IsFromBox = true;
                    if (timerId != -1)
                    {
                        PauseTimer(timerId);
                    }
                    LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                    arg.IsModel = false;
                    arg.IsCloseAuto = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelGainNewHeroShow, arg));
                    // When several hero slots open in one call, for example from openQueue, this
                    // holds only the last of them.
                    changeBoxItem = boxItem;
                    cachedTransform.localPosition = new Vector3(1000, 1000, 1000);
                }
            }
        }
    }
}
