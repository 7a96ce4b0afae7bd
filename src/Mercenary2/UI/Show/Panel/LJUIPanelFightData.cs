/*
 * Shows per-hero damage statistics for both sides of a fight. IntialValues looks up two containers
 * and the close button, hides the containers, and builds five slot wrappers per side from numbered
 * widget names, with the challenger on the left and the defender on the right. Each time the panel
 * is shown, every slot is hidden and the largest damage across both sides becomes the baseline.
 * One slot per hero is then filled and shown again, with its damage bar scaled against that
 * baseline. Destroy releases the wrappers' widgets, but it is put off while isScaleDone is false.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightData : LJUIPanel
    {
        #region Members
        /// <summary>
        /// Slots per side; this fixes how many wrappers each Find loop builds and how many heroes
        /// the fill methods can index.
        /// </summary>
        private const int MaxFightHeroCount = 5;
        /// <summary>
        /// Star icons per hero slot; this sizes each wrapper's IconStar array.
        /// </summary>
        private const int MaxHeroStarCount = 5;
        #region Widget
        // Container
        private GameObject _go1;
        private GameObject _go2;

        // Buttons
        private LJUIButton _btnClose;

        #endregion

        // Data
        private List<FightHeroWrapper> _challengerHeroWrapperList = new List<FightHeroWrapper>();
        /// <summary>
        /// Both lists hold one wrapper per slot, slot i at index i-1, in the same order as the hero
        /// lists they are filled from.
        /// </summary>
        private List<FightHeroWrapper> _defenderHeroWrapperList = new List<FightHeroWrapper>();
        #endregion

        public LJUIPanelFightData(int id)
            : base(id)
        {
        }

        #region LJUIElement Members

        public override void IntialValues()
        {
            _go1 = FindChild("LJUIItem1", cachedTransform).gameObject;
            _go2 = FindChild("LJUIItem2", cachedTransform).gameObject;

            _btnClose = FindWidget<LJUIButton>("LJUIButtonClose");
            _btnClose.AddMsgHandler(OnCloseBtnClick);

            // The containers stay inactive until FillData switches them on when the panel is
            // shown.
            NGUITools.SetActive(_go1, false);
            NGUITools.SetActive(_go2, false);
            FindHeroWidget();
            FindEnemyWidget();
        }

        private void FindHeroWidget()
        {
            const int heroCount = MaxFightHeroCount;
            for (int i = 1; i <= heroCount; i++)
            {
                var wrapper = new FightHeroWrapper();
                // Names follow a fixed pattern. For slot 2 the root is "2LJUIDate1", the level
                // label is "LJUILabelLeftLevel2" and the third star is "3LJUIImageLeftStar2", with
                // the star number before and the slot number after.
                wrapper.Go = FindChild(i + "LJUIDate1", cachedTransform).gameObject;
                wrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelLeftLevel" + i);
                wrapper.LabelDP = FindWidget<LJUILabel>("LJUILabelLeftProgress" + i);
                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageLeftHeroIcon" + i);
                wrapper.IconLevel = FindWidget<LJUIImage>("LJUIImageLeftLevel" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageLeftHeroSide" + i);
                wrapper.IconBarTop = FindWidget<LJUIImage>("LJUIImageLeftTop" + i);
                wrapper.IconBarDown = FindWidget<LJUIImage>("LJUIImageLeftBg" + i);
                wrapper.BarDamage = FindWidget<LJUIProgressBar>("LJUIProgressLeft" + i);
                for (int j = 1; j <= MaxHeroStarCount; j++)
                {
                    string iconStarName = j + "LJUIImageLeftStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>(iconStarName);
                }
                wrapper.TableName = "LJUILeftStar" + i;
                _challengerHeroWrapperList.Add(wrapper);
            }
        }

        private void FindEnemyWidget()
        {
            const int heroCount = MaxFightHeroCount;
            for (int i = 1; i <= heroCount; i++)
            {
                var wrapper = new FightHeroWrapper();
                // Same pattern as FindHeroWidget, with "Right" names and a root suffixed 2, for
                // example "3LJUIDate2" for slot 3.
                wrapper.Go = FindChild(i + "LJUIDate2", cachedTransform).gameObject;
                wrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelRightLevel" + i);
                wrapper.LabelDP = FindWidget<LJUILabel>("LJUILabelRightProgress" + i);
                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageRightHeroIcon" + i);
                wrapper.IconLevel = FindWidget<LJUIImage>("LJUIImageRightLevel" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageRightHeroSide" + i);
                wrapper.IconBarTop = FindWidget<LJUIImage>("LJUIImageRightTop" + i);
                wrapper.IconBarDown = FindWidget<LJUIImage>("LJUIImageRightBg" + i);
                wrapper.BarDamage = FindWidget<LJUIProgressBar>("LJUIProgressRight" + i);
                for (int j = 1; j <= MaxHeroStarCount; j++)
                {
                    string iconStarName = j + "LJUIImageRightStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>(iconStarName);
                }
                wrapper.TableName = "LJUIRightStar" + i;
                _defenderHeroWrapperList.Add(wrapper);
            }
        }

        public override void OnPanelShow()
        {
            FillData();
        }

        public override void Destroy()
        {
            // Until isScaleDone is true, Destroy only records delayDestroy and returns without
            // releasing anything; teardown runs only on a call made after that flag is set.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _go1 = null;
            _go2 = null;
            if (_challengerHeroWrapperList != null)
            {
                // Each wrapper destroys its image widgets before its list slot is nulled, and
                // base.Destroy is called only after both lists are gone.
                for (int i = 0; i < _challengerHeroWrapperList.Count; i++)
                {
                    _challengerHeroWrapperList[i].Release();
                    _challengerHeroWrapperList[i] = null;
                }
                _challengerHeroWrapperList.Clear();
                _challengerHeroWrapperList = null;
            }
            if (_defenderHeroWrapperList != null)
            {
                for (int i = 0; i < _defenderHeroWrapperList.Count; i++)
                {
                    _defenderHeroWrapperList[i].Release();
                    _defenderHeroWrapperList[i] = null;
                }
                _defenderHeroWrapperList.Clear();
                _defenderHeroWrapperList = null;
            }
            base.Destroy();
        }


        #endregion

        #region Private Method

        private void FillData()
        {
            NGUITools.SetActive(_go1, true);
            NGUITools.SetActive(_go2, true);
            // All slots are hidden first so that a slot left over from a larger earlier fight does
            // not stay visible; the wrapper FillData then shows only the slots that get a hero.
            for (int i = 0; i < _challengerHeroWrapperList.Count; i++)
            {
                _challengerHeroWrapperList[i].Clear();
            }
            for (int i = 0; i < _defenderHeroWrapperList.Count; i++)
            {
                _defenderHeroWrapperList[i].Clear();
            }
            // One baseline is shared by both sides so the bars compare directly across teams.
            int baseDamage = GetBaseDamage();
            FillLeftPartData(baseDamage);
            FillRightPartData(baseDamage);
        }

        private void FillLeftPartData(int baseDamage)
        {
            int[] challengerFightDamages = LJUIDataFight.Instance.GetChallengerHeroDamage();
            // The index pairs the hero list with the damage array and the wrapper list. The damage
            // array must therefore have at least as many entries as there are heroes, and there
            // can be at most MaxFightHeroCount heroes, or indexing throws.
            for (int index = 0; index < LJUIDataFight.Instance.LeftPartHeros.Count; index++)
            {
                LJHeroElement hero = LJUIDataFight.Instance.LeftPartHeros[index];
                int heroId = hero.HeroId;
                int heroIconId = hero.HeroIconId;
                int heroQuality = hero.HeroQuality;
                int heroLevel = hero.HeroLevel;
                int star = hero.HeroStar;
                int heroDP = challengerFightDamages[index];
                _challengerHeroWrapperList[index].FillData(this, heroId, heroIconId, heroQuality, heroLevel, heroDP, baseDamage, star);
            }
        }

        private void FillRightPartData(int baseDamage)
        {
            // Mirrors FillLeftPartData, using the defender damage array and the right-hand
            // wrappers.
            int[] defenderFightDamages = LJUIDataFight.Instance.GetDefenderHeroDamage();
            for (int index = 0; index < LJUIDataFight.Instance.RightPartHeros.Count; index++)
            {
                LJHeroElement hero = LJUIDataFight.Instance.RightPartHeros[index];
                int heroId = hero.HeroId;
                int heroIconId = hero.HeroIconId;
                int heroQuality = hero.HeroQuality;
                int heroLevel = hero.HeroLevel;
                int star = hero.HeroStar;
                int heroDP = defenderFightDamages[index];
                _defenderHeroWrapperList[index].FillData(this, heroId, heroIconId, heroQuality, heroLevel, heroDP, baseDamage, star);
            }
        }
        /// <summary>
        /// Returns the single highest damage over both sides, starting from 0. For example,
        /// challenger {300, 150} and defender {600} give 600. If every entry is 0 or negative, or
        /// both arrays are empty, the result is 0 and no bar is updated.
        /// </summary>
        private int GetBaseDamage()
        {
            int result = 0;
            int[] challengerFightDamages = LJUIDataFight.Instance.GetChallengerHeroDamage();
            for (int i = 0; i < challengerFightDamages.Length; i++)
            {
                if (challengerFightDamages[i] > result)
                    result = challengerFightDamages[i];
            }
            int[] defenderFightDamages = LJUIDataFight.Instance.GetDefenderHeroDamage();
            for (int i = 0; i < defenderFightDamages.Length; i++)
            {
                if (defenderFightDamages[i] > result)
                    result = defenderFightDamages[i];
            }
            return result;
        }

        #endregion Private Method


        #region UI Event Listener

        private void OnCloseBtnClick(object obj)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelFightData);
        }

        #endregion

        #region Private Class
        /// <summary>
        /// Holds the widget references of one hero slot and fills, hides or releases them together.
        /// </summary>
        private class FightHeroWrapper
        {
            public GameObject Go;
            public int HeroId;
            public LJUILabel LabelLevel;
            public LJUILabel LabelDP;
            public LJUIProgressBar BarDamage;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconLevel;
            public LJUIImage IconBarTop;
            public LJUIImage IconBarDown;
            /// <summary>
            /// Index k holds star k+1 of the slot.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[MaxHeroStarCount];
            public string TableName;
            /// <summary>
            /// Each widget is updated only if it was found, so a slot that is missing some widgets
            /// still fills the rest.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int heroDP, int baseDP, int starCount)
            {
                HeroId = heroId;
                UIUtils.SetActive(Go, true);
                if (LabelLevel != null)
                {
                    LabelLevel.SetText(heroLevel.ToString(), 0);
                }
                if (LabelDP != null)
                {
                    LabelDP.SetText(heroDP.ToString(), 0);
                }
                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(heroIconId);
                }
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }
                // The bar shows this hero's share of the baseline: 300 against 600 gives 0.5, and
                // the top hero gets 1.0. With a baseDP of 0 the bar is left as it was, which
                // avoids dividing by zero.
                if (BarDamage != null && baseDP != 0)
                {
                    float value = (float)heroDP / (float)baseDP;
                    BarDamage.SetValue(value);
                }
                for (int i = 0; i < MaxHeroStarCount; i++)
                {
                    var icon = IconStar[i];
                    if (icon != null)
                    {
                        // The first starCount icons are shown and the rest hidden. A starCount of
                        // 3 shows indices 0 to 2 and hides 3 and 4; 0 or less hides all, and 5 or
                        // more shows all.
                        if (i < starCount)
                        {
                            icon.SetVisible(true);
                        }
                        else
                        {
                            icon.SetVisible(false);
                        }
                    }
                }
                // Called after the star visibility changes, with the table name recorded for this
                // slot.
                panel.ResetNGUITable(TableName);
            }

            /// <summary>
            /// Only deactivates the root object; the widget contents stay until the next FillData.
            /// </summary>
            public void Clear()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Labels, bar and root are only dereferenced, while each image widget is destroyed
            /// before its reference is cleared.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelLevel = null;
                LabelDP = null;
                BarDamage = null;
                if (IconPhoto != null)
                {
                    IconPhoto.Destroy();
                    IconPhoto = null;
                }
                if (IconQuality != null)
                {
                    IconQuality.Destroy();
                    IconQuality = null;
                }
                if (IconLevel != null)
                {
                    IconLevel.Destroy();
                    IconLevel = null;
                }
                if (IconBarTop != null)
                {
                    IconBarTop.Destroy();
                    IconBarTop = null;
                }
                if (IconBarDown != null)
                {
                    IconBarDown.Destroy();
                    IconBarDown = null;
                }
                for (int i = 0; i < IconStar.Length; i++)
                {
                    IconStar[i].Destroy();
                    IconStar[i] = null;
                }
                IconStar = null;
            }
        }

        #endregion

    }
}
