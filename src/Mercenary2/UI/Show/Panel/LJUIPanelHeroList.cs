/*
 * Builds a two-column scrolling list of heroes for the category chosen on a tab, in three groups
 * laid out in order: heroes that can be summoned, summoned heroes, then heroes not yet summoned,
 * with a split line before the last group. SetData rebuilds the list only when the shared
 * LJUIDataHeroList singleton reports a change. UpdateHeros creates the first eight items at once
 * and queues the rest as LJLoadHeroTask entries in one LJLoadHeroTaskTeam handed to
 * LJLoadTaskManager. Each item button stores its list index in userData; click handlers copy it to
 * clickIndex and send an event by name. The heroUIItems map from hero id to item is exposed to the
 * data singleton through GetUIItemByHeroId until Destroy unhooks it.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Load;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelHeroList : LJUIPanel
    {
        public LJUIPanelHeroList(int id) : base(id) { }

        /// <summary>
        /// Event names sent through SendMessage; listeners must match the string values, and
        /// SummonHeroClickEvent carries "HeroClickEvent", not its own name.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        public const string SummonHeroClickEvent = "HeroClickEvent";
        public const string UnSummonHeroClickEvent = "UnSummonHeroClickEvent";
        public const string CanSummonHeroClickEvent = "CanSummonHeroClickEvent";
        public const string TabClickEvent = "TabClickEvent";

        /// <summary>
        /// Layout constants in UI units: leftPad and rightPad are the x positions of the two
        /// columns, high is the row height, topPad is the top offset for the first two groups, and
        /// topPad1 or topPad2 is used for the unsummoned group depending on row parity.
        /// </summary>
        private int leftPad = 198;
        private int rightPad = 603;
        private int high = 140;
        private int topPad = 50;
        private int topPad1 = 120;
        private int topPad2 = 120;
        /// <summary>
        /// Offset added to the split line's y so it sits slightly above the row edge it marks.
        /// </summary>
        private int linePad = 20;

        LJUIButton closeBtn;

        LJUIHeroItemList scrollList;
        LJUITab tab;
        /// <summary>
        /// Number of items placed in the current rebuild; it picks each item's slot and decides
        /// whether the item is built now or deferred, and UpdateHeroList resets it to zero.
        /// </summary>
        private int CurCount = 0;
        private Transform splitLineTran;
        /// <summary>
        /// Keyed by hero id; the same instance is given to the load team, and entries are added
        /// with Dictionary.Add, which throws if an id repeats within one rebuild.
        /// </summary>
        Dictionary<int, GameObject> heroUIItems = new Dictionary<int, GameObject>();
        /// <summary>
        /// Last selected tab index, compared in OnTab so that reselecting the current tab does
        /// nothing.
        /// </summary>
        int tabIndex;

        /// <summary>
        /// Tab setup takes curCate modulo 4, so a category whose integer value is 5 selects tab 1.
        /// The three CreateItems calls pass a count of zero for each of the three templates that
        /// AppendItem uses later.
        /// </summary>
        public override void IntialValues()
        {
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            scrollList = FindWidget<LJUIHeroItemList>("LJUIScrollListHero");
            tab = FindWidget<LJUITab>("LJUITabGroup");
            tabIndex = (int)LJUIDataHeroList.Instance.curCate;
            tab.InitTab(tabIndex % 4);
            closeBtn.AddMsgHandler(OnCloseBtnClick);
            tab.AddMsgHandler(OnTab);

            scrollList.CreateItems(0, "LJUIButtonHeroList1");
            scrollList.CreateItems(0, "LJUIButtonHeroList2");
            scrollList.CreateItems(0, "LJUIButtonHeroList0");
            //Get Split Line
            splitLineTran = FindChild("2LJUIHeroLine", cachedTransform);
        }

        /// <summary>
        /// Sends the close event, then calls Destroy on the load task manager singleton, the same
        /// call UpdateHeroList makes before new work is queued.
        /// </summary>
        void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
			LJLoadTaskManager.Instance.Destroy();
        }

        /// <summary>
        /// Returns true whenever the base accepts the data, even with no change; the list is
        /// rebuilt only when IsDataChange is set and the data is an LJUIDataHeroList, while the
        /// GetUIItemByHeroId delegate is rebound on any change.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (LJUIDataHeroList.Instance.IsDataChange)
                {
                    if (data is LJUIDataHeroList)
                    {
                        UpdateHeroList(data as LJUIDataHeroList);
                    }

                    LJUIDataHeroList.Instance.GetUIItemByHeroId = GetUIItemByHeroId;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters: the split line is hidden and items and the id map are cleared before
        /// UpdateHeros runs, since the append methods use Dictionary.Add and would throw on ids
        /// from the previous build.
        /// </summary>
        void UpdateHeroList(LJUIDataHeroList data)
        {
            UIUtils.SetActive(splitLineTran.gameObject, false);
            scrollList.ClearItem();
            heroUIItems.Clear();

            CurCount = 0;

			LJLoadTaskManager.Instance.Destroy();
            UpdateHeros();
        }

        /// <summary>
        /// Tab 0 maps to StandCategory.All and any other index is cast directly to StandCategory.
        /// The panel does not rebuild here; it resets the scroll and sends TabClickEvent, and a
        /// rebuild follows only if a later SetData sees changed data.
        /// </summary>
        void OnTab(object obj)
        {
            LJUITab tab = (LJUITab)obj;
            int index = tab.GetSelectedIndex();
            if (tabIndex != index)
            {
                if (index == 0)
                {
                    LJUIDataHeroList.Instance.curCate = StandCategory.All;
                }
                else
                {
                    LJUIDataHeroList.Instance.curCate = (StandCategory)index;
                }
                scrollList.ResetPosition();
                SendMessage(TabClickEvent);
                tabIndex = index;
            }
        }

        /// <summary>
        /// appIndex indexes cateSummonHeros and names the item, so index 3 yields widget
        /// "LJUIButtonHeroList13"; child widgets are then found under that name. Always returns
        /// true.
        /// </summary>
        bool AppendOneSummonHero(int appIndex, Vector3 pos)
        {
            LJDtHero hero = LJUIDataHeroList.Instance.cateSummonHeros[appIndex];
            GameObject itemGO = scrollList.AppendItem("LJUIButtonHeroList1", pos, appIndex);
            heroUIItems.Add((int)hero.Id, itemGO);
            string objName = string.Format("{0}{1}", "LJUIButtonHeroList1", appIndex);
            LJUIButton btn = scrollList.FindWidget<LJUIButton>(objName, objName);

            btn.userData = appIndex.ToString();
            btn.AddMsgHandler(OnSummonBtnClick);
            LJUIImage image = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageHeroIcon1");
            image.SetIcon(hero.Tab.IconResId);

            foreach (KeyValuePair<EquipPosEnum, LJDtEquipment> pair in hero.Eqipments)
            {
                // Slot suffix equals the byte value of the equipment position, so a key of byte
                // value 2 uses "LJUIImageAdd2", "yellow2" and "LJUIImageIcon2".
                int type = (byte)pair.Key - 1;
                string canEquipObjName = "LJUIImageAdd" + (type + 1);
                //Get Can equip sprite
                LJUIImage canEquipImage = scrollList.FindWidget<LJUIImage>(objName, canEquipObjName);

                //Get Can Advance Sprite
                GameObject canAdvanceObj = FindChild("yellow" + (type + 1), btn.cachedTransform).gameObject;

                //Get Equip Icon sprite
                LJUIImage equipIconImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageIcon" + (type + 1));
                if (canAdvanceObj != null) canAdvanceObj.SetActive(false);
                // CanEquip shows a green add marker and the yellow highlight, ShouldEquip does the
                // same in yellow, Equiped hides the marker and shows the equipment's icon, NoEquip
                // hides both markers, and CanCreate only turns the highlight on, leaving the add
                // marker and icon as they are.
                if (pair.Value.EquipState == EquipStateEnum.CanEquip)   // can equip
                {
                    canEquipImage.SetColor(Color.green);
                    canEquipImage.SetVisible(true);
                    canAdvanceObj.SetActive(true);
                    equipIconImage.SetVisible(true);

                }
                else if (pair.Value.EquipState == EquipStateEnum.Equiped)   //  Has Equiped
                {
                    canEquipImage.SetVisible(false);
                    canAdvanceObj.SetActive(false);
                    equipIconImage.SetVisible(true);
                    equipIconImage.SetIcon(pair.Value.Tab.IconResId);
                }
                else if (pair.Value.EquipState == EquipStateEnum.NoEquip)   // Can't Equip
                {
                    canEquipImage.SetVisible(false);
                    canAdvanceObj.SetActive(false);
                    equipIconImage.SetVisible(true);
                }
                else if (pair.Value.EquipState == EquipStateEnum.ShouldEquip)   // should equip
                {
                    canEquipImage.SetColor(Color.yellow);
                    canEquipImage.SetVisible(true);
                    canAdvanceObj.SetActive(true);
                    equipIconImage.SetVisible(true);
                }
                else if (pair.Value.EquipState == EquipStateEnum.CanCreate) // can create
                {
                    canAdvanceObj.SetActive(true);
                }
            }

            LJUIImage qualitySide = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageQuality1");
            qualitySide.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(hero.Quality));

            // Five star widgets; star n is shown when n is at most hero.Star, so Star 3 shows
            // stars 1 to 3 and hides 4 and 5. A missing star widget is skipped.
            for (int index = 0; index < 5; index++)
            {
                LJUIImage image1 = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageStar" + (index + 1));
                if (image1 == null)
                {
                    continue;
                }
                if (index + 1 <= (byte)hero.Star)
                {
                    image1.SetVisible(true);
                }
                else
                {
                    image1.SetVisible(false);
                }
            }
            LJUILabel label = scrollList.FindWidget<LJUILabel>(objName, "LJUILabelHeroName1");
            byte grade = LJUIDataHero.Instance.GetGradeByQuality(hero.Quality);
            // A nonzero grade is appended after the name, so grade 2 gives the suffix " +2"; grade
            // 0 shows the name alone. Both use the quality colour.
            if (grade == 0)
            {
                label.SetTextByKeyWord(hero.Tab.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
            }
            else
            {
                label.SetTextByKeyWord(hero.Tab.Name, " +" + grade.ToString(), LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
            }

            LJUILabel levelLabel = scrollList.FindWidget<LJUILabel>(objName, "LJUILabelHeroLevel");
            levelLabel.SetText("LV." + hero.Level, 0);

            LJUIImage intelligenceProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageBrains1");
            LJUIImage strengthProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageStrength1");
            LJUIImage agilityProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageQuick1");
            // Profession 3 shows the intelligence icon, 1 strength and 2 agility; any other value
            // leaves all three icons as they were.
            if (hero.Tab.Profession == 3)
            {
                intelligenceProImage.SetVisible(true);
                strengthProImage.SetVisible(false);
                agilityProImage.SetVisible(false);
            }
            else if (hero.Tab.Profession == 1)
            {
                intelligenceProImage.SetVisible(false);
                strengthProImage.SetVisible(true);
                agilityProImage.SetVisible(false);
            }
            else if (hero.Tab.Profession == 2)
            {
                intelligenceProImage.SetVisible(false);
                strengthProImage.SetVisible(false);
                agilityProImage.SetVisible(true);
            }

            appIndex++;
            return true;
        }

        /// <summary>
        /// Same pattern for cateUnSummonHeros with the "LJUIButtonHeroList2" template: name,
        /// profession icon, grey icon and a fragment progress bar. Always returns true.
        /// </summary>
        bool AppOneUnSummonHero(int appIndex, Vector3 pos)
        {
            UnSummonHeroInfo hero = LJUIDataHeroList.Instance.cateUnSummonHeros[appIndex];
            GameObject itemGO = scrollList.AppendItem("LJUIButtonHeroList2", pos, appIndex);
            heroUIItems.Add(hero.Id, itemGO);
            string objName = string.Format("{0}{1}", "LJUIButtonHeroList2", appIndex);
            LJUIButton btn = scrollList.FindWidget<LJUIButton>(objName, objName);
            btn.userData = appIndex.ToString();
            btn.AddMsgHandler(OnUnSummonBtnClick);
            LJUILabel label = scrollList.FindWidget<LJUILabel>(objName, "LJUILabelHeroName2");

            label.SetTextByKeyWord(hero.Name, string.Empty, string.Empty);

            LJUIImage intelligenceProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageBrains2");
            LJUIImage strengthProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageStrength2");
            LJUIImage agilityProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageQuick2");
            if (hero.Pro == ProfessionTypeEnum.Intelligence)
            {
                intelligenceProImage.SetVisible(true);
                strengthProImage.SetVisible(false);
                agilityProImage.SetVisible(false);
            }
            else if (hero.Pro == ProfessionTypeEnum.Strength)
            {
                intelligenceProImage.SetVisible(false);
                strengthProImage.SetVisible(true);
                agilityProImage.SetVisible(false);
            }
            else if (hero.Pro == ProfessionTypeEnum.Agility)
            {
                intelligenceProImage.SetVisible(false);
                strengthProImage.SetVisible(false);
                agilityProImage.SetVisible(true);
            }
            LJUIImage image = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageHeroIcon2");
            image.SetIcon(hero.GreyIoncId);
            LJUIProgressBar progress = scrollList.FindWidget<LJUIProgressBar>(objName, "LJUIProgressHeroNoGain3");
            // Float ratio of collected to required fragments; 7 of 20 gives 0.35 and the text
            // "7/20". At 1 or above the bar is pinned full and the HeroCanCall keyword text
            // replaces the count. A FragCount of zero with a positive count gives infinity, which
            // takes the full branch.
            float value = (float)(hero.CurFragCount) / hero.FragCount;
            if (value >= 1)
            {
                progress.SetValue(1);
                progress.SetTextByKeyWord("HeroCanCall", string.Empty, string.Empty);
            }
            else
            {
                string str = hero.CurFragCount.ToString() + "/" + hero.FragCount.ToString();
                progress.SetValue(value);
                progress.SetText(str);
            }
            return true;
        }


        /// <summary>
        /// Mirrors AppOneUnSummonHero for cateCanSummonHeros, using the "LJUIButtonHeroList0"
        /// template, suffix-0 widgets and the OnCanSummonBtnClick handler. Always returns true.
        /// </summary>
        bool AppOneCanSummonHero(int appIndex, Vector3 pos)
        {
            UnSummonHeroInfo hero = LJUIDataHeroList.Instance.cateCanSummonHeros[appIndex];
			GameObject itemGO = scrollList.AppendItem("LJUIButtonHeroList0", pos, appIndex);
			heroUIItems.Add(hero.Id, itemGO);
			string objName = string.Format("{0}{1}", "LJUIButtonHeroList0", appIndex);
			LJUIButton btn = scrollList.FindWidget<LJUIButton>(objName, objName);
            btn.userData = appIndex.ToString();
            btn.AddMsgHandler(OnCanSummonBtnClick);
            LJUILabel label = scrollList.FindWidget<LJUILabel>(objName, "LJUILabelHeroName0");

            label.SetTextByKeyWord(hero.Name, string.Empty, string.Empty);
			
			LJUIImage intelligenceProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageBrains0");
			LJUIImage strengthProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageStrength0");
			LJUIImage agilityProImage = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageQuick0");
			if (hero.Pro == ProfessionTypeEnum.Intelligence)
			{
				intelligenceProImage.SetVisible(true);
				strengthProImage.SetVisible(false);
				agilityProImage.SetVisible(false);
			}
			else if (hero.Pro == ProfessionTypeEnum.Strength)
			{
				intelligenceProImage.SetVisible(false);
				strengthProImage.SetVisible(true);
				agilityProImage.SetVisible(false);
			}
			else if (hero.Pro == ProfessionTypeEnum.Agility)
			{
				intelligenceProImage.SetVisible(false);
				strengthProImage.SetVisible(false);
				agilityProImage.SetVisible(true);
			}
            LJUIImage image = scrollList.FindWidget<LJUIImage>(objName, "LJUIImageHeroIcon0");
            image.SetIcon(hero.GreyIoncId);
            LJUIProgressBar progress = scrollList.FindWidget<LJUIProgressBar>(objName, "LJUIProgressHeroNoGain0");
            float value = (float)(hero.CurFragCount) / hero.FragCount;
            if (value >= 1)
            {
                progress.SetValue(1);
                progress.SetTextByKeyWord("HeroCanCall", string.Empty, string.Empty);
            }
            else
            {
                string str = hero.CurFragCount.ToString() + "/" + hero.FragCount.ToString();
                progress.SetValue(value);
                progress.SetText(str);
            }
            return true;
        }


        /// <summary>
        /// Groups are placed in order: can-summon, summoned, unsummoned. CurCount runs on across
        /// groups while each list index restarts at 0. The click handlers are passed to the team so
        /// deferred items get the same handlers.
        /// </summary>
        private void UpdateHeros()
        {
            LJLoadHeroTaskTeam team = new LJLoadHeroTaskTeam(scrollList, splitLineTran, OnCanSummonBtnClick, OnSummonBtnClick, OnUnSummonBtnClick);
            team.heroUIItems = heroUIItems;
            for (int i = 0; i < LJUIDataHeroList.Instance.cateCanSummonHeros.Count; i++)
            {
                Vector3 position = Vector3.zero;

                // Slot from CurCount: even goes to the left column, odd to the right, row is
                // CurCount / 2, and y = -topPad - row * high. CurCount 5 gives the right column,
                // row 2, y = -50 - 280 = -330.
                if ((CurCount) % 2 == 0)
                {
                    position = new Vector3(leftPad, -topPad + (CurCount / 2) * -high, 0);
                }
                else
                {
                    position = new Vector3(rightPad, -topPad + (CurCount / 2) * -high, 0);
                }
                // The first eight slots are built now; later ones are queued with CurCount - 8, so
                // the item at CurCount 9 becomes task 1.
                if (CurCount >= 8)
                {
					LJLoadHeroTask task = new LJLoadHeroTask(CurCount - 8, i, ESummonHero.CanSummon, position, team);
                    team.AddTask(task);
                    ++CurCount;
                }
                else
                {
                    AppOneCanSummonHero(i, position);
                    ++CurCount;
                }
            }
            for (int i = 0; i < LJUIDataHeroList.Instance.cateSummonHeros.Count; i++)
            {
                Vector3 position = Vector3.zero;

                if ((CurCount) % 2 == 0)
                {
                    position = new Vector3(leftPad, -topPad + (CurCount / 2) * -high, 0);
                }
                else
                {
                    position = new Vector3(rightPad, -topPad + (CurCount / 2) * -high, 0);
                }
                if (CurCount >= 8)
                {
					LJLoadHeroTask task = new LJLoadHeroTask(CurCount - 8, i, ESummonHero.Summon, position, team);
                    team.AddTask(task);
                    ++CurCount;
                }
                else
                {
                    AppendOneSummonHero(i, position);
                    ++CurCount;
                }
            }
            // The split line appears only when unsummoned heroes exist, at y = -((n + 1) / 2) *
            // high + linePad with integer division. For n = 5 heroes above it, that is -3 * 140 +
            // 20 = -400.
            int curHerosCount = LJUIDataHeroList.Instance.cateSummonHeros.Count + LJUIDataHeroList.Instance.cateCanSummonHeros.Count;
            if (LJUIDataHeroList.Instance.cateUnSummonHeros.Count != 0)
            {
                UIUtils.SetActive(splitLineTran.gameObject, true);
                splitLineTran.gameObject.transform.localPosition = new Vector3(0, -((curHerosCount + 1) / 2) * high + linePad, 0);
            }
            for (int i = 0; i < LJUIDataHeroList.Instance.cateUnSummonHeros.Count; i++)
            {
                Vector3 position = Vector3.zero;
                // When the heroes above fill whole rows, slots continue with topPad2. For n = 4
                // and CurCount 4, the item goes left at y = -120 - 280 = -400.
                if (curHerosCount % 2 == 0)
                {
                    if ((CurCount) % 2 == 0)
                    {
                        position = new Vector3(leftPad, -topPad2 + (CurCount / 2) * -high, 0);
                    }
                    else
                    {
                        position = new Vector3(rightPad, -topPad2 + (CurCount / 2) * -high, 0);
                    }
                }
                else
                {
                    // With an odd count above, the slot is shifted by one so the group starts in
                    // the left column of a new row. For n = 5 and CurCount 5, (5 + 1) is even,
                    // giving left, row 3, y = -120 - 420 = -540, below the line at -400.
                    if ((CurCount + 1) % 2 == 0)
                    {
                        position = new Vector3(leftPad, -topPad1 + (CurCount + 1) / 2 * -high, 0);
                    }
                    else
                    {
                        position = new Vector3(rightPad, -topPad1 + (CurCount + 1) / 2 * -high, 0);
                    }
                }
                if (CurCount >= 8)
                {
					LJLoadHeroTask task = new LJLoadHeroTask(CurCount - 8, i, ESummonHero.UnSummon, position, team);
                    team.AddTask(task);
                    ++CurCount;
                }
                else
                {
                    AppOneUnSummonHero(i, position);
                    ++CurCount;
                }
            }
            // The team is handed to the manager only when at least one item was deferred, that is,
            // when the list has more than eight items.
            if (team.TaskCount > 0)
            {
				LJLoadTaskManager.Instance.AddTaskTeam(team);
            }
            else
                team = null;

        }

        /// <summary>
        /// userData holds the index within that group's own category list, so listeners must pair
        /// clickIndex with the event name to know which list it refers to; int.Parse throws if
        /// userData is not numeric.
        /// </summary>
        void OnSummonBtnClick(object obj)
        {
            LJUIButton tempButton = (LJUIButton)obj;
            int tempButtonID = int.Parse(tempButton.userData);
            LJUIDataHeroList LJUIDataHeroListInstance = LJUIDataHeroList.Instance;
            LJUIDataHeroListInstance.clickIndex = tempButtonID;
            SendMessage(SummonHeroClickEvent);
        }
        void OnUnSummonBtnClick(object obj)
        {
            LJUIButton tempButton = (LJUIButton)obj;
            int tempButtonID = int.Parse(tempButton.userData);
            LJUIDataHeroList LJUIDataHeroListInstance = LJUIDataHeroList.Instance;
            LJUIDataHeroListInstance.clickIndex = tempButtonID;
            SendMessage(UnSummonHeroClickEvent);
        }
        void OnCanSummonBtnClick(object obj)
        {
            LJUIButton tempButton = (LJUIButton)obj;
            int tempButtonID = int.Parse(tempButton.userData);
            LJUIDataHeroList LJUIDataHeroListInstance = LJUIDataHeroList.Instance;
            LJUIDataHeroListInstance.clickIndex = tempButtonID;
            SendMessage(CanSummonHeroClickEvent);
        }

        /// <summary>
        /// SetModel runs only after the base Show accepts the argument, and the result mirrors the
        /// base result.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                SetModel(true, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// While the scale animation is unfinished, Destroy only sets delayDestroy and returns,
        /// keeping widget references and the data singleton's delegate in place. Otherwise it
        /// clears them and unhooks GetUIItemByHeroId so the singleton no longer calls into this
        /// panel.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            closeBtn = null;
            scrollList = null;
            tab = null;
            LJUIDataHeroList.Instance.GetUIItemByHeroId = null;
            base.Destroy();
        }

        /// <summary>
        /// Returns null for any id not in heroUIItems, including every id between UpdateHeroList
        /// clearing the map and the items being added again.
        /// </summary>
        public GameObject GetUIItemByHeroId(int id)
        {
            GameObject itemObj = null;
            if (heroUIItems.TryGetValue(id, out itemObj))
            {
                return itemObj;
            }
            return null;
        }

    }
}
