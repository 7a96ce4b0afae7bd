/*
 * Runs the enchanting panel: the current hero's six gear slots with star ratings, a grid of bag
 * items that can be fed into the focused piece of gear, and the progress bars, cost and attribute
 * preview that follow from the items staged so far. Data arrives through SetData, which routes by
 * data type to redraw the hero and slots, rebuild the bag grid, refresh attributes, or reset
 * staging after a completed enchant. Clicking a slot focuses it through FocusEquip, which resets
 * staging and sets a baseline on the bars. The plus and minus buttons in the grid then move energy
 * in and out of curEnergyAdd and the shared addItems dictionary. Each change recomputes the bottom
 * bar, the gold cost and the new attribute values from that running total, so focus has to be set
 * before any item can be staged.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAttachMagic : LJUIPanel
    {
        /// <summary>
        /// Widgets and cached experience values for one of the six gear slots; slot i of equipItems
        /// holds the gear whose position value is i + 1.
        /// </summary>
        private class EquipUIItem
        {
            //装备头像
            public LJUIImage EquipIcon { set; get; }

            //装备边框图片
            public LJUIImage EquipSide { set; get; }

            //5个星星
            public LJUIImage[] Stars { set; get; }

            //5个半星星
            public LJUIImage[] HalfStars { set; get; }

            //选择按钮
            public LJUIButton Btn { set; get; }

            //本级已有经验
            public int CurExpUnderStar { set; get; }

            //当前物品最大可以经验
            public int TotalExpUnderStar { set; get; }

            //物品数据
            public LJDtEquipment CurEquip { set; get; }

            //六个魔法物品位置上的img 装备选中显示黑色背景
            public LJUIImage Black { set; get; }

            //星级背景框
            public LJUIImage StarBack { set; get; }

            //是否满级
            public bool IsMax { set; get; }

            //显示当前星级的灰色星星
            public LJUIImage[] EmptyStars { set; get; }

            //物品transform
            public Transform ItemTran { set; get; }

            //装备的精英等级
            public int Grade { set; get; }

            //设置星级显示
            public void SetStar(byte quality, int curExp)
            {
                // Asks LJUIUtils for the star, the experience still missing for the next step and
                // that step's total, then turns them into a star count where an unfinished step
                // shows as a half star.
                int totalExp = 0;
                int curExpUnderStar = 0;
                float percent = 0f;
                byte star = 0;

                //获取当前星级和附魔绝对经验
                IsMax = !LJUIUtils.Instance.GetAttachMagicInfoByCurExp(quality, curExp, out curExpUnderStar, out star,
                                                                       out percent, out totalExp);

                // The helper reports what is still missing, so the amount gained within the step
                // is total minus missing; for example, a total of 100 with 30 missing gives 70.
                CurExpUnderStar = totalExp - curExpUnderStar;
                TotalExpUnderStar = totalExp;

                // Gear with no enchant experience shows no stars, but the experience fields and
                // IsMax set above still hold for the progress bar.
                if (curExp == 0)
                {
                    HideAllStar();
                    return;
                }

                float star1 = star;

                // A partly filled step counts as half a star below the reported star; for example,
                // star 3 with 30 still missing becomes 2.5, and star 3 with nothing missing stays
                // at 3 full stars.
                if (curExpUnderStar != 0)
                {
                    star1 = star1 - 0.5f;
                }

                star1 = star1 < 0 ? 0 : star1;

                SetStar(star1);
                // Grade keeps only the whole stars, so 2.5 gives a grade of 2.
                Grade = Mathf.FloorToInt(star1);
            }

            //设置星级精英等级
            private void SetStar(float star)
            {
                // Draws full and half stars for a count that is either whole or ends in .5.
                bool haveHalfStar = false;

                var intStar = Mathf.FloorToInt(star);
                // A .5 count is raised to the next whole number so that the half star sits at its
                // last position; 2.5 becomes 3, which shows full stars at 0 and 1 and a half star
                // at 2.
                if (intStar < star)
                {
                    haveHalfStar = true;
                    star = star + 1;
                    star = star - 0.5f;
                }

                //最大不超过5星
                for (int i = 0; i < Stars.Length; i++)
                {
                    //半星隐藏
                    HalfStars[i].SetVisible(false);

                    // Each index below the rounded count gets a full star, and the loop runs over
                    // all five positions so that stars from an earlier, higher count are hidden.
                    if (i < star)
                    {
                        Stars[i].SetVisible(true);
                    }
                    else
                    {
                        Stars[i].SetVisible(false);
                    }

                    // Only the last position gets the half star, replacing the full star shown
                    // there by the line above.
                    if (i == star - 1 && haveHalfStar)
                    {
                        Stars[i].SetVisible(false);
                        HalfStars[i].SetVisible(true);
                    }
                }
            }

            public void HideAllStar()
            {
                // Walks Stars by its length and indexes HalfStars with the same index, so both
                // arrays must be the same size; IntialValues gives each of them five entries.
                for (int i = 0; i < Stars.Length; i++)
                {
                    HalfStars[i].SetVisible(false);
                    Stars[i].SetVisible(false);
                }
            }

            public void SetMaxStar(byte quality)
            {
                // Shows one grey outline star per quality level; any quality above the array
                // length shows all five, and quality 0 hides them all.
                for (int i = 0; i < EmptyStars.Length; i++)
                {
                    if (i < quality)
                        EmptyStars[i].SetVisible(true);
                    else
                        EmptyStars[i].SetVisible(false);
                }
            }

            public void ClearData()
            {
                // IsMax and Grade keep their old values here until SetStar runs again for new
                // gear.
                HideAllStar();
                TotalExpUnderStar = 0;
                CurExpUnderStar = 0;
                CurEquip = null;
            }
        }

        /// <summary>
        /// Holds the two labels of one attribute row, the current value and the value after
        /// staging, together with the row transform used for relayout.
        /// </summary>
        private class EquipProperty
        {
            //原始属性
            public LJUILabel OldPropertyLabel { set; get; }

            //新属性数据
            public LJUILabel NewPropertyLabel { set; get; }

            //位置
            public Transform Tran { set; get; }
        }
        private class EquipInfo
        {
            public int Index { set; get; }
            public int Count { set; get; }
        }

        /// <summary>
        /// Event names passed to SendMessage so that listeners outside the panel can act on a slot
        /// click, an auto-enchant request, or a switch to the previous or next hero.
        /// </summary>
        public const string EquipClickEvent = "EquipClickEvent"; //武器被选中事件
        public const string AttachMagicEvent = "AttachMagicEvent"; //自动附魔事件
        public const string LeftBtnEvent = "LeftBtnEvent"; //上一个英雄的强灌
        public const string RightBtnEvent = "RightBtnEvent"; //下一个英雄的强灌

        //英雄名字
        private LJUILabel nameLabel;

        //英雄上方图片
        private LJUIImage heroSideImage;

        //英雄头像图片
        private LJUIImage heroIconImage;

        //选择物品的名字
        private LJUILabel equipLabel;

        //增加属性
        private LJUILabel addProLabel;

        //强灌提示
        private LJUILabel strengLabel;

        //左按钮 前一个英雄
        private LJUIButton leftBtn;

        //右按钮 后一个英雄
        private LJUIButton rightBtn;

        //强灌
        private LJUIButton attachBtn;

        //下方进度条
        private LJUIProgressBar bottomProcessBar;

        //上方进度条
        private LJUIProgressBar topProcessBar;

        //魔法物品list
        private LJUIMagicItemList equipScroll;

        //进度百分比
        private LJUILabel processLabel;

        //花费金额
        private LJUILabel costLabel;

        //关闭按钮
        private LJUIButton closeBtn;

        //属性transform
        private Transform propertyTran;

        //武器
        private readonly EquipUIItem[] equipItems = new EquipUIItem[6];

        //减号按钮
        private List<LJUIButton> reduceBtns = new List<LJUIButton>();

        //数量label
        private List<LJUILabel> numberLabels = new List<LJUILabel>();

        //武器属性
        private EquipProperty[] propertyInfos = new EquipProperty[6];

        //当前需要附魔的武器
        private LJDtEquipment curAttachEquip = null;

        //当前物品需要附魔的剩余能量（包括当前履历）
        private int curEnergyAdd = 0;

        //增加的能量
        private int curAddBaseNewEnergy = 0;

        //总的可增加的能量
        private int totalEnergy = 0;

        //能否继续增加物品
        private bool canAdd = true;

        //增加的物品数量
        private int addNum = 0;

        //当前物品升星最大值
        private int curTotalExp = 0;

        //当前物品升星已有的值
        private int curExp = 0;

        //升星百分比
        private float curPercent = 1;

        //当前星级
        private byte curStar = 0;

        //法宝金币
        private LJUIImage goldImage;

        //炼魂进度条背景
        private LJUIImage processBarBackImage;

        //飞向的目标
        private Transform flyTarget;

        //exp 增加提示
        private Transform expAddTran;

        //升星特效
        private Transform starUpTran;

        //当前的heroid
        private int curHeroId = -1;

        //当前聚焦的装备
        private int focusEquipIndex = -1;

        //升星特效list
        private List<Transform> starUpEffects = new List<Transform>();

        //吃自动定时器
        private int timerId = -1;

        //物品列表布局参数
        private float pad = 3.3f;
        /// <summary>
        /// Grid layout values used by AppendEquips to place bag items; these defaults are replaced
        /// by the scroll list's own values when that list is found.
        /// </summary>
        private float wide = 88f;
        private float high = 88f;
        private float leftpad = -54.8f;
        private float toppad = -96.8f;

        /// <summary>
        /// Builds the panel with the given id; every widget lookup is left to IntialValues.
        /// </summary>
        public LJUIPanelAttachMagic(int id)
            : base(id)
        {

        }

        /// <summary>
        /// Binds every widget by its name in the layout and connects the button handlers; each
        /// other method assumes this has run first.
        /// </summary>
        public override void IntialValues()
        {
            nameLabel = FindWidget<LJUILabel>("LJUILabelFightInfo");
            heroSideImage = FindWidget<LJUIImage>("LJUIImageDoorCase");
            heroIconImage = FindWidget<LJUIImage>("LJUIImageHeadPortait");
            equipLabel = FindWidget<LJUILabel>("LJUILabelName");
            addProLabel = FindWidget<LJUILabel>("LJUILabelFigure1");
            strengLabel = FindWidget<LJUILabel>("LJUILabelCantSumUp");
            leftBtn = FindWidget<LJUIButton>("LJUIButtonDrawBack");
            rightBtn = FindWidget<LJUIButton>("LJUIButtonAdvance");
            attachBtn = FindWidget<LJUIButton>("LJUIButtonQive");
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            processLabel = FindWidget<LJUILabel>("LJUILabelLeftProgress22");
            bottomProcessBar = FindWidget<LJUIProgressBar>("LJUIProgressLeft2");
            topProcessBar = FindWidget<LJUIProgressBar>("LJUIProgressLeft1");
            equipScroll = FindWidget<LJUIMagicItemList>("LJUIScrollPanel");
            // Copies the grid layout from the scroll list so that items created here line up with
            // those the list places itself.
            if (equipScroll != null)
            {
                pad = equipScroll.pad;
                wide = equipScroll.wide;
                high = equipScroll.high;
                leftpad = equipScroll.leftpad;
                toppad = equipScroll.toppad;
            }

            propertyTran = FindChild("LJUILabelSumUp", cachedTransform);
            costLabel = FindWidget<LJUILabel>("LJUILabelCostMoney");
            goldImage = FindWidget<LJUIImage>("LJUIImageCoin");
            processBarBackImage = FindWidget<LJUIImage>("LJUIImageLeftBg11");
            flyTarget = FindChild("FlyTarget", cachedTransform);
            expAddTran = FindChild("ExpAdd", cachedTransform);
            starUpTran = FindChild("Tx_Ui_HeroStarUp", cachedTransform);
            // The star-up effect serves only as a template for ShowUpStarsEffect, which copies it
            // for each slot, so the template itself stays hidden.
            UIUtils.SetActive(starUpTran.gameObject, false);

            closeBtn.AddMsgHandler(OnCloseBtnClick);
            attachBtn.AddMsgHandler(OnAttachMagicBtnClick);
            for (int i = 0; i < equipItems.Length; i++)
            {
                equipItems[i] = new EquipUIItem();
                // Slot widgets are named with a one-based suffix, so slot index 0 looks up names
                // ending in 1.
                equipItems[i].EquipIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon" + (i + 1));
                equipItems[i].EquipSide = FindWidget<LJUIImage>("LJUIImageSide" + (i + 1));
                equipItems[i].Black = FindWidget<LJUIImage>("LJUIImageEquipFormwork" + (i + 1));
                equipItems[i].StarBack = FindWidget<LJUIImage>("LJUIImageMap" + (i + 1));
                equipItems[i].Stars = new LJUIImage[5];
                equipItems[i].HalfStars = new LJUIImage[5];
                equipItems[i].EmptyStars = new LJUIImage[5];
                equipItems[i].ItemTran = FindChild("LJUIButtonEquip" + (i + 1), cachedTransform);
                for (int j = 0; j < 5; j++)
                {
                    // Star widget names join the slot number and the star number, so slot 2, star
                    // 3 looks up LJUIImageStar23.
                    equipItems[i].Stars[j] = FindWidget<LJUIImage>("LJUIImageStar" + ((i + 1).ToString()) + ((j + 1).ToString()));
                    equipItems[i].HalfStars[j] = FindWidget<LJUIImage>("LJUIImageHalfStars" + ((i + 1).ToString()) + ((j + 1).ToString()));
                    equipItems[i].EmptyStars[j] = FindWidget<LJUIImage>("LJUIImageLittleStars" + ((i + 1).ToString()) + ((j + 1).ToString()));
                }
                equipItems[i].Btn = FindWidget<LJUIButton>("LJUIButtonEquip" + (i + 1));
                // The button carries its one-based slot number as a string; OnEquipBtnClick parses
                // it back and passes it to FocusEquip as the gear position.
                equipItems[i].Btn.userData = (i + 1).ToString();
                equipItems[i].Btn.AddMsgHandler(OnEquipBtnClick);
            }

            for (int i = 0; i < propertyInfos.Length; i++)
            {
                propertyInfos[i] = new EquipProperty();
                propertyInfos[i].OldPropertyLabel = FindWidget<LJUILabel>("LJUILabelNature" + (i + 1));
                propertyInfos[i].NewPropertyLabel = FindWidget<LJUILabel>("LJUILabelFigure" + (i + 1));
                propertyInfos[i].Tran = FindChild("LJUITabelSum" + (i + 1), cachedTransform);
                // Lays out each attribute row once at start-up; UpdateEquipProperty lays the rows
                // out again when their text changes.
                UIUtils.LayoutChild(propertyInfos[i].Tran);
            }

            leftBtn.AddMsgHandler(OnLeftBtnClick);
            rightBtn.AddMsgHandler(OnRightBtnClick);
        }

        #region eventhandler

        //点击附魔按钮
        private void OnAttachMagicBtnClick(object obj)
        {
            // The panel only raises the event here; any enchant request is left to whoever listens
            // for AttachMagicEvent.
            SendMessage(AttachMagicEvent);
        }

        private void OnCloseBtnClick(object obj)
        {
            // Closes the panel by sending a hide message with this panel's id to the UI target
            // rather than hiding itself directly.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.PanelAttachMagic));
        }

        //向左按钮
        private void OnLeftBtnClick(object obj)
        {
            SendMessage(LeftBtnEvent);
        }

        //向右按钮
        private void OnRightBtnClick(object obj)
        {
            SendMessage(RightBtnEvent);
        }

        //点击武器按钮
        private void OnEquipBtnClick(object obj)
        {
            // The userData set in IntialValues is a one-based slot number, for example 3 for the
            // third slot.
            var btn = (LJUIButton)obj;
            var pos = int.Parse(btn.userData);
            FocusEquip(pos);
            //重新计算角色属性
            SetAttachMagicLevel();
        }

        //聚焦武器
        private void FocusEquip(int pos)
        {
            // pos is one-based and converted straight to the gear position enum, so equipItems is
            // indexed with pos - 1 everywhere below.
            var tpos = (EquipPosEnum) (byte) pos;
            var hero = LJUIDataAttachMagic.Instance.CurHero;
            // Only gear in the Equiped state can be focused; any other state, or an empty
            // slot, clears the focus.
            var equip = hero.Eqipments[tpos];
            //可以附魔
            if ((equip != null) && (equip.EquipState == EquipStateEnum.Equiped))
            {
                //避免重复点击
                if (curAttachEquip != equip)
                {
                    // Publishes the focused gear on the shared attribute data so that other code
                    // working from that data sees the same item.
                    LJUIDataAttachMagicEquipProperty.Instance.CurEquip = equip;
                    UpdateEquipInfo(equip);
                    curAttachEquip = equip;
                    equipScroll.ShowAllItems();
                    SendMessage(EquipClickEvent);

                    //重新排列大小
                    if (curAttachEquip != null)
                    {
                        // Puts each grid label back to the plain bag count, removing the
                        // added/total text left from earlier staging.
                        ResetEquipsNum();
                    }

                    //重置
                    curEnergyAdd = equip.CurMagicExp;
                    // Staging starts from the gear's saved enchant experience, with no energy
                    // added yet.
                    curAddBaseNewEnergy = 0;
                    totalEnergy = equipItems[pos - 1].TotalExpUnderStar;
                    //聚焦物品时改变背景图片索引
                    if (equip.Tab.Quality > 1)
                    {
                        // Star-rated gear (quality above 1) restores the black cover on the
                        // previously focused slot and removes it from this one, so the uncovered
                        // slot marks the focus.
                        if (focusEquipIndex != -1)
                        {
                            equipItems[focusEquipIndex].Black.SetVisible(true);
                        }

                        focusEquipIndex = pos - 1;
                        equipItems[pos - 1].Black.SetVisible(false);
                    }

                    //清空原装备吃的材料
                    ClearAttachEquips();
                    // ClearAttachEquips sets totalEnergy to zero, so the value is set again after
                    // the call; UpdateCurProgress compares against it.
                    totalEnergy = equipItems[pos - 1].TotalExpUnderStar;

                    //自动强灌之后
                    canAdd = !equipItems[pos - 1].IsMax;
                    // ClearAttachEquips also sets canAdd to true, so the flag is taken from the
                    // slot's IsMax only after that call; gear already at its cap cannot take items
                    // and hides the enchant button.
                    if (!canAdd)
                    {
                        attachBtn.Visible = false;
                    }
                    else
                    {
                        attachBtn.Visible = true;
                    }
                }
                else
                {
                    // Clicking the gear that is already focused returns here and leaves staging,
                    // bars and button untouched.
                    return;
                }
            }
            else
            {
                // An empty slot, or gear in any state other than Equiped, drops the focus, hides
                // the grid and the enchant button, and clears the name and attribute rows.
                curAttachEquip = null;
                UpdateEquipInfo(null);

                //属性
                UpdateEquipProperty(null);
                equipScroll.HideAllItems();
                //关闭强灌按钮
                attachBtn.Visible = false;
            }


            // Both paths end by drawing the bars from the slot's cached values; an empty slot
            // whose totals were zeroed by ClearData takes the zero branch.
            UpdateEnergyProcessBar(equipItems[pos - 1]);
        }

        private void ResetEquipsNum()
        {
            // Nothing happens while bag data has not arrived yet.
            if (LJUIDataAttachMagic.Instance.BagItems == null)
            {
                return;
            }

            // Labels exist only for rows created so far, so the loop stops at the first bag item
            // with no label instead of indexing past the list.
            for (int i = 0; i < LJUIDataAttachMagic.Instance.BagItems.Count; i++)
            {
                var item = LJUIDataAttachMagic.Instance.BagItems[i];
                if (i < numberLabels.Count)
                {
                    numberLabels[i].SetText(item.Number.ToString());
                }
                else
                {
                    break;
                }
            }
        }

        private void RefreshEquips()
        {
            // Called after an enchant finishes: staging restarts from the gear's new saved
            // experience, the grid rows are rebound to the current bag contents, and the name and
            // attribute rows are redrawn.
            if (curAttachEquip != null)
            {
                curEnergyAdd = curAttachEquip.CurMagicExp;
                curAddBaseNewEnergy = 0;
                LJUIDataAttachMagic.Instance.addItems.Clear();
                FrefreshEquipAfterAttach();

                UpdateEquipInfo(curAttachEquip);
                UpdateEquipProperty(LJUIDataAttachMagicEquipProperty.Instance);
            }
        }

        private void UpdateEnergyProcessBar(EquipUIItem item)
        {
            // A zero step total is the empty or reset case and takes the branch that clears the
            // bars.
            if (item.TotalExpUnderStar != 0)
            {
                // Fraction of the current step already earned; for example, 70 of 100 gives 0.7
                // and the label 70/100.
                float value = (float) item.CurExpUnderStar/item.TotalExpUnderStar;
                string str = string.Format("{0}/{1}", item.CurExpUnderStar, item.TotalExpUnderStar);
                topProcessBar.SetAdd(true);
                bottomProcessBar.SetAdd(true);
                topProcessBar.SetValue(value);      
                // A full bar on gear that cannot take more shows the keyword text instead of
                // numbers and removes the gold cost.
                if (value >= 1 && !canAdd)
                {
                    processLabel.SetTextByKeyWord("E_C4");
                    costLabel.SetText(string.Empty);
                    goldImage.SetVisible(false);
                }
                else
                {
                    processLabel.SetText(str);
                }                
                // Both bars start at the same value; later staging moves only the bottom bar, so
                // the gap between the two shows what the staged items would add.
                bottomProcessBar.SetValue(value);
            }
            else
            {
                // With no step total, the item grid and enchant button are hidden and both bars
                // are emptied.
                equipScroll.HideAllItems();
                topProcessBar.SetValue(0);
                bottomProcessBar.SetValue(0);
                processLabel.SetText(string.Empty);
                attachBtn.Visible = false;
            }
        }

        #endregion

        public override bool SetData(LJUIData data)
        {
            // The data type decides the work: hero data redraws the hero and slots, bag data
            // rebuilds the grid, attribute data fills the rows, and fresh-equip data follows a
            // finished enchant.
            if (base.SetData(data))
            {
                // Hero data for the hero already shown does no panel work beyond the base call.
                if (data is LJUIDataHero)
                {
                    // curHeroId stays -1 until the first hero arrives, which marks the first fill
                    // of the panel.
                    if (curHeroId == -1)
                    {
                        //初始化
                        IntialUI();
                        UpdateHeroInfo();
                        curHeroId = LJUIDataAttachMagic.Instance.CurHero.Id;
                        SetAttachMagicLevel();
                    }
                    else if (curHeroId != LJUIDataAttachMagic.Instance.CurHero.Id)
                    {
                        // Switching heroes clears every staging value, the focus, and the staged
                        // items, so nothing carries over to the new hero's gear.
                        curHeroId = LJUIDataAttachMagic.Instance.CurHero.Id;

                        UpdateHeroInfo();
                        equipScroll.HideAllItems();
                        curAttachEquip = null;
                        curEnergyAdd = 0;
                        curAddBaseNewEnergy = 0;
                        totalEnergy = 0;
                        addNum = 0;
                        canAdd = true;
                        curTotalExp = 0;
                        curExp = 0;
                        curPercent = 1;
                        curStar = 0;
                        attachBtn.Visible = false;

                        // Bars and labels are reset after UpdateHeroInfo, so this step also clears
                        // any bar drawn while the slots were being redrawn.
                        IntialUI();
                        UpdateEquipInfo(null);
                        UpdateEquipProperty(null);
                        ClearAttachEquips();
                        ResetEquipsNum();
                    }       
                }
                else if (data is LJUIDataAttachMagic)
                {
                    // Bag contents have changed, so the grid is rebuilt.
                    UpdateItemsInfo((LJUIDataAttachMagic)data);
                }
                else if (data is LJUIDataAttachMagicEquipProperty)
                {
                    // New attribute values for the focused gear fill the attribute rows.
                    UpdateEquipProperty((LJUIDataAttachMagicEquipProperty)data);

                }
                else if (data is LJUIDataAttachMagicFreshEquip)
                {
                    //吃完之后不需要清空武器，只需要刷新属性，保证可以继续吃
                    ClearEffects();
                    // Focus is taken again from the shared attribute data so that the refresh
                    // below works on the gear that was just enchanted.
                    curAttachEquip = LJUIDataAttachMagicEquipProperty.Instance.CurEquip;
                    RefreshEquips();
                    // Redrawing the slots after the refresh shows the gear's new saved experience
                    // as stars and updates each slot's IsMax.
                    UpdateHeroEquip();
                    UpdateEquipProperty(LJUIDataAttachMagicEquipProperty.Instance);
                    // Uses curExp and curTotalExp as last set by staging; a full bar removes the
                    // cost display.
                    float percent = (float)curExp / (float)curTotalExp;

                    bottomProcessBar.SetValue(percent);
                    if (percent >= 1)
                    {
                        costLabel.SetText(string.Empty);
                        goldImage.SetVisible(false);
                    }
                    //强灌按钮                   
                    if (equipItems[focusEquipIndex].IsMax)
                    {
                        attachBtn.Visible = false;
                    }
                    else
                    {
                        attachBtn.Visible = true;
                    }

                    //播放升星特效
                    var index = (byte) curAttachEquip.Position;
                    // Position is one-based, so the effect is placed on slot index Position - 1.
                    ShowUpStarsEffect(index - 1);

                    //重新计算角色属性
                    SetAttachMagicLevel();
                }
                return true;
            }
            return false;
        }

        //清理数据
        private void ClearEffects()
        {
            // Removes every star-up effect copied by ShowUpStarsEffect before a new one is added
            // after the next enchant.
            for (int i = 0; i < starUpEffects.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(starUpEffects[i].gameObject);
            }

            starUpEffects.Clear();
        }

        private void IntialUI()
        {
            // Empties the bars and progress text and hides the enchant button, without touching
            // staged items or focus.
            attachBtn.Visible = false;
            topProcessBar.SetValue(0);
            bottomProcessBar.SetValue(0);
            processLabel.SetText(string.Empty);
        }

        //清空所有附魔中的数据
        private void ClearAttachEquips()
        {
            // Drops every staged item from the shared dictionary and lifts the add limit; canAdd
            // and totalEnergy are expected to be set again by the caller.
            LJUIDataAttachMagic.Instance.addItems.Clear();
            canAdd = true;
            totalEnergy = 0;
            // With nothing staged, each minus button in the grid is hidden.
            for (int i = 0; i < reduceBtns.Count; i++)
            {
                reduceBtns[i].Visible = false;
            }
            costLabel.SetText(string.Empty);
            goldImage.SetVisible(false);
            // Zeroes the shared cost together with its label so that the two stay in step.
            LJUIDataAttachMagic.Instance.CurCost = 0;
        }

        //更新英雄头像和姓名
        private void UpdateHeroInfo()
        {
            // Redraws the hero's portrait and name first, then all six gear slots.
            UpdateHeroBaseInfo();
            UpdateHeroEquip();
        }        

        //播放升星特效
        private void ShowUpStarsEffect(int index)
        {
            // Uncovers the slot and copies the hidden template under the slot's transform at its
            // centre and normal scale.
            var itemUI = equipItems[index];
            itemUI.Black.SetVisible(false);
            GameObject effect = UIUtils.CopyObject(starUpTran.gameObject);
            effect.transform.parent = itemUI.ItemTran;
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.zero;
            // The copy is recorded so that ClearEffects can destroy it before the next enchant
            // result.
            starUpEffects.Add(effect.transform);
        }

        //设置角色魔法等级
        private void SetAttachMagicLevel()
        {
            if (canAdd)
            {
                var equip = curAttachEquip;
                if (equip == null)
                {
                    equip = LJUIDataEquip.Instance.equip;
                }

                var energy = curEnergyAdd;
                //最大能量
                int curTotalEnergy = 0;
                int curLeftEnergy = 0;
                float curPercent = 0;
                byte star = 0;
                //获取当前星级和附魔绝对经验
                LJUIUtils.Instance.GetAttachMagicInfoByCurExp(equip.Tab.Quality, energy, out curLeftEnergy, out star,
                                                              out curPercent, out curTotalEnergy);

                var level = (float) star;
                if (curLeftEnergy != 0)
                {
                    level = level - 0.5f;
                }

                level = level < 0 ? 0 : level;
                if (star == 0)
                {
                    star = (byte) 1;
                }

                //星级显示
                int index1 = Mathf.CeilToInt(star);
                LJDtGameMasterTab masterTab = LJUIUtils.Instance.GetGameMasterTab();
            }
        }

        private void UpdateHeroBaseInfo()
        {
            // Shows the hero's icon, name and quality-based border; the name colour comes from the
            // hero's quality.
            var hero = LJUIDataAttachMagic.Instance.CurHero;
            //icon
            heroIconImage.SetIcon(hero.Tab.IconResId);

            //名字
            byte grade = LJUIDataHero.Instance.GetGradeByQuality(hero.Quality);
            if (grade == 0)
            {
                string str = hero.Tab.Name;
                nameLabel.SetTextByKeyWord(hero.Tab.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
            }
            else
            {
                string str = hero.Tab.Name + " +" + grade.ToString();
                nameLabel.SetTextByKeyWord(hero.Tab.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
            }

            //设置上方边框
            heroSideImage.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(hero.Quality));
        }

        private void UpdateHeroEquip()
        {
            // Resets and redraws every slot the hero has gear for; slots without an entry in the
            // hero's gear keep their old look.
            var hero = LJUIDataAttachMagic.Instance.CurHero;
            if (hero != null)
            {
                var equips = hero.Eqipments;
                int index = 0;
                foreach (var pair in equips)
                {
                    // Gear positions are one-based, so a position value of 1 maps to
                    // equipItems[0].
                    index = ((byte) pair.Key) - 1;
                    var equipItem = equipItems[index];
                    if (equipItem == null)
                    {
                        continue;
                    }
                    equipItem.EquipSide.SetSpriteByName("UIBgNewSide");

                    // ClearData drops the slot's stars and cached experience before the new gear's
                    // values are set.
                    equipItem.ClearData();
                    equipItem.CurEquip = pair.Value;
                    //显示物品黑色背景
                    equipItem.Black.SetVisible(true);

                    //有星系统显示星级，无星系统需要隐藏星级背景框
                    if (pair.Value.Tab.Quality > 1)
                    {
                        // Star-rated gear shows one grey outline per quality level plus the star
                        // frame; gear of quality 1 or below shows neither.
                        equipItem.SetMaxStar(pair.Value.Tab.Quality);
                        equipItem.StarBack.SetVisible(true);
                    }
                    else
                    {
                        equipItem.SetMaxStar(0);
                        equipItem.StarBack.SetVisible(false);
                    }

                    //设置icon
                    if (pair.Value.EquipState == EquipStateEnum.CanCreate)
                    {
                        equipItem.EquipIcon.SetIcon(pair.Value.Tab.IconResId);
                        equipItem.EquipIcon.SetGrey(true);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.CanEquip)
                    {
                        equipItem.EquipIcon.SetIcon(pair.Value.Tab.IconResId);
                        equipItem.EquipIcon.SetGrey(true);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.Equiped)
                    {
                        //边框品质
                        equipItem.EquipSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip,
                                                                                                    pair.Value.Tab.Quality));
                        // Only equipped gear gets the quality border, a coloured icon and earned
                        // stars; every other state is drawn as a grey icon.
                        equipItem.EquipIcon.SetIcon(pair.Value.Tab.IconResId);
                        //星级数量
                        equipItem.SetStar(pair.Value.Tab.Quality, pair.Value.CurMagicExp);                        
                        equipItem.EquipIcon.SetGrey(false);
                        //聚焦备注
                        if ((pair.Value.Tab.Quality > 1) && (LJUIDataEquip.Instance.equip.Id == pair.Value.Id) &&
                            (focusEquipIndex== -1))
                        {
                            // The first equipped, star-rated slot holding the gear selected in
                            // LJUIDataEquip is focused while nothing else is; focusEquipIndex is
                            // set first, so FocusEquip covers and then uncovers that same slot and
                            // it ends uncovered.
                            focusEquipIndex = index;
                            FocusEquip(focusEquipIndex + 1);
                        }
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.NoEquip)
                    {                        
                        equipItem.EquipIcon.SetIcon(pair.Value.Tab.IconResId);
                        equipItem.EquipIcon.SetGrey(true);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.ShouldEquip)
                    {
                        equipItem.EquipIcon.SetIcon(pair.Value.Tab.IconResId);
                        equipItem.EquipIcon.SetGrey(true);
                    }
                }
            }
        }

        private void UpdateItemsInfo(LJUIDataAttachMagic data)
        {
            // New bag data drops every staged item and the cost, since staged entries are keyed by
            // grid index and the indices may no longer match.
            data.addItems.Clear();
            costLabel.SetText(string.Empty);
            goldImage.SetVisible(false);            
            equipScroll.HideAllItems();
            InitialProcessValue();
            UpdateEquips(data);
            // UpdateEquipInfo(null) clears the shared attribute list, so the following call finds
            // no rows to show and hides them all.
            UpdateEquipInfo(null);
            UpdateEquipProperty(LJUIDataAttachMagicEquipProperty.Instance);

            //重新计算属性
            SetAttachMagicLevel();
        }

        //初始化进度条的值为0
        private void InitialProcessValue()
        {
            // Empties both bars and the progress text, leaving their visibility alone.
            bottomProcessBar.SetValue(0);
            topProcessBar.SetValue(0);
            processLabel.SetText(string.Empty);
        }

        private void UpdateEquipInfo(LJDtEquipment equip)
        {
            // Shows the gear's name, and shows the bars, gold icon and bar background only for
            // star-rated gear (quality above 1).
            if (equip != null)
            {
                var resName = LJUIUtils.Instance.GetColorByQuality(LJItemTypeEnum.Equip,
                                                                   equip.Tab.Quality);
                equipLabel.SetTextByKeyWord(equip.Tab.Name);

                //显示强灌相关
                if (equip.Tab.Quality > 1)
                {
                    goldImage.SetVisible(true);
                    topProcessBar.Visible = true;
                    bottomProcessBar.Visible = true;
                    processBarBackImage.SetVisible(true);
                }
                else
                {
                    topProcessBar.Visible = false;
                    bottomProcessBar.Visible = false;
                    goldImage.SetVisible(false);
                    processBarBackImage.SetVisible(false);
                }                
            }
            else
            {
                // With no gear, the name and the shared attribute list are cleared and every bar
                // element is hidden.
                equipLabel.SetText(string.Empty);
                LJUIDataAttachMagicEquipProperty.Instance.attrUIInfo.Clear();
                InitialProcessValue();
                goldImage.SetVisible(false);
                processBarBackImage.SetVisible(false);
                topProcessBar.Visible = false;
                bottomProcessBar.Visible = false;
            }
        }

        //update from list
        private void UpdateEquips(LJUIDataAttachMagic data)
        {
            // An empty bag or one not yet loaded still asks the scroll list for zero items instead
            // of rebuilding.
            if (data.BagItems != null && data.BagItems.Count != 0)
            {
                // Any running timer is cleared before the grid is rebuilt, and timerId goes back
                // to -1.
                if (timerId != -1)
                {
                    ClearAllTimer();
                    timerId = -1;
                }
                
                equipScroll.ClearItem();
                reduceBtns.Clear();
                numberLabels.Clear();

                // The shared load task manager is torn down before AppendEquips queues a new team
                // for the rows beyond the first 18.
                LJLoadTaskManager.Instance.Destroy();
                // The grid and both parallel lists were just emptied, so AppendEquips rebuilds
                // them from index 0 and reduceBtns[i] and numberLabels[i] stay matched to
                // BagItems[i].
                AppendEquips(null);
            }
            else
            {
                // Asks the list for zero items, leaving the grid empty.
                equipScroll.CreateItems(0, "LJUIEquip");
            }
        }

        private void FrefreshEquipAfterAttach()
        {
            // Reuses the rows already in the grid after an enchant, rebinding row i to bag item i
            // rather than recreating them.
            var num = equipScroll.GetItemCount();
            List<LJDtBagItem> bagitems = LJUIDataAttachMagic.Instance.BagItems;
            List<int> lastitems = new List<int>();
            reduceBtns.Clear();
            numberLabels.Clear();
            // The parallel lists are rebuilt here in row order so that index i in reduceBtns and
            // numberLabels still means bag item i.
            for (int i = 0; i < num; i++)
            {
                if (i < bagitems.Count)
                {
                    //刷新索引i位置元件
                    LJDtBagItem item = bagitems[i];

                    // Rows are found by the name LJUIEquip followed by their grid index, the same
                    // pattern AppendEquips uses.
                    var itemname = string.Format("{0}{1}", "LJUIEquip", i);
                    LJUIImage itemImg = equipScroll.FindWidget<LJUIImage>(itemname, "LJUIImageEquipIcon");
                    LJUIImage itemUnderImg = equipScroll.FindWidget<LJUIImage>(itemname, "LJUIImageEquipSide");
                    LJUILabel itemLabel = equipScroll.FindWidget<LJUILabel>(itemname, "LJUILabelEquipSum");
                    LJUIButton addbtn = equipScroll.FindWidget<LJUIButton>(itemname, "LJUIButtonSelectEquip");
                    LJUIImage chipIcon = equipScroll.FindWidget<LJUIImage>(itemname, "LJUIImageChipIcon");
                    addbtn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                    addbtn.userData = i.ToString();
                    // Old handlers are removed before new ones are added, so a rebound row does
                    // not fire the same handler twice.
                    addbtn.ClearMessage();

                    addbtn.AddMsgHandler(OnAddBtnClick);
                    LJUIButton subbtn = equipScroll.FindWidget<LJUIButton>(itemname, "LJUIButtonCut");
                    subbtn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                    subbtn.userData = i.ToString();
                    subbtn.ClearMessage();
                    subbtn.AddMsgHandler(OnReduceBtnClick);
                    // Each minus button starts hidden because nothing is staged after an enchant;
                    // OnAddBtnClick shows it again.
                    subbtn.Visible = false;
                    reduceBtns.Add(subbtn);
                    numberLabels.Add(itemLabel);

                    //显示情况
                    itemImg.SetIcon(item.iconResId);
                    //碎片显示标志
                    if (item.ResType == LJItemTypeEnum.Frag || item.ResType == LJItemTypeEnum.HeroFrag)
                    {
                        chipIcon.SetVisible(true);
                    }
                    else
                    {
                        chipIcon.SetVisible(false);
                    }

                    itemUnderImg.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(item.ResType, (byte) item.Quality));
                    itemLabel.SetText(item.Number.ToString());
                }
                else
                {
                    lastitems.Add(i);
                }
            }

            // Rows past the end of the smaller bag are deleted from the highest index down; with
            // 10 rows and 8 bag items, row 9 goes before row 8.
            for (int i = lastitems.Count - 1; i >= 0; i--)
            {
                equipScroll.DeleteItem(lastitems[i]);
            }
        }

        private void AppendEquips(object obj)
        {
            // With no bag data the grid stays empty and no load team is built.
            if (LJUIDataAttachMagic.Instance.BagItems == null)
            {
                return;
            }

            // The first 18 items (two rows of nine) are created at once, and the rest are handed
            // to a load team below.
            float firestPageItemCount = 18;
            for (int i = 0; i < firestPageItemCount; i++)
            {
                if (i >= LJUIDataAttachMagic.Instance.BagItems.Count)
                {
                    return;
                }
                // The grid has nine columns; item 10 falls in row 1, column 1.
                int row = i/9;
                int colum = i%9;

                //floor 0是第一行
                Vector3 local = new Vector3(colum*wide + wide/2 + colum*pad + pad + leftpad,
                                                -row*high - high/2 - row*pad - pad + toppad, 0);

                LJDtBagItem item = LJUIDataAttachMagic.Instance.BagItems[i];

                // The list names each appended row LJUIEquip followed by its index, which the
                // lookups below depend on.
                equipScroll.AppendItem("LJUIEquip", local, -1);

                var itemName = string.Format("{0}{1}", "LJUIEquip", i);
                LJUIImage itemImg = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageEquipIcon");
                LJUIImage itemUnderImg = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageEquipSide");
                LJUILabel itemLabel = equipScroll.FindWidget<LJUILabel>(itemName, "LJUILabelEquipSum");
                LJUIButton addbtn = equipScroll.FindWidget<LJUIButton>(itemName, "LJUIButtonSelectEquip");
                LJUIImage chipIcon = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon");
                //是碎片显示标志
                if (item.ResType == LJItemTypeEnum.Frag)
                {
                    LJUIImage chip = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon");

                    chip.SetVisible(true);
                }
                // Plus and minus buttons use the same operate type and carry the bag index as
                // userData so that the handlers can find the item and its staged entry.
                addbtn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                addbtn.userData = i.ToString();
                addbtn.AddMsgHandler(OnAddBtnClick);
                LJUIButton subbtn = equipScroll.FindWidget<LJUIButton>(itemName, "LJUIButtonCut");
                subbtn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                subbtn.userData = i.ToString();
                subbtn.AddMsgHandler(OnReduceBtnClick);
                subbtn.Visible = false;
                // The minus button and count label are appended in item order, keeping both lists
                // indexed the same way as BagItems.
                reduceBtns.Add(subbtn);
                numberLabels.Add(itemLabel);

                //显示情况
                itemImg.SetIcon(item.iconResId);
                //碎片显示标志
                if (item.ResType == LJItemTypeEnum.Frag || item.ResType == LJItemTypeEnum.HeroFrag)
                {
                    chipIcon.SetVisible(true);
                }
                else
                {
                    chipIcon.SetVisible(false);
                }

                itemUnderImg.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(item.ResType, (byte) item.Quality));
                itemLabel.SetText(item.Number.ToString());
            }

            // The team takes the same bag list, grid and parallel lists plus both button handlers,
            // so that rows it creates later behave like the first 18.
            LJLoadTaskTeam team = new LJLoadMagicTaskTeam(LJUIDataAttachMagic.Instance.BagItems, equipScroll, reduceBtns, numberLabels, OnAddBtnClick, OnReduceBtnClick);

            // With the default field values, item 10 lands at x = 88 + 44 + 3.3 + 3.3 - 54.8 =
            // 83.8 and y = -88 - 44 - 3.3 - 3.3 - 96.8 = -235.4; later items use the same formula.
            for (int i = 18; i < LJUIDataAttachMagic.Instance.BagItems.Count; i++)
            {
                int row = i/9;
                int colum = i%9;
                //floor 0是第一行
                Vector3 local = new Vector3(colum*wide + wide/2 + colum*pad + pad + leftpad,
                                            -row*high - high/2 - row*pad - pad + toppad, 0);
                // Each task gets its place in the team (i - 18), its bag index i and its grid
                // position.
                LJLoadTask task = new LJLoadMagicTask(i - 18, i, local, team);
                team.AddTask(task);
            }


            // A bag of exactly 18 items leaves the team empty, and the manager is given nothing.
            if (team.TaskCount > 0)
            {
                LJLoadTaskManager.Instance.AddTaskTeam(team);
            }
            else
            {
                team = null;
            }
        }

        //添加按钮
        private void OnAddBtnClick(object obj)
        {
            // Staging stops once the focused gear has reached its cap or when no gear can take
            // items.
            if (!canAdd)
            {
                return;
            }

            var btn = (LJUIButton)obj;
            // The button's userData is the bag index set when the row was bound.
            var index = int.Parse(btn.userData);
            var item = LJUIDataAttachMagic.Instance.BagItems[index];
            //addnum最大为num，num为背包中物品数量
            ushort addEnergy = 0;

            AddItemInfo info = null;
            //已经吃过这个卡片
            if (LJUIDataAttachMagic.Instance.addItems.ContainsKey(index))
            {
                // AddItemInfo keeps, per bag index, how many items are staged (AddCount), how many
                // remain in the bag (Num), and the energy of one item.
                info = LJUIDataAttachMagic.Instance.addItems[index];
                // Every copy of this item is already staged, so the click has no effect.
                if (info.Num == 0)
                {
                    return;
                }
                addEnergy = info.Energy;
                info.AddCount++;
                info.Num--;
            }
            else
            {
                //物品tab
                LJDtEquipTab etab = LJUIUtils.Instance.GetEquipTab(item.ItemId);
                // Energy per item comes from the gear table when the id is gear, otherwise from
                // the item table, and stays 0 when neither has the id.
                LJDtPItemTab itab = LJUIUtils.Instance.GetItemTab(item.ItemId);
                if (etab != null)
                {
                    addEnergy = etab.EnhanceEnergy;
                }
                else if (itab != null)
                {
                    addEnergy = itab.EnhanceEnergy;
                }

                //未吃过物品
                info = new AddItemInfo();
                info.Index = index;
                info.AddCount++;
                // The first staged copy leaves Num one below the bag count, so a stack of 5 gives
                // Num 4 and AddCount 1.
                info.Num = item.Number;
                info.Num--;
                info.ItemId = item.ItemId;
                info.Energy = addEnergy;

                //添加到list
                LJUIDataAttachMagic.Instance.addItems.Add(index, info);
            }

            int energy = 0;
            int totalEnergy = 0;
            //判断是否可以添加   小于等于当前装备最大值
            canAdd = GetEquipCurTotalEnergy(curEnergyAdd, out totalEnergy, out energy);
            //达到等级上限
            if (!canAdd)
            {
                // The gear was already at its cap before this item, so the count change is undone;
                // the entry stays in addItems with its counts restored.
                SetFullEnergy();
                info.AddCount--;
                info.Num++;
            }
            else
            {

                //添加
                curEnergyAdd += addEnergy;
                // Tracks the staged energy apart from the gear's saved experience; UpdateCost
                // depends on both totals.
                curAddBaseNewEnergy += addEnergy;
                bottomProcessBar.SetAdd(true);

                //消耗，可以循环吃
                canAdd = GetEquipCurTotalEnergy(curEnergyAdd, out totalEnergy, out energy);
                // The check runs again after adding, so the item that crosses the cap is still
                // kept and only further clicks are blocked; for example, 80 saved experience plus
                // 30 reaches 110 against a cap of 100, and this item stays staged.
                if (!canAdd)
                {
                    SetFullEnergy();
                }
                // The step total and the amount still missing from the helper give the bar's
                // numerator: a total of 100 with 30 missing makes curExp 70.
                curTotalExp = totalEnergy;
                curExp = curTotalExp - energy;
                // Once anything is staged, the minus button is shown so that the item can be taken
                // back.
                reduceBtns[index].Visible = true;

                //更新进度条
                UpdateCurProgress();
                //播放飞行特效和增加经验特效
                ShowFlyEffect(index, addEnergy);
                SetAttachMagicLevel();
            }

            if (info != null)
            {
                // The label shows staged over the original stack, for example 1/5 after one of
                // five is staged.
                numberLabels[index].SetText(info.AddCount + "/" + (info.Num + info.AddCount));
            }

            //更新消耗
            UpdateCost();
            // The attribute rows are refreshed after the cost, using the new curEnergyAdd.
            UpdateAddProperty();
            //重新计算属性
            SetAttachMagicLevel();
        }

        //播放飞行效果
        private void ShowFlyEffect(int index, ushort addExp)
        {
            //添加飞
            var showItem = equipScroll.GetChild(index, "ShowItem");
            if (showItem != null)
            {
                // The flying copy is parented to the SlotPanel next to this panel so that it can
                // move outside the scroll list's area.
                Transform parent = cachedTransform.parent.Find("SlotPanel");
                GameObject newItem = UIUtils.CopyObject(showItem);
                newItem.transform.parent = parent;
                Vector3 end = flyTarget.transform.position;
                // Start and end are converted into the parent's local space because the tween
                // moves the object's local position.
                end = parent.transform.InverseTransformPoint(end);
                Vector3 start = parent.transform.InverseTransformPoint(newItem.transform.position);


                UITweenPositionAndAlpha tween = newItem.AddComponent<UITweenPositionAndAlpha>();
                tween.IsAlphaTween = true;
                tween.IsScaleTween = true;
                // The item copy fades and shrinks as it moves from the grid to the fly target, and
                // OnFlyEffectDone destroys it when the tween ends.
                tween.SetTweenPosition(start, end, 700);
                tween.Play();
                tween.AddMessageListener(this, OnFlyEffectDone);
            }

            //增加数字飞
            Transform expUpText = UIUtils.CopyObject(expAddTran.gameObject).transform;

            UITweenPositionAndAlpha numTween = expUpText.gameObject.AddComponent<UITweenPositionAndAlpha>();
            UILabel numLabel = expUpText.GetComponent<UILabel>();
            numLabel.text = addExp.ToString();
            numTween.IsAlphaTween = true;
            numTween.IsScaleTween = false;
            // A copy of the experience label shows the energy just added and rises a short
            // distance at a fixed position while fading.
            numTween.SetTweenPosition(new Vector3(-114, -248, 0), new Vector3(-114, -217, 0), 50);
            numTween.SetTweenAlpha(1f, 0.8f);
            // Both tweens report to OnFlyEffectDone, which destroys the copy that finished.
            numTween.AddMessageListener(this, OnFlyEffectDone);
            numTween.Play();
        }

        //飞行特效结束
        private void OnFlyEffectDone(object obj)
        {
            // The listener receives the finished tween and destroys its whole object, so every
            // flying copy is removed after one play.
            UITweenPositionAndAlpha tween = (UITweenPositionAndAlpha)obj;
            if (tween != null)
            {
                // DestroyImmediate removes the copy at once instead of at the end of the frame.
                UnityEngine.Object.DestroyImmediate(tween.gameObject);
            }
        }

        //减号按钮
        private void OnReduceBtnClick(object obj)
        {
            var btn = (LJUIButton)obj;
            var index = int.Parse(btn.userData);
            // Only staged items can be taken back; the minus button is hidden whenever nothing of
            // that item is staged.
            if (LJUIDataAttachMagic.Instance.addItems.ContainsKey(index))
            {
                var info = LJUIDataAttachMagic.Instance.addItems[index];
                info.AddCount--;
                info.Num++;
                //计算属性
                curEnergyAdd -= info.Energy;
                curAddBaseNewEnergy -= info.Energy;
                int energy = 0;
                int totalenergy = 0;
                //判断是否可以添加   小于等于当前装备最大值
                canAdd = GetEquipCurTotalEnergy(curEnergyAdd, out totalenergy, out energy);
                curTotalExp = totalenergy;
                curExp = totalenergy - energy;

                // The last staged copy being removed hides the minus button again.
                if (info.AddCount == 0)
                {
                    reduceBtns[index].Visible = false;
                }
                if (info != null)
                {
                    // With nothing staged the label goes back to the plain bag count; otherwise it
                    // shows staged/original, for example 2/5 becoming 1/5.
                    if (info.AddCount == 0)
                    {
                        numberLabels[index].SetText(info.Num.ToString());
                    }
                    else
                    {
                        numberLabels[index].SetText(info.AddCount + "/" + (info.Num + info.AddCount));
                    }
                }
                // The cap is checked again above, so removing an item can let adding start again
                // after the limit was reached.
                bottomProcessBar.SetAdd(false);
                //进度条
                UpdateCurProgress();
                //消耗
                UpdateCost();
                UpdateAddProperty();
                SetAttachMagicLevel();
            }
        }

        /// <summary>
        /// 是否已经到达当前装备精英等级cap
        /// </summary>
        /// <param name="curExp">装备获得的经验值</param>
        /// <param name="totalExp">装备最大的经验值</param>
        /// <param name="curLeftExp">当前等级距下一等级剩余经验值</param>
        /// <returns></returns>
        private bool GetEquipCurTotalEnergy(int curExp, out int totalExp, out int curLeftExp)
        {
            // With no focused gear there is nothing to check, so the result is true with all
            // outputs zero.
            bool result = true;
            curLeftExp = 0;
            totalExp = 0;
            if (curAttachEquip != null)
            {
                // Besides the outputs, this call writes the curStar and curPercent fields;
                // UpdateCost reads curPercent.
                result = LJUIUtils.Instance.GetAttachMagicInfoByCurExp(curAttachEquip.Tab.Quality, curExp,
                                                                       out curLeftExp, out curStar, out curPercent,
                                                                       out totalExp);
            }
            return result;

        }

        private void UpdateCurProgress()
        {
            // The bottom bar shows experience within the current step after staging; for example,
            // curExp 70 of curTotalExp 100 draws 0.7.
            var percent = (float)curExp / curTotalExp;
            bottomProcessBar.SetValue(percent);
            if (percent >= 1f && !canAdd)
            {
                processLabel.SetTextByKeyWord("E_C4");
                costLabel.SetText(string.Empty);
                goldImage.SetVisible(false);
            }
            else
            {
                processLabel.SetText(string.Format("{0}/{1}", curExp, curTotalExp));
            }

            // totalEnergy is the focused slot's step total from FocusEquip; once the running total
            // exceeds it, the top bar is hidden.
            if (curEnergyAdd > totalEnergy)
            {
                topProcessBar.Visible = false;
            }
            else
            {
                topProcessBar.Visible = true;
            }

        }

        private void SetFullEnergy()
        {
            // Shows the bar as full with the keyword text and removes the gold cost, since nothing
            // more can be staged.
            bottomProcessBar.SetValue(1);
            processLabel.SetTextByKeyWord("E_C4");
            costLabel.SetText(string.Empty);
            goldImage.SetVisible(false);
        }

        private void UpdateCost()
        {
            // The shared cost is cleared first so that it reads 0 whenever no gear is focused.
            LJUIDataAttachMagic.Instance.CurCost = 0;
            if (curAttachEquip != null)
            {
                //计算当前经验百分比
                var progress = (float)curExp / curTotalExp;
                //当前百分比折合几级
                var curStar = progress * curPercent / 100;

                // The helper is run once for the saved experience alone and once for saved plus
                // staged energy, and the difference is the cost of the staged items; if it returns
                // 200 and 260, the cost is 60.
                var cost = (int) LJUIUtils.Instance.CalculateMagicAttrAdd(curAttachEquip.Tab.Quality, curEnergyAdd - curAddBaseNewEnergy, curAttachEquip.Tab.EnhanceSpend);
                var totalCost = (int) LJUIUtils.Instance.CalculateMagicAttrAdd(curAttachEquip.Tab.Quality, curEnergyAdd, curAttachEquip.Tab.EnhanceSpend);
                LJUIDataAttachMagic.Instance.CurCost = totalCost - cost;
                costLabel.SetText(LJUIDataAttachMagic.Instance.CurCost.ToString());
                goldImage.SetVisible(true);
            }
            else
            {
                costLabel.SetText(string.Empty);
                goldImage.SetVisible(false);
            }
        }

        private void UpdateEquipProperty(LJUIDataAttachMagicEquipProperty data)
        {
            //当前属性
            if (data != null)
            {
                // Fills one row per attribute in the shared list, up to six rows, and hides the
                // rows left over.
                var list = data.attrUIInfo;
                for (int i = 0; i < propertyInfos.Length; i++)
                {
                    var info = propertyInfos[i];
                    if (i < list.Count)
                    {
                        var strenUIInfo = list[i];
                        info.OldPropertyLabel.SetVisible(true);
                        info.NewPropertyLabel.SetVisible(true);
                        info.OldPropertyLabel.SetText(strenUIInfo.OldAttr);
                        info.NewPropertyLabel.SetText(strenUIInfo.NewAttr);
                        UIUtils.LayoutChild(info.Tran);
                    }
                    else
                    {
                        info.OldPropertyLabel.SetVisible(false);
                        info.NewPropertyLabel.SetVisible(false);
                    }
                }
                // Relays out the whole attribute block once every row has its text.
                UIUtils.LayoutChild(propertyTran, true);
            }
            else
            {
                for (int i = 0; i < propertyInfos.Length; i++)
                {
                    var info = propertyInfos[i];
                    info.OldPropertyLabel.SetVisible(false);
                    info.NewPropertyLabel.SetVisible(false);
                }
            }
            //强灌提示
            if (strengLabel != null)
            {
                // The hint is shown only when the focused gear has no star system (quality 1 or
                // below).
                if (curAttachEquip != null && curAttachEquip.Tab.Quality <= 1)
                {
                    strengLabel.SetVisible(true);
                }
                else
                {
                    strengLabel.SetVisible(false);
                }
            }
        }

        private void UpdateAddProperty()
        {
            // Recomputes only the new-value label of each row from the running curEnergyAdd,
            // leaving the current-value label as it was.
            if (curAttachEquip != null)
            {
                var list = LJUIDataAttachMagicEquipProperty.Instance.attrUIInfo;
                for (int i = 0; i < propertyInfos.Length; i++)
                {
                    var info = propertyInfos[i];
                    if (i < list.Count)
                    {
                        var strenUIInfo = list[i];
                        float oldAttr = strenUIInfo.TotalAdd;
                        // Each attribute's gain comes from the gear's enhance value for that
                        // attribute's key, scaled for the gear's quality and the running energy.
                        float newAttr = LJUIUtils.Instance.CalculateMagicAttrAdd(curAttachEquip.Tab.Quality, curEnergyAdd, curAttachEquip.Tab.EnhanceAttr[strenUIInfo.OrginalKey]);
                        var newAttrStr = string.Empty;
                        // A zero gain leaves the label empty instead of showing +0.
                        if (newAttr != 0)
                        {
                            newAttrStr = string.Format("+{0}", LJUIUtils.Instance.GetFloatPotOne(newAttr, 0.1f));
                        }
                        info.NewPropertyLabel.SetText(newAttrStr);
                        info.NewPropertyLabel.SetVisible(true);
                    }
                    else
                    {
                        info.NewPropertyLabel.SetVisible(false);
                    }
                }
                UIUtils.LayoutChild(propertyTran);
            }
        }

        /// <summary>
        /// Stars are hidden on every show and drawn again from the gear each slot already holds;
        /// they are also redrawn when the hero data redraws the slots.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // Stars are redrawn only for slots that already hold equipped gear, before the base
            // class shows the panel.
            for (int i = 0; i < equipItems.Length; i++)
            {
                equipItems[i].HideAllStar();
                var slotEquip = equipItems[i].CurEquip;
                if (slotEquip != null && slotEquip.EquipState == EquipStateEnum.Equiped)
                {
                    equipItems[i].SetStar(slotEquip.Tab.Quality, slotEquip.CurMagicExp);
                }
            }
            return base.Show(arg);
        }

        public override void Destroy()
        {
            // Drops the panel's references to its widgets and empties the lists that point into
            // the grid.
            nameLabel = null;
            heroSideImage = null;
            heroIconImage = null;
            equipLabel = null;
            addProLabel = null;
            strengLabel = null;
            leftBtn = null;
            rightBtn = null;
            attachBtn = null;
            bottomProcessBar = null;
            topProcessBar = null;
            equipScroll = null;
            processLabel = null;
            costLabel = null;
            reduceBtns.Clear();
            numberLabels.Clear();
            closeBtn = null;
            goldImage = null;
            processBarBackImage = null;
            starUpEffects.Clear();
        }
    }
}
