/*
 * Shows sweep results as up to ten reward cards, revealed one at a time, followed by a final card
 * of extra items, and scrolls the clipped panel as the stacked cards grow past its height.
 * IntialValues caches every widget and asks for the equipment and item configs that OnDataQuery
 * stores. SetData resets any run in progress, blocks input and starts UpdateWipeTenthPanel, which
 * shows the first card and sets a timer that calls AppendOneItem. AppendOneItem positions each
 * card, adds any overflow to changedOffset for OnUpdate to scroll away, and on the last step shows
 * the extra card, cancels the timer and re-enables input a few frames later. Holding a reward
 * button opens a tips panel, and OnUpdate hides it once holds stop arriving.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelWipeOutTenth : LJUIPanel
    {
        /// <summary>
        /// Number of frames an overflow scroll is spread over, and also the frame delay before
        /// input is unblocked after the last card.
        /// </summary>
        private const int per = 7;
        /// <summary>
        /// Seconds between one card appearing and the next.
        /// </summary>
        private const float waitTime = 0.7f;
        private LJUIDataMap dataMap;
        private LJDtPItemCfg itemCfg;
        private LJDtEquipCfg equipCfg;
        private Transform scrollPanel;
        private LJUIScrollist scrollList;
        private UIPanel panel;
        private GameObject boxCllider;
        private int tabIndex;
        /// <summary>
        /// Y offset for the next card, relative to initOneLineY; it falls by each card's height, so
        /// cards stack downward.
        /// </summary>
        private float moveOffset = 0f;
        /// <summary>
        /// Scroll distance still to apply; OnUpdate moves the panel by eachOffset per frame while
        /// this is above zero.
        /// </summary>
        private float changedOffset ;
        /// <summary>
        /// Per-frame scroll step, the latest overflow divided by per.
        /// </summary>
        private float eachOffset = 0f;
        /// <summary>
        /// Server time of the latest hold on a reward button; OnUpdate compares it with the current
        /// time to decide when to close the tips.
        /// </summary>
        private DateTime time;
        /// <summary>
        /// Id of the card timer, or -1 when no timer is running.
        /// </summary>
        private int appTimer = -1;
        /// <summary>
        /// Card heights: 228 with one row of rewards, 330 with two rows, 200 for the extra-items
        /// card.
        /// </summary>
        private float tabHightOneLine = 228f;
        private float tabHightTwoLine = 330f;
        private float tabHightAddOneLine = 200f;
        /// <summary>
        /// Height of the card stack so far within the visible area; it is clamped to panelHight
        /// after each overflow.
        /// </summary>
        private float nowPanelHight = 0f;
        /// <summary>
        /// Visible height of the scroll area; a stack taller than this triggers scrolling.
        /// </summary>
        private float panelHight = 492f;
        private float initOneLineY = -5f;

        public List<WipeOutGainItem> listWipeTenthGainAdd = new List<WipeOutGainItem>();

        public List<WipeOutGainTab> listWipeTenthGainTab = new List<WipeOutGainTab>();

        public GameObject goAddTab;

        /// <summary>
        /// Widgets of one reward slot: button, count label, icon, quality frame and fragment
        /// marker.
        /// </summary>
        public class WipeOutGainItem
        {
            public LJUIButton btnAward;
            public LJUILabel labelItemNum;
            public LJUIImage labelItemIcon;
            public LJUIImage labelItemSide;
            public LJUIImage imgFrag;

            /// <summary>
            /// Destroys the icon and frame images and only drops references to the other widgets.
            /// </summary>
            public void Release()
            {
                btnAward = null;
                if (labelItemIcon != null)
                {
                    labelItemIcon.Destroy();
                    labelItemIcon = null;
                }
                labelItemNum = null;
                if (labelItemSide != null)
                {
                    labelItemSide.Destroy();
                    labelItemSide = null;
                }
                imgFrag = null;
            }
        }

        /// <summary>
        /// One sweep card with its four top-row and four bottom-row reward slots and its exp, gold,
        /// no-reward and title labels.
        /// </summary>
        public class WipeOutGainTab
        {
            public GameObject goTab;
            public GameObject goAwardTop;
            public GameObject goAwardBottom;
            public LJUILabel labelGainExp;
            public LJUILabel labelGainGold;
            public LJUILabel labelNoAward;
            public LJUILabel labelTitle;

            public List<WipeOutGainItem> listAwardTop = new List<WipeOutGainItem>();
            public List<WipeOutGainItem> listAwardBottom = new List<WipeOutGainItem>();

            /// <summary>
            /// Releases every slot in both rows and then drops all references; the lists are set to
            /// null, so the card cannot be used again.
            /// </summary>
            public void Release()
            {
                if (listAwardTop != null)
                {
                    for (int i = 0; i < listAwardTop.Count; i++)
                    {
                        listAwardTop[i].Release();
                        listAwardTop[i] = null;
                    }
                    listAwardTop = null;
                }

                if (listAwardBottom != null)
                {
                    for (int i = 0; i < listAwardBottom.Count; i++)
                    {
                        listAwardBottom[i].Release();
                        listAwardBottom[i] = null;
                    }
                    listAwardBottom = null;
                }

                goTab = null;
                labelGainExp = null;
                goAwardTop = null;
                goAwardBottom = null;
                labelGainGold = null;
                labelNoAward = null;
                labelTitle = null;
            }
        }

        public LJUIPanelWipeOutTenth(int id)
            : base(id)
        {

        }

        /// <summary>
        /// Caches all widgets once, sets up the ten cards and the extra card, and leaves everything
        /// hidden.
        /// </summary>
        public override void IntialValues()
        {
            dataMap = LJUIDataMap.Instance;
            // Both configs are requested here; AppendOneItem reads equipCfg and itemCfg, so both
            // answers must have arrived before results are shown.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            scrollPanel = FindChild("ScrollPanel", cachedTransform);
            boxCllider = FindChild("LJUIBoxCollider", cachedTransform).gameObject;
            boxCllider.SetActive(true);
            scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
            panel = scrollPanel.gameObject.GetComponent<UIPanel>();
            // Saves the starting scroll position and clip offset so hideWidget can undo any
            // automatic scrolling.
            dataMap.scrollPanelLocation = scrollPanel.localPosition;
            dataMap.panelClipOffset = panel.clipOffset;

            // Cards are the children LJUIGain1 to LJUIGain10; card i goes to
            // listWipeTenthGainTab[i - 1] and its position to the matching index in
            // dataMap.positions.
            for (int i = 1; i <= 10; i++)
            {
                WipeOutGainTab gainTab = new WipeOutGainTab();
                gainTab.goTab = FindChild("LJUIGain" + i, cachedTransform).gameObject;
                gainTab.goAwardBottom = FindChild("LJUIAwardBottom1", gainTab.goTab.transform).gameObject;
                gainTab.goAwardTop = FindChild("LJUIAwardTop1", gainTab.goTab.transform).gameObject;
                dataMap.positions.Add(gainTab.goTab.transform.localPosition);
                gainTab.labelGainExp = FindWidget<LJUILabel>("LJUILabelExp1", gainTab.goTab.transform);
                gainTab.labelGainGold = FindWidget<LJUILabel>("LJUILabelGold1", gainTab.goTab.transform);
                gainTab.labelNoAward = FindWidget<LJUILabel>("LJUILabelNoAward1", gainTab.goTab.transform);
                // wipeOutLabel
                gainTab.labelTitle = FindWidget<LJUILabel>("LJUILabelWipeOut1", gainTab.goTab.transform);
                // Title gets the one-based sweep number.
                gainTab.labelTitle.SetTextByKeyWord("WipeOutGainTimes", i.ToString(), string.Empty);
                for (int j = 1; j <= 4; j++)
                {
                    WipeOutGainItem labelItemTop = new WipeOutGainItem();
                    labelItemTop.btnAward = FindWidget<LJUIButton>("1LJUIButtonAwardTop" + j, gainTab.goTab.transform);
                    labelItemTop.labelItemIcon = FindWidget<LJUIImage>("1LJUIImageTopIcon" + j, gainTab.goTab.transform);
                    labelItemTop.labelItemNum = FindWidget<LJUILabel>("1LJUILabelTopSum" + j, gainTab.goTab.transform);
                    labelItemTop.labelItemSide = FindWidget<LJUIImage>("1LJUIImageTopSide" + j, gainTab.goTab.transform);
                    labelItemTop.imgFrag = FindWidget<LJUIImage>("LJUIImageTopChipIcon" + j, gainTab.goTab.transform);
                    labelItemTop.btnAward.AddMsgHandler(OnItemBtnClick);
                    labelItemTop.btnAward.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                    // userData is "card|row|slot", with card and slot one-based; OnItemBtnClick
                    // splits it to find the clicked item, e.g. "3|awardBottom|2" leads to
                    // DrownItems[5] of sweepResults[2].
                    labelItemTop.btnAward.userData = string.Format("{0}|{1}|{2}", i, LJUIDataMap.BtnType.awardTop, j);
                    gainTab.listAwardTop.Add(labelItemTop);
                    
                    WipeOutGainItem labelItemBottom = new WipeOutGainItem();
                    labelItemBottom.btnAward = FindWidget<LJUIButton>("1LJUIButtonAwardBottom" + j, gainTab.goTab.transform);
                    labelItemBottom.labelItemIcon = FindWidget<LJUIImage>("1LJUIImageBottomIcon" + j, gainTab.goTab.transform);
                    labelItemBottom.labelItemNum = FindWidget<LJUILabel>("1LJUILabelBottomSum" + j, gainTab.goTab.transform);
                    labelItemBottom.labelItemSide = FindWidget<LJUIImage>("1LJUIImageBottomSide" + j, gainTab.goTab.transform);
                    labelItemBottom.imgFrag = FindWidget<LJUIImage>("LJUIImageBottomChipIcon" + j, gainTab.goTab.transform);
                    labelItemBottom.btnAward.AddMsgHandler(OnItemBtnClick);
                    labelItemBottom.btnAward.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                    labelItemBottom.btnAward.userData = string.Format("{0}|{1}|{2}", i, LJUIDataMap.BtnType.awardBottom, j);
                    gainTab.listAwardBottom.Add(labelItemBottom);
                }
                
                listWipeTenthGainTab.Add(gainTab);
            }
            
            goAddTab = FindChild("LJUIGainAdd", cachedTransform).gameObject;
            // Stored after the ten card positions.
            dataMap.positions.Add(goAddTab.transform.localPosition);
            for (int j = 1; j <= 4; j++)
            {
                WipeOutGainItem labelItemTop = new WipeOutGainItem();
                labelItemTop.btnAward = FindWidget<LJUIButton>("LJUIButtonAdded" + j);
                labelItemTop.labelItemIcon = FindWidget<LJUIImage>("LJUIImageAddedIcon" + j);
                labelItemTop.labelItemNum = FindWidget<LJUILabel>("LJUILabelAddedSum" + j);
                labelItemTop.labelItemSide = FindWidget<LJUIImage>("LJUIImageAddedSide" + j);
                labelItemTop.imgFrag = FindWidget<LJUIImage>("LJUIImageAddedChipIcon" + j);
                labelItemTop.btnAward.AddMsgHandler(OnItemBtnClick);
                labelItemTop.btnAward.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                // Card number is 0 here because the extra row indexes addItems and not
                // sweepResults.
                labelItemTop.btnAward.userData = string.Format("{0}|{1}|{2}", 0, LJUIDataMap.BtnType.awardAdd, j);
                listWipeTenthGainAdd.Add(labelItemTop);
            }

            // Everything starts hidden until SetData supplies results.
            hideWidget();
        }

        /// <summary>
        /// Stores each config by its runtime type; any other data is ignored.
        /// </summary>
        void OnDataQuery(LJData data)
        {
            if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            else if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Releases every slot and card and drops cached references before the base panel is
        /// destroyed.
        /// </summary>
        public override void Destroy()
        {
            dataMap = null;
            itemCfg = null;
            equipCfg = null;
            scrollPanel = null;
            scrollList = null;
            panel = null;
            boxCllider = null;

            if (listWipeTenthGainAdd != null)
            {
                for (int i = 0; i < listWipeTenthGainAdd.Count; i++)
                {
                    listWipeTenthGainAdd[i].Release();
                    listWipeTenthGainAdd[i] = null;
                }
                listWipeTenthGainAdd = null;
            }

            goAddTab = null;

            if (listWipeTenthGainTab != null)
            {
                for (int i = 0; i < listWipeTenthGainTab.Count; i++)
                {
                    listWipeTenthGainTab[i].Release();
                    listWipeTenthGainTab[i] = null;
                }
                listWipeTenthGainTab = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// Accepts only LJUIDataMap; any other data is refused and nothing is shown.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data) && data is LJUIDataMap)
            {
                // A sequence from an earlier call is still running: its timer is stopped and the
                // stack height and offset are reset so the new cards start from the top.
                if (appTimer != -1)
                {
                    CancelTimer();
                    nowPanelHight = 0f; moveOffset = 0f;
                }
                // Blocks reward clicks and keeps the collider on until DelayPerFrem runs.
                dataMap.canHide = false;
                boxCllider.SetActive(true);
                UpdateWipeTenthPanel();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the card sequence from the first result.
        /// </summary>
        private void UpdateWipeTenthPanel()
        {
            tabIndex = 0;
            // With no results the timer is never started and no card is shown, so input is
            // unblocked at once.
            if (dataMap.sweepResults == null  || dataMap.sweepResults.Count == 0)
            {
                DelayPerFrem();
                return;
            }
            // First card appears at once; the timer then calls AppendOneItem for the remaining
            // cards and the extra card.
            AppendOneItem(null);
            appTimer = SetTimer(waitTime, AppendOneItem);
        }

        /// <summary>
        /// Stops the card timer and marks it as not running.
        /// </summary>
        private void CancelTimer()
        {
            CancelTimer(appTimer);
            appTimer = -1;
        }

        /// <summary>
        /// Each call shows the card at tabIndex, or, once tabIndex reaches the result count, shows
        /// the extra-items card and ends the sequence.
        /// </summary>
        private void AppendOneItem(System.Object obj)
        {
            if (tabIndex < dataMap.sweepResults.Count)
            {
                listWipeTenthGainTab[tabIndex].goTab.SetActive(true);
                //无任何掉落物品的扫荡打印
                if (dataMap.sweepResults == null || dataMap.sweepResults[tabIndex].DrownItems == null || dataMap.sweepResults[tabIndex].DrownItems.Count == 0)
                {
                    listWipeTenthGainTab[tabIndex].labelNoAward.SetVisible(true);
                    listWipeTenthGainTab[tabIndex].goAwardTop.SetActive(false);
                    listWipeTenthGainTab[tabIndex].labelGainExp.SetText("+" + dataMap.sweepResults[tabIndex].CharExp);
                    listWipeTenthGainTab[tabIndex].labelGainGold.SetText("+" + dataMap.sweepResults[tabIndex].Gold);
                }
                else
                {
                    LJSweepResult result = dataMap.sweepResults[tabIndex];
                    listWipeTenthGainTab[tabIndex].labelNoAward.SetVisible(false);
                    listWipeTenthGainTab[tabIndex].goAwardTop.SetActive(true);
                    listWipeTenthGainTab[tabIndex].labelGainExp.SetText("+" + dataMap.sweepResults[tabIndex].CharExp);
                    listWipeTenthGainTab[tabIndex].labelGainGold.SetText("+" + dataMap.sweepResults[tabIndex].Gold);
                    // Slot index: 0 to 3 fill the top row and 4 to 7 the bottom row.
                    int j = 0;
                    foreach (var each in result.DrownItems)
                    {
                        int configId = each.ConfigId;
                        int icon = 0;
                        int quality = 0;
                        LJItemTypeEnum type = LJItemTypeEnum.None;

                        var equipTab = equipCfg.GetTab(configId) as LJDtEquipTab;
                        if (equipTab != null)
                        {
                            icon = equipTab.IconResId;
                            quality = equipTab.Quality;
                            type = LJItemTypeEnum.Equip;
                        }

                        // Looked up after the equipment table, so when an id is in both tables the
                        // item entry's icon, quality and type win.
                        var itemTab = itemCfg.GetTab(configId) as LJDtPItemTab;
                        if (itemTab != null)
                        {
                            icon = itemTab.IconResId;
                            quality = itemTab.Quality;
                            type = (LJItemTypeEnum)itemTab.Type;
                        }

                        // An id found in neither config still takes up a slot, which stays hidden.
                        // This keeps the slot index equal to the item's position in DrownItems,
                        // which OnItemBtnClick relies on.
                        if (equipTab == null && itemTab == null)
                        {
                            j++;
                            continue;
                        }

                        if (j < 4)
                        {
                            listWipeTenthGainTab[tabIndex].listAwardTop[j].labelItemIcon.SetIcon(icon);
                            string sideImg = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
                            listWipeTenthGainTab[tabIndex].listAwardTop[j].labelItemSide.SetSpriteByName(sideImg);
                            listWipeTenthGainTab[tabIndex].listAwardTop[j].labelItemNum.SetText(each.Num.ToString());
                            listWipeTenthGainTab[tabIndex].listAwardTop[j].btnAward.Visible = true;
                            // Fragment marker is shown only for Frag and HeroFrag items.
                            listWipeTenthGainTab[tabIndex].listAwardTop[j].imgFrag.Visible = (type == LJItemTypeEnum.Frag || type == LJItemTypeEnum.HeroFrag);
                        }
                        else
                        {
                            listWipeTenthGainTab[tabIndex].goAwardBottom.SetActive(true);
                            listWipeTenthGainTab[tabIndex].listAwardBottom[j - 4].labelItemIcon.SetIcon(icon);
                            string sideImg = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
                            listWipeTenthGainTab[tabIndex].listAwardBottom[j - 4].labelItemSide.SetSpriteByName(sideImg);
                            listWipeTenthGainTab[tabIndex].listAwardBottom[j - 4].labelItemNum.SetText(each.Num.ToString());
                            listWipeTenthGainTab[tabIndex].listAwardBottom[j - 4].btnAward.Visible = true;
                            listWipeTenthGainTab[tabIndex].listAwardBottom[j - 4].imgFrag.Visible = (type == LJItemTypeEnum.Frag || type == LJItemTypeEnum.HeroFrag);
                        }
                        j++;
                    }
                }
                //按奖励高度判断

                float everyTabHight = 0f;
                // More than four drops need the second row: height 330 instead of 228.
                if (dataMap.sweepResults[tabIndex].DrownItems != null && dataMap.sweepResults[tabIndex].DrownItems.Count > 4)
                {
                    everyTabHight = tabHightTwoLine;
                    listWipeTenthGainTab[tabIndex].goAwardBottom.SetActive(true);
                    UIUtils.LayoutChild(listWipeTenthGainTab[tabIndex].goAwardBottom.transform, true);
                }
                else
                {
                    everyTabHight = tabHightOneLine;
                    listWipeTenthGainTab[tabIndex].goAwardBottom.SetActive(false);
                    if(dataMap.sweepResults[tabIndex].DrownItems != null && dataMap.sweepResults[tabIndex].DrownItems.Count != 0)
                        UIUtils.LayoutChild(listWipeTenthGainTab[tabIndex].goAwardTop.transform, true);
                }
                nowPanelHight += everyTabHight;
                // Card y is -5 plus the running offset, e.g. after a 330 two-row card the next one
                // sits at -335; x and z come from the saved position.
                listWipeTenthGainTab[tabIndex].goTab.transform.localPosition = new Vector3(dataMap.positions[tabIndex].x,initOneLineY +moveOffset , dataMap.positions[tabIndex].z);
                moveOffset -= everyTabHight;
                /// 超出范围需要滚动
                if (nowPanelHight > panelHight)
                {
                    float offset = nowPanelHight - panelHight;
                    eachOffset = offset / per;
                    changedOffset += offset;
                    nowPanelHight = panelHight;
                }
            }
            else 
            {

                // With no extra items, the extra card is still shown, but with all four slots
                // hidden.
                if (dataMap.addItems == null || dataMap.addItems.Count == 0)
                {

                }
                else
                {
                    int j = 0;
                    /// 只添加最多4个
                    foreach (var each in dataMap.addItems)
                    {
                        // Only four slots exist, so at most the first four extra items are shown.
                        if (j > 3)
                        {
                            break;
                        }
                        
                        int configId = each.ConfigId;
                        int icon = 0;
                        int quality = 0;
                        LJItemTypeEnum type = LJItemTypeEnum.None;

                        var equipTab = equipCfg.GetTab(configId) as LJDtEquipTab;
                        if (equipTab != null)
                        {
                            icon = equipTab.IconResId;
                            quality = equipTab.Quality;
                            type = LJItemTypeEnum.Equip;
                        }

                        var itemTab = itemCfg.GetTab(configId) as LJDtPItemTab;
                        if (itemTab != null)
                        {
                            icon = itemTab.IconResId;
                            quality = itemTab.Quality;
                            type = (LJItemTypeEnum)itemTab.Type;
                        }

                        if (equipTab == null && itemTab == null)
                        {
                            j++;
                            continue;
                        }

                        listWipeTenthGainAdd[j].labelItemIcon.SetIcon(icon);
                        string sideImg = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
                        listWipeTenthGainAdd[j].labelItemSide.SetSpriteByName(sideImg);
                        listWipeTenthGainAdd[j].labelItemNum.SetText(each.Num.ToString());
                        listWipeTenthGainAdd[j].btnAward.Visible = true;
                        listWipeTenthGainAdd[j].imgFrag.Visible = (type == LJItemTypeEnum.Frag || type == LJItemTypeEnum.HeroFrag);
                        j++;
                    }
                }
                goAddTab.gameObject.SetActive(true);
                // Placed just below the last card, using x and z from positions[tabIndex].
                goAddTab.transform.localPosition = new Vector3(dataMap.positions[tabIndex].x, initOneLineY + moveOffset, dataMap.positions[tabIndex].z);
                nowPanelHight += tabHightAddOneLine;
                /// 超出范围需要滚动
                if (nowPanelHight > panelHight)
                {
                    float offset1 = nowPanelHight - panelHight;
                    eachOffset = offset1 / per;
                    changedOffset += offset1;
                }
                // Resets the stack for the next SetData.
                nowPanelHight = 0f; moveOffset = 0f;
                // 跑完需结束循环
                CancelTimer();
                // Input is unblocked only after seven frames, the same count over which an
                // overflow scroll is spread.
                LJBhvDelaySystem.Instance.DelayFrame(DelayPerFrem, per);
                return;
            }
            // Advances only after a sweep card; the final branch returns before this.
            tabIndex++;
        }

        /// <summary>
        /// Ends the blocking: reward holds are accepted again and the collider is turned off.
        /// </summary>
        private void DelayPerFrem()
        {
            dataMap.canHide = true;
            boxCllider.SetActive(false);
        }
		
		public override void OnUpdate()
		{
			base.OnUpdate();
            // Each hold refreshes time, so the tips panel closes once no hold has arrived for more
            // than 0.3 seconds of server time.
            if (LJUIDataSign.Instance.TipsShow)
            {
                if ((LJTime.ServerTime - time).TotalSeconds > 0.3f)
                {
                    LJUIDataSign.Instance.TipsShow = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.DownButtonTips));
                }
            }

            // Moves the panel up by one step and shifts the clip offset down by the same amount,
            // so the clipped view follows the content.
            if (changedOffset > 0)
            {
                scrollPanel.localPosition = new Vector3(scrollPanel.localPosition.x, scrollPanel.localPosition.y + eachOffset, scrollPanel.localPosition.z);
                panel.clipOffset = new Vector2(panel.clipOffset.x, panel.clipOffset.y - eachOffset);
                changedOffset -= eachOffset;
            }
		}

        /// <summary>
        /// Returns the panel to its starting state: restores the saved scroll position and clip,
        /// clears any pending scroll, and hides every card, every slot button and the extra card.
        /// It does nothing if the widgets are not cached yet.
        /// </summary>
        private void hideWidget()
        {
            if (scrollPanel == null || panel == null)
            {
                return;
            }
            scrollPanel.localPosition = dataMap.scrollPanelLocation;
            panel.clipOffset = dataMap.panelClipOffset;
            changedOffset = 0;
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    listWipeTenthGainTab[i].listAwardTop[j].btnAward.Visible = false;
                    listWipeTenthGainTab[i].listAwardBottom[j].btnAward.Visible = false;
                }
                listWipeTenthGainTab[i].goAwardTop.SetActive(false);
                listWipeTenthGainTab[i].goAwardBottom.SetActive(false);
                listWipeTenthGainTab[i].goTab.gameObject.SetActive(false);
            }

            for (int i = 0; i < 4; i++)
            {
                listWipeTenthGainAdd[i].btnAward.Visible = false;
            }

            goAddTab.gameObject.SetActive(false);
            scrollList.ResetPosition();
        }

        public void HidePanel()
        {
            hideWidget();
        }

        /// <summary>
        /// Opens item tips for a held reward button. Holds are ignored while the sequence is still
        /// running (canHide false).
        /// </summary>
        private void OnItemBtnClick(object obj)
        {
            if (dataMap.canHide == false)
            {
                return;
            }
            LJUIButton btn = obj as LJUIButton;
            // Only the hold state counts; plain clicks do nothing here.
            if (btn.GetButtonState() == LJUIButton.OperateType.Hold)
            {
                string backInfo = btn.userData;
                if (backInfo.Length == 0)
                {
                    return;
                }
                string[] infos = backInfo.Split('|');
                // Converts the one-based card and slot back to zero-based indexes; for the extra
                // row the card becomes -1 and is not used.
                int tabNum = int.Parse(infos[0]) - 1;
                string type = infos[1];
                int itemNum = int.Parse(infos[2]) - 1;
                if (type.Equals(LJUIDataMap.BtnType.awardTop.ToString()))
                {
                    LJUIDataSign.Instance.itemKey = dataMap.sweepResults[tabNum].DrownItems[itemNum].ConfigId.ToString();
                }
                else if (type.Equals(LJUIDataMap.BtnType.awardBottom.ToString()))
                {
                    // Bottom-row slot n (zero-based) shows DrownItems[n + 4].
                    LJUIDataSign.Instance.itemKey = dataMap.sweepResults[tabNum].DrownItems[itemNum + 4].ConfigId.ToString();
                }
                else if (type.Equals(LJUIDataMap.BtnType.awardAdd.ToString()))
                {
                    LJUIDataSign.Instance.itemKey = dataMap.addItems[itemNum].ConfigId.ToString();
                }
                // Every hold refreshes the timestamp that keeps the tips open, even while they are
                // already showing.
                time = LJTime.ServerTime;
                // Tips position, size and screen location are set only when the tips open; later
                // holds change only the item key.
                if (LJUIDataSign.Instance.TipsShow == false)
                {
                    LJUIDataSign.Instance.TipsShow = true;
                    LJUIDataSign.Instance.TipsPosition = btn.cachedTransform.position;
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(btn.cachedTransform).size;
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition);
                    LJUIDataMap.Instance.showTips = tipsType.FightTips;
                    LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.DownButtonTips, false, false, false);
                }
            }
        }
    }
}
