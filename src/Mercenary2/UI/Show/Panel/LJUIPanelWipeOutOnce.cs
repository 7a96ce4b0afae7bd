/*
 * Shows the result of a single sweep: gained exp and gold, up to eight dropped items in two rows
 * of four, and up to four additional items. IntialValues requests the item and equipment configs
 * through data queries, which OnDataQuery stores, and binds each reward slot. SetData blocks UI
 * hiding, fills the slots through UpdateWipeOncePanel, then reveals the top section at once and
 * the bottom section on a 0.5 second timer before re-enabling. Holding a reward button stores that
 * item's key and opens the item tips panel, and OnUpdate closes it 0.3 seconds after the last
 * hold.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelWipeOutOnce : LJUIPanel
    {
        /// <summary>
        /// 扫荡一次
        /// </summary>
        public class WipeOutGainItem
        {
            public LJUIButton btnAward;
            public LJUILabel labelItemNum;
            public LJUIImage labelItemIcon;
            public LJUIImage labelItemSide;
            public LJUIImage imgFrag;   //碎片图标

            /// <summary>
            /// Only the icon and side images are destroyed here. The other widgets are just
            /// dropped.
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
        /// Holds the widgets of the single-result layout. listAwardTop maps to dropped items 0 to
        /// 3, and listAwardBottom maps to items 4 to 7.
        /// </summary>
        public class WipeOutGainTab
        {
            public GameObject goTab;
            public GameObject goAwardTop;
            public GameObject goAwardBottom;

            public LJUILabel labelGainExp;
            public LJUILabel labelGainGold;
            public LJUILabel labelNoAward;
            public List<WipeOutGainItem> listAwardTop = new List<WipeOutGainItem>();
            public List<WipeOutGainItem> listAwardBottom = new List<WipeOutGainItem>();

            public void Release()
            {
                // Each slot is released and its entry nulled before the list itself is dropped.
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
                goAwardTop = null;
                goAwardBottom = null;
                
                labelGainExp = null;
                labelGainGold = null;
                labelNoAward = null;
            }
        }

        /// <summary>
        /// Additional-reward slots, indexed the same way as the data's addItems.
        /// </summary>
        public List<WipeOutGainItem> listWipeOnceGainAdd = new List<WipeOutGainItem>();
        public WipeOutGainTab wipeOnceGainTab = new WipeOutGainTab();

        private LJUIDataMap _dataMap;

        /// <summary>
        /// 道具配置
        /// </summary>
        private LJDtPItemCfg _itemCfg;
        /// <summary>
        /// 装备配置
        /// </summary>
        private LJDtEquipCfg _equipCfg;

        private GameObject _goTop;
        private GameObject _goBottom;

        /// <summary>
        /// The timer id that drives AppendOneItem. -1 means no timer is running.
        /// </summary>
        private int _appTimer = -1;
        /// <summary>
        /// The reveal step: 0 shows the top section, 1 shows the bottom section, and 2 finishes.
        /// </summary>
        private int _appIndex;


        /// <summary>
        /// The server time of the latest hold on a reward button. OnUpdate measures the tip timeout
        /// from it.
        /// </summary>
        public DateTime time;
        private Transform _mainTrs;
        public LJUIPanelWipeOutOnce(int id)
            : base(id)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void IntialValues()
        {
            _dataMap = LJUIDataMap.Instance;
            // Both configs arrive through OnDataQuery. UpdateWipeOncePanel dereferences them, so
            // they must have arrived before result data is set.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery, new LJData.QPAll()));

            //获得的经验与金钱
            wipeOnceGainTab.labelGainExp = FindWidget<LJUILabel>("LJUILabelGain1");
            wipeOnceGainTab.labelGainGold = FindWidget<LJUILabel>("LJUILabelGain2");
            wipeOnceGainTab.goAwardTop = FindChild("LJUIAwardTop", cachedTransform).gameObject;
            wipeOnceGainTab.goAwardBottom = FindChild("LJUIAwardBottom", cachedTransform).gameObject;
            wipeOnceGainTab.labelNoAward = FindWidget<LJUILabel>("LJUILabelNoAward1");
            _mainTrs = FindChild("LJUIMain", cachedTransform);

            // _goTop and _goBottom are hidden here and again on each update. AppendOneItem is what
            // makes them visible.
            _goTop = FindChild("LJUIGain1", cachedTransform).gameObject;
            _goBottom = FindChild("LJUIGain2", cachedTransform).gameObject;

            FindAwardItem();

            _goBottom.SetActive(false);
            _goTop.SetActive(false);
        }

        private void FindAwardItem()
        {
            // Builds four top, four bottom and four additional slots. HidePanel indexes 0 to 3 in
            // all three lists, so it relies on this count.
            for (var i = 1; i <= 4; i++)
            {
                WipeOutGainItem wipeOutGainItemTop = new WipeOutGainItem();
                //奖励1与2
                wipeOutGainItemTop.btnAward = FindWidget<LJUIButton>("LJUIButtonAwardTop" + i);
                wipeOutGainItemTop.labelItemIcon = FindWidget<LJUIImage>("LJUIImageAwardTopIcon" + i);
                wipeOutGainItemTop.labelItemNum = FindWidget<LJUILabel>("LJUILabelAwardTopSum" + i);
                wipeOutGainItemTop.labelItemSide = FindWidget<LJUIImage>("LJUIImageAwardTopSide" + i);
                wipeOutGainItemTop.imgFrag = FindWidget<LJUIImage>("LJUIImageTopChipIcon" + i);

                // Hold mode is needed because OnItemBtnClick only reacts to the Hold state.
                wipeOutGainItemTop.btnAward.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                wipeOutGainItemTop.btnAward.AddMsgHandler(OnItemBtnClick);
                // userData is "flag|type|position" with a 1-based position, for example
                // "1|awardTop|3". OnItemBtnClick reads only the type and the position.
                wipeOutGainItemTop.btnAward.userData = string.Format("{0}|{1}|{2}", 1, LJUIDataMap.BtnType.awardTop, i);
                wipeOnceGainTab.listAwardTop.Add(wipeOutGainItemTop);

                WipeOutGainItem wipeOutGainItemBottom = new WipeOutGainItem();

                wipeOutGainItemBottom.btnAward = FindWidget<LJUIButton>("LJUIButtonAwardBottom" + i);
                wipeOutGainItemBottom.labelItemIcon = FindWidget<LJUIImage>("LJUIImageAwardBottomIcon" + i);
                wipeOutGainItemBottom.labelItemNum = FindWidget<LJUILabel>("LJUILabelAwardBottomSum" + i);
                wipeOutGainItemBottom.labelItemSide = FindWidget<LJUIImage>("LJUIImageAwardBottomSide" + i);
                wipeOutGainItemBottom.imgFrag = FindWidget<LJUIImage>("LJUIImageBottomChipIcon" + i);

                wipeOutGainItemBottom.btnAward.AddMsgHandler(OnItemBtnClick);
                wipeOutGainItemBottom.btnAward.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                wipeOutGainItemBottom.btnAward.userData = string.Format("{0}|{1}|{2}", 1, LJUIDataMap.BtnType.awardBottom, i);
                wipeOnceGainTab.listAwardBottom.Add(wipeOutGainItemBottom);

                WipeOutGainItem wipeOutGainItemAdded = new WipeOutGainItem();

                //附加奖励
                wipeOutGainItemAdded.btnAward = FindWidget<LJUIButton>("LJUIButtonAdded" + i);
                wipeOutGainItemAdded.labelItemIcon = FindWidget<LJUIImage>("LJUIImageAddedIcon" + i);
                wipeOutGainItemAdded.labelItemNum = FindWidget<LJUILabel>("LJUILabelAddedSum" + i);
                wipeOutGainItemAdded.labelItemSide = FindWidget<LJUIImage>("LJUIImageAddedSide" + i);
                wipeOutGainItemAdded.imgFrag = FindWidget<LJUIImage>("LJUIImageAddedChipIcon" + i);
                wipeOutGainItemAdded.btnAward.AddMsgHandler(OnItemBtnClick);
                wipeOutGainItemAdded.btnAward.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                // The first field is 0 here, but OnItemBtnClick does not read it.
                wipeOutGainItemAdded.btnAward.userData = string.Format("{0}|{1}|{2}", 0, LJUIDataMap.BtnType.awardAdd, i);
                listWipeOnceGainAdd.Add(wipeOutGainItemAdded);

            }
        }

        private void OnDataQuery(LJData data)
        {
            // The same callback serves both queries, and it tells them apart by the runtime type
            // of the delivered data.
            if (data is LJDtPItemCfg)
            {
                _itemCfg = data as LJDtPItemCfg;
            }
            else if (data is LJDtEquipCfg)
            {
                _equipCfg = data as LJDtEquipCfg;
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

        public override void OnUpdate()
        {
            // The check runs every frame while a tip is open. Because each hold refreshes time,
            // the tip closes about 0.3 seconds after the latest hold.
            if (LJUIDataSign.Instance.TipsShow)
            {
                if ((LJTime.ServerTime - time).TotalSeconds > 0.3f)
                {
                    LJUIDataSign.Instance.TipsShow = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ItemTips));
                }
            }
            base.OnUpdate();
        }


        /// <summary>
        /// Slots are released through their own Release methods so that their icon and side images
        /// get destroyed.
        /// </summary>
        public override void Destroy()
        {
            _dataMap = null;
            _itemCfg = null;
            _equipCfg = null;
            _goTop = null;
            _goBottom = null;
            // Only the stored id is reset here. An active timer is not cancelled in this method.
            _appTimer = -1;
            _appIndex = 0;
            _mainTrs = null;
            if (listWipeOnceGainAdd != null)
            {
                for (int i = 0; i < listWipeOnceGainAdd.Count; i++)
                {
                    listWipeOnceGainAdd[i].Release();
                    listWipeOnceGainAdd[i] = null;
                }
                listWipeOnceGainAdd = null;
            }
            if (wipeOnceGainTab != null)
            {
                wipeOnceGainTab.Release();
                wipeOnceGainTab = null;
            }
           
            base.Destroy();
        }

        /// <summary>
        /// 1次扫荡奖励
        /// </summary>
        /// <param name="data"></param>
        private void UpdateWipeOncePanel(LJUIDataMap data)
        {
            // Both sections start hidden, so stale content from an earlier result is not visible
            // before the reveal steps run.
            _goBottom.SetActive(false);
            _goTop.SetActive(false);
            // With no results, the UI is re-enabled and hiding is allowed at once, with nothing
            // shown.
            if (data.sweepResults == null || data.sweepResults.Count == 0)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable());
                LJUIDataMap.Instance.canHide = true;
                return;
            }
            //一次扫荡代码逻辑
            if (data.sweepResults.Count==1)
            {
                // All twelve buttons are hidden first, so any slot not filled below stays
                // invisible.
                HidePanel();
                //如果list是空的话or和没超过4个的时候都只需要显示第一个list中的数据。
                if (data.sweepResults[0].DrownItems == null || data.sweepResults[0].DrownItems.Count == 0)
                {
                    // With no drops, the no-award label replaces the top row. Exp and gold are
                    // shown either way.
                    wipeOnceGainTab.labelNoAward.SetVisible(true);
                    wipeOnceGainTab.goAwardTop.SetActive(false);
                    wipeOnceGainTab.labelGainExp.SetText("+" + data.sweepResults[0].CharExp);
                    wipeOnceGainTab.labelGainGold.SetText("+" + data.sweepResults[0].Gold);
                }
                else
                {
                    wipeOnceGainTab.labelNoAward.SetVisible(false);
                    wipeOnceGainTab.goAwardTop.SetActive(true);
                    wipeOnceGainTab.labelGainExp.SetText("+" + data.sweepResults[0].CharExp);
                    wipeOnceGainTab.labelGainGold.SetText("+" + data.sweepResults[0].Gold);
                    int index = 0;
                    // The bottom row is only needed for drops beyond the first four.
                    if (data.sweepResults[0].DrownItems.Count > 4)
                    {
                        wipeOnceGainTab.goAwardBottom.SetActive(true);
                    }
                    else
                    {
                        wipeOnceGainTab.goAwardBottom.SetActive(false);
                    }
                    // index follows the drop's position in DrownItems, not the count of items
                    // shown, and OnItemBtnClick maps buttons back to drops through it.
                    foreach (var item in data.sweepResults[0].DrownItems)
                    {
                        int id = item.ConfigId;
                        int iconId = 0;
                        int quality = 0;
                        MercenarySoldier2.Protocols.LJItemTypeEnum type = MercenarySoldier2.Protocols.LJItemTypeEnum.None;
                        // An id is looked up in both configs. If both match, the item config's
                        // icon, quality and type win because they are applied second.
                        LJDtEquipTab equip = _equipCfg.GetTab(id) as LJDtEquipTab;
                        if (equip != null)
                        {
                            iconId = equip.IconResId;
                            quality = equip.Quality;
                            type = MercenarySoldier2.Protocols.LJItemTypeEnum.Equip;
                        }
                        LJDtPItemTab item2 = _itemCfg.GetTab(id) as LJDtPItemTab;
                        if (item2 != null)
                        {
                            iconId = item2.IconResId;
                            quality = item2.Quality;
                            type = (MercenarySoldier2.Protocols.LJItemTypeEnum)item2.Type;
                        }
                        // A drop unknown to both configs still uses up its position, and its slot
                        // stays hidden. Example: with 6 drops where the third is unknown, slot 2
                        // stays empty and drops 5 and 6 fill bottom slots 0 and 1.
                        if (equip == null && item2 == null)
                        {
                            index++;
                            continue;
                        }
                        // Positions 0 to 3 go to the top row and 4 to 7 go to the bottom row.
                        // Drops beyond the eighth fail the bottom check and are not shown.
                        if (index < 4)
                        {
                            wipeOnceGainTab.listAwardTop[index].labelItemIcon.SetIcon(iconId);
                            // The frame sprite is picked from the item type and its quality, where
                            // quality is narrowed to a byte.
                            string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
                            wipeOnceGainTab.listAwardTop[index].labelItemSide.SetSpriteByName(spriteName);
                            wipeOnceGainTab.listAwardTop[index].labelItemNum.SetText(item.Num.ToString());
                            wipeOnceGainTab.listAwardTop[index].btnAward.Visible = true;
                            // The fragment marker shows only for Frag and HeroFrag types.
                            wipeOnceGainTab.listAwardTop[index].imgFrag.Visible = type == MercenarySoldier2.Protocols.LJItemTypeEnum.Frag || type == MercenarySoldier2.Protocols.LJItemTypeEnum.HeroFrag;
                        }
                        else if (index - 4 < wipeOnceGainTab.listAwardBottom.Count)

                        {
                            wipeOnceGainTab.listAwardBottom[index - 4].labelItemIcon.SetIcon(iconId);
                            string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
                            wipeOnceGainTab.listAwardBottom[index - 4].labelItemSide.SetSpriteByName(spriteName);
                            wipeOnceGainTab.listAwardBottom[index - 4].labelItemNum.SetText(item.Num.ToString());
                            wipeOnceGainTab.listAwardBottom[index - 4].btnAward.Visible = true;
                            wipeOnceGainTab.listAwardBottom[index - 4].imgFrag.Visible = type == MercenarySoldier2.Protocols.LJItemTypeEnum.Frag || type == MercenarySoldier2.Protocols.LJItemTypeEnum.HeroFrag;
                        }
                        index++;
                    }
                }
                //第二个list数据
                //附加奖励做数据判空处理
                if (data.addItems != null && data.addItems.Count != 0)
                {
                    // Additional items use the same lookup and position rules as the drops, but
                    // they have only one row of slots.
                    int index = 0;
                    foreach (var item in data.addItems)
                    {
                        int id = item.ConfigId;
                        int iconId = 0;
                        int quality = 0;
                        MercenarySoldier2.Protocols.LJItemTypeEnum type = MercenarySoldier2.Protocols.LJItemTypeEnum.None;
                        LJDtEquipTab equip = _equipCfg.GetTab(id) as LJDtEquipTab;
                        if (equip != null)
                        {
                            iconId = equip.IconResId;
                            quality = equip.Quality;
                            type = MercenarySoldier2.Protocols.LJItemTypeEnum.Equip;
                        }
                        LJDtPItemTab item2 = _itemCfg.GetTab(id) as LJDtPItemTab;
                        if (item2 != null)
                        {
                            iconId = item2.IconResId;
                            quality = item2.Quality;
                            type = (MercenarySoldier2.Protocols.LJItemTypeEnum)item2.Type;
                        }
                        if (equip == null && item2 == null)
                        {
                            index++;
                            continue;
                        }
                        listWipeOnceGainAdd[index].labelItemIcon.SetIcon(iconId);
                        string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality);
                        listWipeOnceGainAdd[index].labelItemSide.SetSpriteByName(spriteName);
                        listWipeOnceGainAdd[index].labelItemNum.SetText(item.Num.ToString());
                        listWipeOnceGainAdd[index].btnAward.Visible = true;
                        listWipeOnceGainAdd[index].imgFrag.Visible = type == MercenarySoldier2.Protocols.LJItemTypeEnum.Frag || type == MercenarySoldier2.Protocols.LJItemTypeEnum.HeroFrag;
                        index++;
                    }
                }
                // Any earlier reveal timer is cancelled so that two timers don't advance _appIndex
                // together.
                if (_appTimer != -1)
                {
                    CancelTimer(_appTimer);
                }
                _appIndex = 0;
                // Step 0 runs immediately. The timer then runs step 1 about 0.5 seconds later and
                // step 2 about 1 second later.
                AppendOneItem(null);
                _appTimer = SetTimer(0.5f, AppendOneItem, false);
            }
        }


        private void AppendOneItem(object obj)
        {
            if (_appIndex == 0)
            {
                _goTop.SetActive(true);
                // Only the award rows that the fill step activated are laid out.
                if (wipeOnceGainTab.goAwardBottom.activeSelf)
                {
                    UIUtils.LayoutChild(wipeOnceGainTab.goAwardBottom.transform, true);
                }
                if (wipeOnceGainTab.goAwardTop.activeSelf)
                {
                    UIUtils.LayoutChild(wipeOnceGainTab.goAwardTop.transform, true);
                }
            }
            else if (_appIndex == 1)
            {
                _goBottom.SetActive(true);
                // The main container is laid out again once both sections are visible.
                UIUtils.LayoutChild(_mainTrs, false);
            }
            else if (_appIndex == 2)
            {
                // The last step stops the timer, re-enables the UI and allows the panel to hide.
                // Later calls do nothing because no branch matches.
                CancelTimer(_appTimer);
                _appTimer = -1;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable());
                LJUIDataMap.Instance.canHide = true;
            }

            _appIndex++;
        }

        public override bool SetData(LJUIData data)
        {
            // Only map data is handled. Anything else returns false.
            if (base.SetData(data))
            {
                if (data is LJUIDataMap)
                {
                    // Hiding is blocked and the UI disabled before filling. AppendOneItem, or the
                    // empty-result path, undoes both.
                    LJUIDataMap.Instance.canHide = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true));
                    UpdateWipeOncePanel(data as LJUIDataMap);
                    return true;
                }
            }
            return false;
        }

        private void HidePanel()
        {
            for (int i = 0; i < 4; i++)
            {

                listWipeOnceGainAdd[i].btnAward.Visible = false;
                wipeOnceGainTab.listAwardTop[i].btnAward.Visible = false;
                wipeOnceGainTab.listAwardBottom[i].btnAward.Visible = false;
            }
            _goBottom.SetActive(false);
            _goTop.SetActive(false);
        }

        private void OnItemBtnClick(object obj)
        {
            // Every reward button uses this handler, and its userData tells which list and slot it
            // belongs to.
            LJUIButton btn = (LJUIButton)obj;
            //按钮的状态再hold的状态下才可以调用最后一次扫荡的物品
            if (btn.GetButtonState() == LJUIButton.OperateType.Hold)
            {
                string[] userDatas;
                string userData = btn.userData;
                if (userData.Length == 0)
                {
                    return;
                }
                userDatas = userData.Split('|');
                string btnType = userDatas[1];
                // The 1-based slot becomes a 0-based index. For example, "1|awardBottom|2" gives
                // 1, which reads DrownItems[5].
                int index = int.Parse(userDatas[2]) - 1;
                // Button types are compared by enum name, and this matches because userData was
                // built by formatting the same enum values.
                if (btnType.Equals(LJUIDataMap.BtnType.awardTop.ToString()))
                {
                    LJUIDataSign.Instance.itemKey = _dataMap.sweepResults[0].DrownItems[index].ConfigId.ToString();
                }
                else if (btnType.Equals(LJUIDataMap.BtnType.awardBottom.ToString()))
                {
                    LJUIDataSign.Instance.itemKey = _dataMap.sweepResults[0].DrownItems[index + 4].ConfigId.ToString();
                }
                else if (btnType.Equals(LJUIDataMap.BtnType.awardAdd.ToString()))
                {
                    LJUIDataSign.Instance.itemKey = _dataMap.addItems[index].ConfigId.ToString();
                }
                // The time is refreshed on every hold so that OnUpdate keeps the tip open while
                // holds continue.
                time = LJTime.ServerTime;
                // An open tip is not reopened, so a later hold only updates the item key and the
                // timestamp.
                if (!LJUIDataSign.Instance.TipsShow)
                {
                    LJUIDataSign.Instance.TipsShow = true;
                    LJUIDataSign.Instance.TipsPosition = btn.cachedTransform.position;
                    // The button's world position, its widget bounds and its screen position are
                    // stored before the tips panel is shown.
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(btn.cachedTransform).size;
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform,
                        LJUIDataSign.Instance.TipsPosition, false);
                    LJUIDataMap.Instance.showTips = tipsType.FightTips;
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ItemTips);
                }
            }

        }
    }
}
