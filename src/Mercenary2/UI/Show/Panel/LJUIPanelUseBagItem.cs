/*
 * Shows the summoned heroes as rows of a scroll list and animates the row of whichever hero a bag
 * item is used on. SetData passes an LJUIDataHeroList to UpdateHeroList, which clears the list and
 * calls UpdateHeros. UpdateHeros fills one row per hero and caches that row's widgets in a
 * HeroWrapper. A click stores the row index in the shared LJUIDataUseBagItem.Instance and sends
 * HeroClickEvent. OnExpUpdate then redraws that row from heroInfos at the same index. OnUpdate
 * keeps nowTime and pressTime in the shared data current while a button is held.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;

using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelUseBagItem : LJUIPanel
    {
        /// <summary>
        /// Caches the widgets of one hero row so OnExpUpdate can change them without looking them
        /// up again.
        /// </summary>
        public class HeroWrapper
        {
            public LJUILabel labelLevelFont;
            public LJUIProgressBar proBar;
            public LJUILabel levelLabel;
            public LJUILabel labelExpFull;
            public LJUIImage imageExpFull;
            public LJUIImage imageForeground;
            public LJUIImage imageForegroundFull;
            public GameObject goHeroLeveUp;

            /// <summary>
            /// Only the three image widgets are destroyed; the labels, progress bar and effect
            /// object are just dereferenced. Since every field ends up null, calling Release a
            /// second time does nothing more.
            /// </summary>
            public void Release()
            {
                labelLevelFont = null;
                proBar = null;
                levelLabel = null;
                labelExpFull = null;
                if (imageExpFull != null)
                {
                    imageExpFull.Destroy();
                    imageExpFull = null;
                }
                if (imageForeground != null)
                {
                    imageForeground.Destroy();
                    imageForeground = null;
                }
                if (imageForegroundFull != null)
                {
                    imageForegroundFull.Destroy();
                    imageForegroundFull = null;
                }
                goHeroLeveUp = null;
            }
        }

        /// <summary>
        /// Message names sent through SendMessage for listeners of this panel.
        /// </summary>
        public const string HeroClickEvent = "HeroClickEvent";
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";

        LJUIScrollist scrollList;
        LJUISound levelUpSound;
        LJUISound useSound;
        /// <summary>
        /// Index i holds the wrapper of row "LJUIButtonHeroList"+i, which is also index i of heros
        /// and of LJUIDataUseBagItem.Instance.heroInfos.
        /// </summary>
        List<HeroWrapper> listHeroWrapper;

        /// <summary>
        /// Points at the wrapper in listHeroWrapper that OnExpUpdate last touched; its second
        /// Release in Destroy is harmless because the first one nulled its fields.
        /// </summary>
        HeroWrapper heroWrapper;
        List<LJDtHero> heros;
        LJUIButton closeBtn;
        /// <summary>
        /// Last clicked hero button, polled every frame by OnUpdate to measure how long it is held.
        /// </summary>
        LJUIButton btnClickNow;

        public LJUIPanelUseBagItem(int id)
            : base(id)
        {

        }

        public override void IntialValues() 
        {
            scrollList = FindWidget<LJUIScrollist>("LJUIScrollPanelLevelUp");
            levelUpSound = FindWidget<LJUISound>("LJUIUpSound");
            useSound= FindWidget<LJUISound>("LJUISound");

            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            closeBtn.AddMsgHandler(OnCloseBtnClick);

            // Starts the scroll list with zero items of the row template; UpdateHeros creates the
            // real rows later.
            scrollList.CreateItems(0, "LJUIButtonHeroList");

            // Must exist before SetData reaches UpdateHeros, which clears and refills it.
            listHeroWrapper = new List<HeroWrapper>();
        }

        void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            return true;
        }

        public override void Destroy() 
        {
            // While the scale animation is unfinished, teardown is only flagged through
            // delayDestroy and nothing is released on this call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            scrollList = null;
            levelUpSound = null;
            useSound = null;
            if (listHeroWrapper != null)
            {
                // Each wrapper destroys its images before the list itself is dropped.
                for (int i = 0; i < listHeroWrapper.Count; i++)
                {
                    listHeroWrapper[i].Release();
                    listHeroWrapper[i] = null;
                }

                listHeroWrapper.Clear();
                listHeroWrapper = null;
            }

            if (heroWrapper != null)
            {
                heroWrapper.Release();
                heroWrapper = null;
            }

            heros = null;
            closeBtn = null;

            base.Destroy();
        }

        void UpdateHeros(LJUIDataHeroList data)
        {
            // heros is stored even when the method then returns early. With no heroes, no rows or
            // wrappers are built.
            heros = data.summonheros;
            if (scrollList == null)
            {
                return;
            }

            if (heros.Count == 0)
            {
                return;
            }

            // Rows are named "LJUIButtonHeroList" plus their index. Each lookup below gives the
            // row name first and then the child name.
            scrollList.CreateItems(heros.Count, "LJUIButtonHeroList");
            listHeroWrapper.Clear(); 
            int idx = 0;
            foreach (LJDtHero data1 in heros)
            {
                HeroWrapper heroWrap = new HeroWrapper();
                
                LJUIButton btn = scrollList.FindWidget<LJUIButton>("LJUIButtonHeroList"+idx, "LJUIButtonHeroList"+idx);
                btn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                // The row index travels as a string and is parsed back in OnHeroBtnClick.
                btn.userData = idx.ToString();
                btn.AddMsgHandler(OnHeroBtnClick);

                LJUIImage imageHeadIcon = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList"+idx, "LJUIImageHeroIcon");
                imageHeadIcon.SetIcon(data1.Tab.IconResId);

                LJUIImage imageQualitySide = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList"+idx, "LJUIImageQualityGray");
                imageQualitySide.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(data1.Quality));

                // Star widgets are named "1LJUIImageStar" to "5LJUIImageStar", and star k is shown
                // when k <= Star, so Star 3 shows the first three. A star missing from the row is
                // skipped.
                for (int starIdx = 0; starIdx < 5; starIdx++)
                {
                    LJUIImage imageStar = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList"+idx, (starIdx + 1).ToString() + "LJUIImageStar");
                    if (imageStar == null)
                    {
                        continue;
                    }

                    if (starIdx + 1 <= (byte)data1.Star)
                    {
                        imageStar.SetVisible(true);
                    }
                    else
                    {
                        imageStar.SetVisible(false);
                    }
                }

                LJUILabel labelHero = scrollList.FindWidget<LJUILabel>("LJUIButtonHeroList" + idx, "LJUILabelHeroName");
                // Grade 0 shows the name alone; otherwise " +grade" is appended, so grade 2 gives
                // "Name +2". Both use the color for the hero's quality.
                byte grade = LJUIDataHero.Instance.GetGradeByQuality(data1.Quality);
                if (grade == 0)
                {
                    labelHero.SetTextByKeyWord(data1.Tab.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality(data1.Quality));
                }
                else
                {
                    labelHero.SetTextByKeyWord(data1.Tab.Name, " +" + grade.ToString(), LJUIUtils.Instance.GetQualityColorByQuality(data1.Quality));
                }

                LJUILabel labelLevelFont = scrollList.FindWidget<LJUILabel>("LJUIButtonHeroList" + idx, "LJUILabelLevelFont");
                // Reads heroInfos at the same index as heros, so heroInfos needs at least as many
                // entries. A use count of 0 hides the counter; 3 shows "x3".
                if (LJUIDataUseBagItem.Instance.heroInfos[idx].UseTimes == 0)
                {
                    labelLevelFont.Visible = false;
                }
                else
                {
                    labelLevelFont.SetText("x" + LJUIDataUseBagItem.Instance.heroInfos[idx].UseTimes,0);
                    labelLevelFont.Visible = true;
                }

                LJUILabel labelLevel = scrollList.FindWidget<LJUILabel>("LJUIButtonHeroList" + idx, "LJUILabelLevelInfo");
                labelLevel.SetText(data1.Level.ToString(),0);

                LJUIImage imageBrains = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList" + idx, "LJUIImageBrains");
                LJUIImage imageStrength = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList" + idx, "LJUIImageStrength");
                LJUIImage imageQuick = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList" + idx, "LJUIImageQuick");
                // Profession 3 shows the brains icon, 1 shows strength and 2 shows quick. Any
                // other value leaves all three as the row template had them.
                if (data1.Tab.Profession == 3)
                {
                    imageBrains.SetVisible(true);
                    imageStrength.SetVisible(false);
                    imageQuick.SetVisible(false);
                }
                else if (data1.Tab.Profession == 1)
                {
                    imageBrains.SetVisible(false);
                    imageStrength.SetVisible(true);
                    imageQuick.SetVisible(false);
                }
                else if (data1.Tab.Profession == 2)
                {
                    imageBrains.SetVisible(false);
                    imageStrength.SetVisible(false);
                    imageQuick.SetVisible(true);
                }

                LJUIProgressBar proBar = scrollList.FindWidget<LJUIProgressBar>("LJUIButtonHeroList" + idx, "LJUIProgressHeroNoGain3");
                // Float division gives the fraction of the level filled, for example Exp 50 of
                // LevelMaxExp 200 gives 0.25.
                float pro = (float)data1.Exp / (float)data1.LevelMaxExp;
                proBar.SetValue(pro);
                proBar.SetAdd(true);

                LJUILabel labelExpFull = scrollList.FindWidget<LJUILabel>("LJUIButtonHeroList" + idx, "LJUILabelExpFull");
                LJUIImage imageExpFull = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList" + idx, "LJUIImageExpFull");
                LJUIImage imageForeground = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList" + idx, "LJUIImageForeground3");
                LJUIImage imageForegroundFull = scrollList.FindWidget<LJUIImage>("LJUIButtonHeroList" + idx, "LJUIImageForegroundFull");
                // The full-experience look is used only when the heroInfos level equals
                // heroMaxLevel and NowExp equals MaxExp. It swaps the normal foreground for the
                // full one and shows the full label and image.
                if (LJUIDataUseBagItem.Instance.heroMaxLevel == LJUIDataUseBagItem.Instance.heroInfos[idx].Level && LJUIDataUseBagItem.Instance.heroInfos[idx].NowExp == LJUIDataUseBagItem.Instance.heroInfos[idx].MaxExp)
                {
                    imageForeground.Visible = false;
                    imageForegroundFull.Visible = true;
                    labelExpFull.Visible = true;
                    imageExpFull.Visible = true;
                }
                else
                {
                    imageForeground.Visible = true;
                    imageForegroundFull.Visible = false;
                    labelExpFull.Visible = false;
                    imageExpFull.Visible = false;
                }

                heroWrap.imageExpFull = imageExpFull;
                heroWrap.imageForeground = imageForeground;
                heroWrap.imageForegroundFull = imageForegroundFull;
                heroWrap.labelExpFull = labelExpFull; 
                heroWrap.labelLevelFont = labelLevelFont;
                heroWrap.levelLabel = labelLevel;
                heroWrap.proBar = proBar; 
                 
                // Finds the level-up effect under this row's transform and keeps it inactive until
                // OnExpUpdate plays it.
                Transform TFHero = FindChild("LJUIButtonHeroList" + idx, cachedTransform, false); 
                Transform TF = FindChild("Tx_Ui_HeroLvUp", TFHero, false);
                heroWrap.goHeroLeveUp = TF.gameObject;
                UIUtils.SetActive(heroWrap.goHeroLeveUp, false);
               
                listHeroWrapper.Add(heroWrap);
                idx++;
            }
        }

        void UpdateHeroList(LJUIDataHeroList data)
        {
            if (scrollList == null)
            {
                return;
            }

            // Old rows are cleared first, the new ones built, and then the layout is refreshed so
            // the scroll list positions the rows just created.
            scrollList.ClearItem();
            UpdateHeros(data);
            scrollList.RefreshLayout();
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                // Only hero-list data rebuilds the rows; other data the base accepts still returns
                // true without any change here.
                if (data is LJUIDataHeroList)
                {
                    UpdateHeroList((LJUIDataHeroList)data);
                }

                return true;
            }

            return false;
        }

        public void OnExpUpdate()
        {
            // A negative clickIndex means no hero has been chosen yet, so nothing is redrawn.
            if (LJUIDataUseBagItem.Instance.clickIndex < 0)
            {
                return;
            }
            
            // The row's wrapper is looked up by the index the click stored; listHeroWrapper must
            // therefore still match the rows that were clicked.
            heroWrapper = listHeroWrapper[LJUIDataUseBagItem.Instance.clickIndex];

            if (LJUIDataUseBagItem.Instance.levelUp)
            {
                if (levelUpSound != null)
                {
                    levelUpSound.Play();
                }
                // The flag is cleared so the next update plays the use sound unless a new level-up
                // sets it again.
                LJUIDataUseBagItem.Instance.levelUp = false;
                // Deactivating and then activating restarts the effect even when it is still
                // active from an earlier level-up.
                UIUtils.SetActive(heroWrapper.goHeroLeveUp, false);
                UIUtils.SetActive(heroWrapper.goHeroLeveUp, true);
            }
            else
            {
                if (useSound != null)
                {
                    useSound.Play();
                }
            }

            // The counter is only shown or updated when the count is positive; a count of 0 leaves
            // the label as it was.
            if (LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].UseTimes > 0)
            {
                heroWrapper.labelLevelFont.SetText("x" + LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].UseTimes,0);
                heroWrapper.labelLevelFont.Visible = true;
            }

            // Unlike the initial build, which used the hero's Exp and LevelMaxExp, this uses
            // NowExp and MaxExp from heroInfos.
            float pro = (float)LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp / (float)LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp;
            heroWrapper.proBar.SetValue(pro);

            heroWrapper.levelLabel.SetText(LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level.ToString(),0);

            if (LJUIDataUseBagItem.Instance.heroMaxLevel == LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level && LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp == LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp)
            {
                heroWrapper.imageForeground.Visible = false;
                heroWrapper.imageForegroundFull.Visible = true;
                heroWrapper.labelExpFull.Visible = true;
                heroWrapper.imageExpFull.Visible = true;
            }
            else
            {
                heroWrapper.imageForeground.Visible = true;
                heroWrapper.imageForegroundFull.Visible = false;
                heroWrapper.labelExpFull.Visible = false;
                heroWrapper.imageExpFull.Visible = false;
            }
        }

        void OnHeroBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            LJUIDataUseBagItem data = LJUIDataUseBagItem.Instance;
            // clickIndex is set before the message is sent so that handlers of HeroClickEvent read
            // the new index.
            data.clickIndex = int.Parse(btn.userData);
            btnClickNow = btn;
            SendMessage(HeroClickEvent);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // The shared data gets the server time on every update.
            LJUIDataUseBagItem.Instance.nowTime = LJTime.ServerTime;
            if (btnClickNow != null && btnClickNow.State == UIButtonColor.State.Pressed)
            {
                // Starting from 0 and adding 5000 while the button stays pressed, pressTime
                // reaches the 700000 cap after 140 updates. A return to Normal resets it to 0, and
                // any other button state leaves it unchanged.
                if (LJUIDataUseBagItem.Instance.pressTime < 700000)
                {
                    LJUIDataUseBagItem.Instance.pressTime += 5000;
                }
            }
            else if (btnClickNow != null && btnClickNow.State == UIButtonColor.State.Normal)
            {
                LJUIDataUseBagItem.Instance.pressTime = 0;
            }
        }

    }
}
