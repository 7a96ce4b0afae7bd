/*
 * Builds the hero list screen row by row, one load task per row, in three kinds: heroes that can
 * be summoned, summoned heroes and heroes not yet summoned. Each coroutine reads its hero from the
 * matching list in LJUIDataHeroList by appIndex and appends a copy of the row prefab to the scroll
 * list at pos. It records the row in heroUIItems under the hero id when that dictionary exists,
 * fills the row's widgets, waits one frame, then marks task taskid done. The three click listeners
 * given to the constructor are attached to each row's button, with the row index carried in
 * userData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.Load
{
    public class LJLoadHeroTaskTeam : LJLoadTaskTeam
    {
        private LJUIHeroItemList scrollList;
        private LJUIEventWidget.MessageListener OnCanSummonBtnClick;
        private LJUIEventWidget.MessageListener OnSummonBtnClick;
        private LJUIEventWidget.MessageListener OnUnSummonBtnClick;
        private Transform splitLineTran;
        private bool bRefresh = false;
        /// <summary>
        /// Starts null and is not set here; rows are recorded by hero id only once it is assigned,
        /// and Dictionary.Add throws if the same hero id is added twice.
        /// </summary>
        public Dictionary<int, GameObject> heroUIItems;
        /// <summary>
        /// finishCount starts at zero; the listeners are kept so that every appended row's button
        /// can be wired to them.
        /// </summary>
        public LJLoadHeroTaskTeam(LJUIHeroItemList scroll, Transform litLineTran ,LJUIEventWidget.MessageListener CanSummonBtnClick, LJUIEventWidget.MessageListener SummonBtnClick, LJUIEventWidget.MessageListener UnSummonBtnClick)
        {
            scrollList = scroll;
            splitLineTran = litLineTran;
            finishCount = 0;
            OnCanSummonBtnClick = CanSummonBtnClick;
            OnSummonBtnClick = SummonBtnClick;
            OnUnSummonBtnClick = UnSummonBtnClick;
        }
        /// <summary>
        /// Row for a hero from cateCanSummonHeros, shown with its grey icon and a fragment progress
        /// bar; appIndex must be a valid index into that list.
        /// </summary>
        public IEnumerator AppOneCanSummonHero(int taskid,int appIndex,Vector3 pos)
        {
            if (listTasks.Count > 0)
            {
                UnSummonHeroInfo hero = LJUIDataHeroList.Instance.cateCanSummonHeros[appIndex];
                GameObject cpObj = scrollList.AppendItem("LJUIButtonHeroList0", pos, appIndex);
                if (heroUIItems != null)
                {
                    heroUIItems.Add(hero.Id, cpObj);
                }
                // The row's name is the prefab name followed by appIndex, so appIndex 3 gives
                // "LJUIButtonHeroList03"; the button is looked up under that name both as
                // container and as widget.
                string itemName = string.Format("{0}{1}", "LJUIButtonHeroList0", appIndex);
                LJUIButton heroBtn = scrollList.FindWidget<LJUIButton>(itemName, itemName);
                // userData holds the row index as text, so the one shared handler receives the
                // row's index with each click.
                heroBtn.userData = appIndex.ToString();
                heroBtn.AddMsgHandler(OnCanSummonBtnClick);
                LJUILabel nameLabel = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelHeroName0");
                nameLabel.SetTextByKeyWord(hero.Name);
                LJUIImage brainImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageBrains0");
                LJUIImage streImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageStrength0");
                LJUIImage quickImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageQuick0");
                // Exactly one of the three profession icons is shown; a profession other than
                // these three leaves all three as the prefab has them.
                if (hero.Pro == ProfessionTypeEnum.Intelligence)
                {
                    brainImage.SetVisible(true);
                    streImage.SetVisible(false);
                    quickImage.SetVisible(false);
                }
                else if (hero.Pro == ProfessionTypeEnum.Strength)
                {
                    brainImage.SetVisible(false);
                    streImage.SetVisible(true);
                    quickImage.SetVisible(false);
                }
                else if (hero.Pro == ProfessionTypeEnum.Agility)
                {
                    brainImage.SetVisible(false);
                    streImage.SetVisible(false);
                    quickImage.SetVisible(true);
                }
                LJUIImage iconImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon0");
                iconImage.SetIcon(hero.GreyIoncId);
                LJUIProgressBar proBar = scrollList.FindWidget<LJUIProgressBar>(itemName, "LJUIProgressHeroNoGain0");
                // Fragment progress as a fraction: 7 of 10 gives 0.7 with the text "7/10", while
                // 12 of 10 gives 1.2, which fills the bar and shows the HeroCanCall text instead
                // of a count.
                float processF = (float)hero.CurFragCount / (float)hero.FragCount;
                if (processF >= 1.0f)
                {
                    proBar .SetValue(1.0f);
                    proBar.SetTextByKeyWord("HeroCanCall");
                }
                else
                {
                    string showProS = hero.CurFragCount.ToString() + "/" + hero.FragCount.ToString();
                    proBar.SetValue(processF);
                    proBar.SetText(showProS);
                }
                // Yields one frame before marking the task done, spreading row building over
                // frames; the task list is checked again after the wait so that a shorter or
                // emptied list is not indexed.
                yield return null;
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
       /// <summary>
       /// Row for an owned hero from cateSummonHeros, showing icon, equipment slots, quality frame,
       /// stars, name with grade, level and profession.
       /// </summary>
       public IEnumerator AppendOneSummonHero(int taskid,int appIndex,Vector3 pos)
        {
            if (listTasks.Count > 0)
            {
                LJDtHero hero = LJUIDataHeroList.Instance.cateSummonHeros[appIndex];
                GameObject cpObj = scrollList.AppendItem("LJUIButtonHeroList1", pos, appIndex);
                if (heroUIItems != null)
                {
                    // The hero id is cast to int to fit the dictionary key.
                    heroUIItems.Add((int)hero.Id, cpObj);
                }
                string itemName = string.Format("{0}{1}", "LJUIButtonHeroList1", appIndex);
                LJUIButton heroBtn = scrollList.FindWidget<LJUIButton>(itemName, itemName);
                heroBtn.userData = appIndex.ToString();
                heroBtn.AddMsgHandler(OnSummonBtnClick);
                LJUIImage iconImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon1");
                // Without a Tab, the icon, name and profession icons keep their prefab state.
                if (hero.Tab != null)
                {
                    iconImage.SetIcon(hero.Tab.IconResId);
                }
                // Each equipment key's byte value is the slot number used in widget names, because
                // the minus one and plus one cancel. A key worth 3 targets "LJUIImageAdd3",
                // "LJUIImageIcon3" and the child path ending "LJUIImageEquipe3/yellow3".
                foreach (KeyValuePair<EquipPosEnum, LJDtEquipment> pair in hero.Eqipments)
                {
                    int i = ((byte)pair.Key) - 1;
                    LJUIImage addImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageAdd" +(i+1));
                    Transform form=heroBtn.cachedTransform.FindChild("GameObject/LJUIEquipe1/LJUIImageEquipe"+(i+1)+"/yellow"+(i+1));
                    GameObject addEffect = form.gameObject;
                    LJUIImage equipImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageIcon" + (i + 1));
                    // CanEquip and ShouldEquip both show the add marker and effect, green and
                    // yellow respectively; Equiped hides them and shows the item's icon; NoEquip
                    // hides them; CanCreate only turns the effect on and leaves the images as they
                    // were.
                    if (pair.Value.EquipState == EquipStateEnum.CanEquip)
                    {
                        addImage.SetColor(Color.green);
                        addImage.SetVisible(true);
                        addEffect.SetActive(true);
                        equipImage.SetVisible (true);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.Equiped)
                    {
                        addImage.SetVisible(false);
                        addEffect.SetActive(false);
                        equipImage.SetVisible(true);
                        equipImage.SetIcon(pair.Value.Tab.IconResId);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.NoEquip)
                    {
                        addImage.SetVisible(false);
                        addEffect.SetActive(false);
                        equipImage.SetVisible(true);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.ShouldEquip)
                    {
                        addImage.SetColor(Color.yellow);
                        addImage.SetVisible(true);
                        addEffect.SetActive(true);
                        equipImage.SetVisible(true);
                    }
                    else if (pair.Value.EquipState == EquipStateEnum.CanCreate)
                    {
                        addEffect.SetActive(true);
                    }
                }
                // The frame sprite is picked by name from the hero's quality.
                LJUIImage gradeImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageQuality1");
                gradeImage.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(hero.Quality));
                // Stars one to five: star k shows when k is at most the hero's star value, so a
                // value of 3 shows stars 1 to 3 and hides 4 and 5; star widgets that are not found
                // are skipped.
                for (int i = 0; i < 5; i++)
                {
                    LJUIImage starImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageStar" + (i + 1));
                    if (starImage == null)
                    {
                        continue;
                    }
                    if (i + 1 <= ((byte)hero.Star))
                    {
                        starImage.SetVisible(true);
                    }
                    else
                    {
                        starImage.SetVisible(false);
                    }
                }
                LJUILabel nameLabel = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelHeroName1");
                // A grade of 0 shows the bare name and any other grade adds a suffix, so grade 2
                // shows the name followed by " +2"; both use the quality colour.
                var grade = LJUIDataHero.Instance.GetGradeByQuality(hero.Quality);
                if (grade == 0 && hero.Tab != null)
                {
                    nameLabel.SetTextByKeyWord(hero.Tab.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
                }
                else if (hero.Tab != null)
                {
                    nameLabel.SetTextByKeyWord(hero.Tab.Name, " +" + grade.ToString(), LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
                }

                LJUILabel levelLabel = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelHeroLevel");
                levelLabel.SetText("LV." + hero.Level);
                LJUIImage brainImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageBrains1");
                LJUIImage streImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageStrength1");
                LJUIImage quickImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageQuick1");
                // Here profession is a raw number: 3 shows the brains icon, 1 the strength icon
                // and 2 the quick icon; other values or a missing Tab change none of them.
                if (hero.Tab != null && hero.Tab.Profession == 3)
                {
                    brainImage.SetVisible(true);
                    streImage.SetVisible(false);
                    quickImage.SetVisible(false);
                }
                else if (hero.Tab != null && hero.Tab.Profession == 1)
                {
                    brainImage.SetVisible(false);
                    streImage.SetVisible(true);
                    quickImage.SetVisible(false);
                }
                else if (hero.Tab != null && hero.Tab.Profession == 2)
                {
                    brainImage.SetVisible(false);
                    streImage.SetVisible(false);
                    quickImage.SetVisible(true);
                }
                yield return null;
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
        /// <summary>
        /// Row for a hero from cateUnSummonHeros; it is filled like the can-summon row but uses the
        /// "LJUIButtonHeroList2" prefab, its own widget names and the unsummon click listener.
        /// </summary>
        public IEnumerator AppOneUnSummonHero(int taskid, int appIndex,Vector3 pos)
        {
            if (listTasks.Count > 0)
            {
                UnSummonHeroInfo hero = LJUIDataHeroList.Instance.cateUnSummonHeros[appIndex];
                GameObject cpObj = scrollList.AppendItem("LJUIButtonHeroList2", pos, appIndex);
                if (heroUIItems != null)
                {
                    heroUIItems.Add(hero.Id, cpObj);
                }
                string itemName = string.Format("{0}{1}", "LJUIButtonHeroList2", appIndex);
                LJUIButton heroBtn = scrollList.FindWidget<LJUIButton>(itemName, itemName);
                heroBtn.userData = appIndex.ToString();
                heroBtn.AddMsgHandler(OnUnSummonBtnClick);
                LJUILabel nameLabel = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelHeroName2");
                nameLabel.SetTextByKeyWord(hero.Name);
                LJUIImage brainImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageBrains2");
                LJUIImage streImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageStrength2");
                LJUIImage quickImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageQuick2");
                if (hero.Pro == ProfessionTypeEnum.Intelligence)
                {
                    brainImage.SetVisible(true);
                    streImage.SetVisible(false);
                    quickImage.SetVisible(false);
                }
                else if (hero.Pro == ProfessionTypeEnum.Strength)
                {
                    brainImage.SetVisible(false);
                    streImage.SetVisible(true);
                    quickImage.SetVisible(false);
                }
                else if (hero.Pro == ProfessionTypeEnum.Agility)
                {
                    brainImage.SetVisible(false);
                    streImage.SetVisible(false);
                    quickImage.SetVisible(true);
                }
                LJUIImage iconImage = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon2");
                iconImage.SetIcon(hero.GreyIoncId);
                LJUIProgressBar proBar = scrollList.FindWidget<LJUIProgressBar>(itemName, "LJUIProgressHeroNoGain3");
                // Same fraction rule as the can-summon row: 3 of 10 shows 0.3 and "3/10", and any
                // count at or above the total shows a full bar with the HeroCanCall text.
                float processF = (float)hero.CurFragCount / (float)hero.FragCount;
                if (processF >= 1.0f)
                {
                    proBar.SetValue(1.0f);
                    proBar.SetTextByKeyWord("HeroCanCall");
                }
                else
                {
                    string showProS = hero.CurFragCount.ToString() + "/" + hero.FragCount.ToString();
                    proBar.SetValue(processF);
                    proBar.SetText(showProS);
                }
                yield return null;
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
    }
}
