/*
 * Drives the mission detail panel shown before a fight: it looks up the current mission's table
 * and shows cost, daily remaining attempts, stars, the enemy team and the reward items, and it
 * turns button clicks into named panel messages. IntialValues binds the widgets and fires data
 * queries. Each answer lands in OnDataQuery, which stores the config and player objects and, once
 * all five are present, runs UpdateAllianceStyle and FillData. In alliance return mode (not a
 * shortcut mission) the enemy slots follow alliance Tuitu state instead: RequestFightPlayerInfo
 * subscribes to alliance changes, and OnDataChange routes the results to
 * UpdateAllianceTuituCurInfo. SwitchBack and SwitchTop drop and restore that subscription while
 * the panel is covered, and Destroy unregisters the handlers and releases the widgets.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.MercenarySoldier2.Domain;
    using Cymevel.MercenarySoldier2.Protocols;

    /// <summary>
    /// Holds references to every widget it fills, the five looked-up data objects and the
    /// per-refresh monster lists. The widget references are found once in IntialValues and dropped
    /// in Destroy.
    /// </summary>
    public class LJUIPanelMissionInfo : LJUIPanel
    {
        /// <summary>
        /// Visible only in alliance return mode; a click sends AllStarBtnClickEvent.
        /// </summary>
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _AllStarBtn;
        public const string AllStarBtnClickEvent = "AllStarBtnClickEvent";
        public const string BackBtnEvent = "BackBtnEvent";
        /// <summary>
        /// Cleared by FillSurplusData when no daily attempts remain, and reset to true at the start
        /// of every FillData. OnNextBtnClick checks it before the strength flag.
        /// </summary>
        private bool _isHasChance = true;
        /// <summary>
        /// Set in FillData by comparing current strength with the mission cost; when false, Next
        /// opens the low-strength dialog instead of sending NextBtnEvent.
        /// </summary>
        private bool _isHasStrength = true;
        private Cymevel.Mercenary2.Data.LJDtPItemCfg _itemCfg;
        private Cymevel.Mercenary2.Data.LJDtEquipCfg _equipCfg;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelFightInfo;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelFightTitle;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelSpend;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelSpendInfo;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelSurplus;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelSurplusInfo;
        /// <summary>
        /// The five enemy slot wrappers built in FindMonsterWeight; slot i matches the widgets
        /// whose names end in i+1.
        /// </summary>
        private List<MonsterWrapper> _monsterList = new List<MonsterWrapper>();
        private Cymevel.Mercenary2.Data.LJDtMonsterCfg _monsterCfg;
        private Cymevel.Mercenary2.Data.LJDtMonsterTeamCfg _monsterTeamCfg;
        private Cymevel.Mercenary2.Data.LJDtPlayerMe _playerMe;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _challengeLabel;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _fighterImage;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _figherNameLabel;
        private UnityEngine.GameObject _goClearMission;
        private UnityEngine.GameObject _goMissionStar;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgStar1;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgStar2;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgStar3;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage _imgWipeIcon;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnNext;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnBack;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnClearMissionOneTime;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnClearMissionTenTime;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton _btnReset;
        /// <summary>
        /// The five HP bars found under allianceTuitu2, parallel to deadLabel and indexed by a
        /// monster's position in monsterPairs.
        /// </summary>
        private List<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar> monHp = new List<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar>();
        /// <summary>
        /// Set when the panel loses top position in alliance return mode, so that SwitchTop knows
        /// to re-request the current fighter.
        /// </summary>
        private bool isRefreshInfo;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel _labelWipeScrollNum;
        public const string ClearMissionOneTimeBtnEvent = "ClearMissionOneTimeBtnEvent";
        public const string ClearMissionTenTimeBtnEvent = "ClearMissionTenTimeBtnEvent";
        public const string NextBtnEvent = "NextBtnEvent";
        private const int MaxShowMonsterCount = 5;
        private const int MaxShowEquipCount = 5;
        /// <summary>
        /// Enemies in display order after sorting by the boss flag; rebuilt on each fill.
        /// </summary>
        private List<MonsterPair> monsterPairs;
        /// <summary>
        /// Enemies in config order, filled only by FillAlliacneMonsterData. An entry's CfgIndex
        /// equals its position here, which lets alliance monster ids map back to a total health.
        /// </summary>
        private List<MonsterPair> cfgMonster;
        /// <summary>
        /// The five died labels, parallel to monHp.
        /// </summary>
        private List<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel> deadLabel = new List<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>();
        /// <summary>
        /// The five reward slot wrappers; slot j shows ShowItem[j].
        /// </summary>
        private List<EquipWrapper> _equipList = new List<EquipWrapper>();
        public const string RestBtnEvent = "RestBtnEvent";
        public const string TipsBtnClickEvent = "TipsBtnClickEvent";
        /// <summary>
        /// These four roots are found by name in IntialValues and switched on together by
        /// UpdateAllianceStyle when they exist.
        /// </summary>
        private Transform normalPveTran;
        private Transform allianceTuitu1;
        private Transform allianceTuitu2;
        private Transform allianceTuitu3;

        public LJUIPanelMissionInfo(int id) : base(id)
        {
        }

        /// <summary>
        /// When the scale animation has not finished, only delayDestroy is set and nothing is
        /// released. The full teardown below runs only once isScaleDone is true.
        /// </summary>
        public override void Destroy()
        {
            if (!base.isScaleDone)
            {
                base.delayDestroy = true;
            }
            else
            {
                // Removes the change handlers added in IntialValues and RequestFightPlayerInfo, so
                // OnDataChange is no longer registered under either id once the widgets are
                // dropped.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xb8, this.OnDataChange));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xca, this.OnDataChange));
                this._goClearMission = null;
                this._goMissionStar = null;
                this._btnNext = null;
                this._btnBack = null;
                this._btnClearMissionOneTime = null;
                this._btnClearMissionTenTime = null;
                this._btnReset = null;
                this._labelFightTitle = null;
                this._labelFightInfo = null;
                this._labelSpend = null;
                this._labelSpendInfo = null;
                this._labelSurplus = null;
                this._labelSurplusInfo = null;
                if (this._imgStar1 != null)
                {
                    this._imgStar1.Destroy();
                    this._imgStar1 = null;
                }
                if (this._imgStar2 != null)
                {
                    this._imgStar2.Destroy();
                    this._imgStar2 = null;
                }
                if (this._imgStar3 != null)
                {
                    this._imgStar3.Destroy();
                    this._imgStar3 = null;
                }
                // Each wrapper destroys its own image widgets in Release before the list is
                // cleared and set to null. After this the panel cannot be filled again.
                if (this._monsterList != null)
                {
                    for (int i = 0; i < this._monsterList.Count; i++)
                    {
                        this._monsterList[i].Release();
                        this._monsterList[i] = null;
                    }
                    this._monsterList.Clear();
                    this._monsterList = null;
                }
                if (this._equipList != null)
                {
                    for (int j = 0; j < this._equipList.Count; j++)
                    {
                        this._equipList[j].Release();
                        this._equipList[j] = null;
                    }
                    this._equipList.Clear();
                    this._equipList = null;
                }
                this._itemCfg = null;
                this._equipCfg = null;
                this._monsterCfg = null;
                this._monsterTeamCfg = null;
                this._playerMe = null;
                // Base teardown runs after the panel's own references are released.
                base.Destroy();
            }
        }

        /// <summary>
        /// Builds the enemy list for one alliance round, where round indexes
        /// missionTab.MonsterGroupID; round 2, for example, reads its third entry. Unlike
        /// FillMonsterData, it also fills cfgMonster, stamps each pair's CfgIndex and places the
        /// sorted pairs into the slots from the last slot backwards.
        /// </summary>
        private void FillAlliacneMonsterData(int round)
        {
            // The mission id comes from the map manager here, not from the fight type as in
            // FillData.
            ushort missionId = (ushort) LJMapManager.Instance.GetCurMissionId();
            LJDtMonsterTeamTab monsterTeamTab = null;
            LJDtMissionTab missionTab = LJMapManager.Instance.GetMissionTab(missionId);
            if (missionTab != null)
            {
                int monsterTeamId = missionTab.MonsterGroupID[round];
                monsterTeamTab = LJUIUtils.Instance.GetMonsterTeamTab(monsterTeamId);
            }
            if (monsterTeamTab != null)
            {
                // Both lists are replaced, so results from a previous round do not carry over.
                this.monsterPairs = new List<MonsterPair>();
                this.cfgMonster = new List<MonsterPair>();
                // Ids that are zero or negative stay -1, so the checks below skip them.
                int monster1 = -1;
                int monster2 = -1;
                int monster3 = -1;
                int monster4 = -1;
                int monster5 = -1;
                if (monsterTeamTab.Monster1 > 0)
                {
                    monster1 = monsterTeamTab.Monster1;
                }
                if (monsterTeamTab.Monster2 > 0)
                {
                    monster2 = monsterTeamTab.Monster2;
                }
                if (monsterTeamTab.Monster3 > 0)
                {
                    monster3 = monsterTeamTab.Monster3;
                }
                if (monsterTeamTab.Monster4 > 0)
                {
                    monster4 = monsterTeamTab.Monster4;
                }
                if (monsterTeamTab.Monster5 > 0)
                {
                    monster5 = monsterTeamTab.Monster5;
                }
                // Counts only monsters whose table was found. With Monster1 missing and Monster2
                // and Monster3 present, those two get CfgIndex 0 and 1.
                int cfgIndex = 0;
                if (monster1 > 0)
                {
                    LJDtMonsterTab monsterTab = LJUIUtils.Instance.GetMonsterTab(monster1);
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                        pair.CfgIndex = cfgIndex;
                        cfgIndex++;
                        this.cfgMonster.Add(pair);
                    }
                }
                if (monster2 > 0)
                {
                    LJDtMonsterTab monsterTab = LJUIUtils.Instance.GetMonsterTab(monster2);
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                        pair.CfgIndex = cfgIndex;
                        cfgIndex++;
                        this.cfgMonster.Add(pair);
                    }
                }
                if (monster3 > 0)
                {
                    LJDtMonsterTab monsterTab = LJUIUtils.Instance.GetMonsterTab(monster3);
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                        pair.CfgIndex = cfgIndex;
                        cfgIndex++;
                        this.cfgMonster.Add(pair);
                    }
                }
                if (monster4 > 0)
                {
                    LJDtMonsterTab monsterTab = LJUIUtils.Instance.GetMonsterTab(monster4);
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                        pair.CfgIndex = cfgIndex;
                        cfgIndex++;
                        this.cfgMonster.Add(pair);
                    }
                }
                if (monster5 > 0)
                {
                    LJDtMonsterTab monsterTab = LJUIUtils.Instance.GetMonsterTab(monster5);
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                        pair.CfgIndex = cfgIndex;
                        cfgIndex++;
                        this.cfgMonster.Add(pair);
                    }
                }
            }
            // Ascending boolean order puts non-bosses first and bosses last. List.Sort does not
            // promise to keep the config order among equal entries.
            this.monsterPairs.Sort(delegate (MonsterPair hero1, MonsterPair hero2) {
                return hero1.IsBoss.CompareTo(hero2.IsBoss);
            });
            // Pair i goes to slot Count-1-i. With five slots and three pairs, pairs 0, 1 and 2
            // fill slots 4, 3 and 2, and slots 1 and 0 are hidden. The last argument passed to
            // FillData is the pair position i.
            for (int i = 0; i < this._monsterList.Count; i++)
            {
                int index = (this._monsterList.Count - i) - 1;
                if (i < this.monsterPairs.Count)
                {
                    MonsterPair monster = this.monsterPairs[i];
                    if (monster.IsBoss)
                    {
                        // The type string ends up in the icon button's userData and is read back
                        // as part 3 of the tip key.
                        this._monsterList[index].FillData(this, monster.MonsterId, monster.MonsterIconId, monster.MonsterQuality, monster.MonsterLevel, monster.StarCount, "boss", i);
                    }
                    else
                    {
                        this._monsterList[index].FillData(this, monster.MonsterId, monster.MonsterIconId, monster.MonsterQuality, monster.MonsterLevel, monster.StarCount, "other", i);
                    }
                }
                else
                {
                    this._monsterList[index].Clear();
                }
            }
        }

        /// <summary>
        /// Refreshes everything that depends on the current mission. It first resets both gates and
        /// hides the optional widgets (sweep group, stars, remaining count, reset button), so
        /// nothing from a previous fill survives. The helpers then show only what the current fight
        /// type and mission type call for.
        /// </summary>
        private void FillData()
        {
            this._isHasChance = true;
            this._isHasStrength = true;
            UIUtils.SetActive(this._goClearMission, false);
            UIUtils.SetActive(this._goMissionStar, false);
            this._labelSurplus.SetVisible(false);
            this._labelSurplusInfo.SetVisible(false);
            this._btnReset.Visible = false;
            ushort curMissionId = (ushort) LJMapManager.Instance.GetCurMissionId();
            // In alliance return mode, Next is shown only when the mission passes the map
            // manager's pass check; otherwise its visibility is left as it was.
            if (LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission)
            {
                LJMapPassError error = LJMapManager.Instance.CheckMissionNotPassPrompt(curMissionId);
                if (error != LJMapPassError.Pass)
                {
                    this._btnNext.Visible = false;
                }
                else
                {
                    this._btnNext.Visible = true;
                }
            }
            // The mission id depends on the fight type: PVE and alliance fights use the map
            // manager, and activity fights use the everyday data. Any other type leaves the id at
            // 0, and the table lookup below decides the outcome.
            ushort curFightMapId = 0;
            ushort curFightMissionId = 0;
            if ((LJUIHelperFight.Instance.FightType == LJFightType.PveFight) || (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight))
            {
                curFightMapId = (ushort) LJMapManager.Instance.GetCurMapId();
                curFightMissionId = (ushort) LJMapManager.Instance.GetCurMissionId();
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                curFightMissionId = (ushort) LJUIDataEveryday.Instance.GetMissionId();
            }
            LJDtMissionTab missionTab = LJMapManager.Instance.GetMissionTab(curFightMissionId);
            // Without a table or a reward list, the panel keeps its previous labels and only hides
            // Next.
            if (missionTab == null)
            {
                this._btnNext.Visible = false;
            }
            else if (missionTab.ShowItem == null)
            {
                this._btnNext.Visible = false;
            }
            else
            {
                // The strength needed is both costs together. Cost 6 and CostWin 2 give 8, so a
                // player with 7 strength fails the gate and Next opens the low-strength dialog.
                int cost = missionTab.Cost + missionTab.CostWin;
                this._isHasStrength = this._playerMe.CurStrength >= cost;
                this._labelFightTitle.SetTextByKeyWord(missionTab.MissionName, string.Empty, string.Empty);
                this._labelFightInfo.SetTextByKeyWord(missionTab.MissionInfo, string.Empty, string.Empty);
                // The mission description is shown only for activity fights.
                if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
                {
                    this._labelFightInfo.Visible = true;
                }
                else
                {
                    this._labelFightInfo.Visible = false;
                }
                this._labelSpendInfo.SetText(cost.ToString(), 0);
                if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
                {
                    this._labelFightInfo.Visible = true;
                }
                else
                {
                    this._labelFightInfo.Visible = false;
                }
                // Remaining attempts, sweep counts and stars apply only to plain PVE fights.
                // Alliance and activity fights keep them hidden from the reset at the top of this
                // method.
                if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
                {
                    this.FillSurplusData(missionTab, curFightMapId, curFightMissionId);
                    this.FillStarData(missionTab);
                }
                // In alliance return mode the enemy slots are filled from alliance state by
                // UpdateAllianceStyle instead.
                if (LJUIHelperFight.Instance.IsShortcutMission || !LJUIDataFight.Instance.IsBackToAlliance)
                {
                    this.FillMonsterData(missionTab);
                }
                // Rewards are filled for every fight type that has a mission table with a reward
                // list.
                this.FillEquipData(missionTab);
            }
        }

        /// <summary>
        /// Shows up to five reward entries from ShowItem. Every slot is hidden first, and slot j is
        /// shown again only when ShowItem[j] is found in either config. An unknown id therefore
        /// leaves a gap at its position rather than shifting later items forward.
        /// </summary>
        private void FillEquipData(LJDtMissionTab missionTab)
        {
            for (int i = 0; i < this._equipList.Count; i++)
            {
                this._equipList[i].Clear();
            }
            for (int j = 0; j < missionTab.ShowItem.Count; j++)
            {
                // Only five slots exist (built in FindEquipWeight), so entries from index 5 onward
                // are ignored.
                if (j == 5)
                {
                    break;
                }
                int equipId = 0;
                int equipIconId = 0;
                int equipQuality = 0;
                int itemId = missionTab.ShowItem[j];
                LJItemTypeEnum itemType = LJItemTypeEnum.None;
                LJDtEquipTab equipTab = this._equipCfg.GetTab(itemId) as LJDtEquipTab;
                if (equipTab != null)
                {
                    equipId = equipTab.Id;
                    equipIconId = equipTab.IconResId;
                    equipQuality = equipTab.Quality;
                    itemType = LJItemTypeEnum.Equip;
                }
                // The item table is checked second, so an id present in both configs takes the
                // item's icon, quality and type.
                LJDtPItemTab itemTab = this._itemCfg.GetTab(itemId) as LJDtPItemTab;
                if (itemTab != null)
                {
                    equipId = itemTab.Id;
                    equipIconId = itemTab.IconResId;
                    equipQuality = itemTab.Quality;
                    itemType = (LJItemTypeEnum) itemTab.Type;
                }
                if ((equipTab != null) || (itemTab != null))
                {
                    this._equipList[j].FillData(this, equipId, equipIconId, equipQuality, itemType);
                }
            }
        }

        /// <summary>
        /// Fills the enemy slots for normal missions from the last monster group of the mission,
        /// using the locally cached configs rather than LJUIUtils. All slots are hidden first. The
        /// pairs are sorted bosses first and placed from slot 0 upward, so with two pairs, slots 2
        /// to 4 stay hidden.
        /// </summary>
        private void FillMonsterData(LJDtMissionTab missionTab)
        {
            for (int i = 0; i < this._monsterList.Count; i++)
            {
                this._monsterList[i].Clear();
            }
            int mosterTeamId = 0;
            // With no groups the id stays 0; a failed team lookup leaves every slot hidden.
            if (missionTab.MonsterGroupID.Count > 0)
            {
                mosterTeamId = missionTab.MonsterGroupID[missionTab.MonsterGroupID.Count - 1];
            }
            // The as cast yields null when the tab is missing or of another type, which skips the
            // fill.
            LJDtMonsterTeamTab teamTab = this._monsterTeamCfg.GetTab(mosterTeamId) as LJDtMonsterTeamTab;
            if (teamTab != null)
            {
                ushort monster1 = teamTab.Monster1;
                ushort monster2 = teamTab.Monster2;
                ushort monster3 = teamTab.Monster3;
                ushort monster4 = teamTab.Monster4;
                ushort monster5 = teamTab.Monster5;
                this.monsterPairs = new List<MonsterPair>();
                if (monster1 != 0)
                {
                    LJDtMonsterTab monsterTab = this._monsterCfg.GetTab(monster1) as LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                    }
                }
                if (monster2 != 0)
                {
                    LJDtMonsterTab monsterTab = this._monsterCfg.GetTab(monster2) as LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                    }
                }
                if (monster3 != 0)
                {
                    LJDtMonsterTab monsterTab = this._monsterCfg.GetTab(monster3) as LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                    }
                }
                if (monster4 != 0)
                {
                    LJDtMonsterTab monsterTab = this._monsterCfg.GetTab(monster4) as LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                    }
                }
                if (monster5 != 0)
                {
                    LJDtMonsterTab monsterTab = this._monsterCfg.GetTab(monster5) as LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair pair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality, monsterTab.Level, monsterTab.Star, monsterTab.Health);
                        this.monsterPairs.Add(pair);
                    }
                }
                // The reversed comparison sorts true before false, so bosses come first, the
                // opposite of FillAlliacneMonsterData.
                this.monsterPairs.Sort(delegate (MonsterPair hero1, MonsterPair hero2) {
                    return hero2.IsBoss.CompareTo(hero1.IsBoss);
                });
                // A team has at most five monster ids, matching the five slots, so index i stays
                // in range.
                for (int i = 0; i < this.monsterPairs.Count; i++)
                {
                    MonsterPair monster = this.monsterPairs[i];
                    if (monster.IsBoss)
                    {
                        this._monsterList[i].FillData(this, monster.MonsterId, monster.MonsterIconId, monster.MonsterQuality, monster.MonsterLevel, monster.StarCount, "boss", i);
                    }
                    else
                    {
                        this._monsterList[i].FillData(this, monster.MonsterId, monster.MonsterIconId, monster.MonsterQuality, monster.MonsterLevel, monster.StarCount, "other", i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns today's wins on the mission and, as a side effect, stores the mission's reset
        /// count in LJUIDataMap; with no mission record both are 0. FillSurplusData relies on this
        /// write happening before it reads resetNumber.
        /// </summary>
        private int GetMissionDayFightWinCount(ushort curFightMapId, ushort curFightMissionId)
        {
            LJDtMission mission = this._playerMe.GetMission(curFightMapId, curFightMissionId);
            if (mission == null)
            {
                LJUIDataMap.Instance.resetNumber = 0;
                return 0;
            }
            LJUIDataMap.Instance.resetNumber = mission.ResetNumber;
            return mission.DayWinFightCount;
        }

        /// <summary>
        /// Stars apply only to mission types 2 and 3, and the count comes from the map manager. The
        /// stars are hidden and then shown cumulatively, so 2 shows the first two, and any value
        /// outside 1 to 3 shows none. Only a full three-star record reveals the sweep group.
        /// </summary>
        private void FillStarData(LJDtMissionTab missionTab)
        {
            if ((missionTab.MissionType == 2) || (missionTab.MissionType == 3))
            {
                int curMissionStar = LJMapManager.Instance.GetCurMissionStar();
                UIUtils.SetActive(this._goMissionStar, true);
                this._imgStar1.SetVisible(false);
                this._imgStar2.SetVisible(false);
                this._imgStar3.SetVisible(false);
                if (curMissionStar == 1)
                {
                    this._imgStar1.SetVisible(true);
                }
                if (curMissionStar == 2)
                {
                    this._imgStar1.SetVisible(true);
                    this._imgStar2.SetVisible(true);
                }
                if (curMissionStar == 3)
                {
                    this._imgStar1.SetVisible(true);
                    this._imgStar2.SetVisible(true);
                    this._imgStar3.SetVisible(true);
                    UIUtils.SetActive(this._goClearMission, true);
                }
            }
        }

        /// <summary>
        /// For mission type 3 the daily allowance grows by one limit per reset: remaining = limit *
        /// (resets + 1) - wins today. With limit 3, one reset and 4 wins, remaining is 2 and the
        /// label reads "2 / 3". With 6 wins it is 0, so the chance gate closes and the reset button
        /// appears. Other mission types have no limit and offer a fixed sweep of 10.
        /// </summary>
        private void FillSurplusData(LJDtMissionTab missionTab, int curMapId, int curMissionId)
        {
            if (missionTab.MissionType == 3)
            {
                // Must run first, because it writes the resetNumber used in the formula just
                // below.
                int missionDayFightWinCount = this.GetMissionDayFightWinCount((ushort) curMapId, (ushort) curMissionId);
                LJUIDataMap.Instance.missionDayFightCount = missionDayFightWinCount;
                int dailyLimit = missionTab.FightLimitTimesEveryDay;
                int remaining = (dailyLimit * (LJUIDataMap.Instance.resetNumber + 1)) - missionDayFightWinCount;
                // The gate is taken before clamping, so any remaining count at or below zero
                // blocks Next.
                this._isHasChance = remaining > 0;
                if (remaining < 0)
                {
                    remaining = 0;
                }
                this._btnClearMissionTenTime.SetText("WipeNum", dailyLimit.ToString(), string.Empty);
                LJUIDataMap.Instance.wipeOutTime = (byte) remaining;
                this._labelSurplus.SetVisible(true);
                this._labelSurplusInfo.SetVisible(true);
                if (!this._isHasChance)
                {
                    this._btnReset.Visible = true;
                }
                this._labelSurplusInfo.SetText(string.Format("{0} / {1}", remaining, dailyLimit), 0);
                // The ten-sweep button ends up showing the remaining count, replacing the limit
                // written a few lines above.
                this._btnClearMissionTenTime.SetText("WipeNum", remaining.ToString(), string.Empty);
            }
            else
            {
                this._btnClearMissionTenTime.SetText("WipeNum", "10", string.Empty);
                LJUIDataMap.Instance.wipeOutTime = 10;
            }
            // The sweep ticket count is refreshed on every call, in both branches.
            this._labelWipeScrollNum.SetText(this.CheckWipeScrollNum().ToString(), 0);
        }

        /// <summary>
        /// Creates the five reward slot wrappers from widget names ending in 1 to 5. Each icon
        /// button stores its 1-based slot number as userData, which OnEquipTipsBtnClick turns back
        /// into a ShowItem index.
        /// </summary>
        private void FindEquipWeight()
        {
            for (int i = 1; i <= 5; i++)
            {
                EquipWrapper item = new EquipWrapper {
                    Go = FindChild("LJUIEquip" + i, this.cachedTransform, false).gameObject,
                    IconPhoto = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageEquip" + i, (UnityEngine.Transform)null, true),
                    IconQuality = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageEquipSide" + i, (UnityEngine.Transform)null, true),
                    IconFrag = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageChipIcon" + i, (UnityEngine.Transform)null, true),
                    IconBtn = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonEquipIcon" + i, (UnityEngine.Transform)null, true)
                };
                item.IconBtn.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnEquipTipsBtnClick));
                item.IconBtn.userData = i.ToString();
                this._equipList.Add(item);
            }
        }

        /// <summary>
        /// Creates the five enemy slot wrappers. All icon buttons share OnIconBtnClick and are told
        /// apart by the userData that MonsterWrapper.FillData sets.
        /// </summary>
        private void FindMonsterWeight()
        {
            for (int i = 1; i <= 5; i++)
            {
                MonsterWrapper item = new MonsterWrapper {
                    Go = FindChild("LJUIEnemy" + i, this.cachedTransform, false).gameObject
                };
                string name = "LJUIImageIcon" + i;
                item.IconPhoto = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>(name, (UnityEngine.Transform)null, true);
                item.IconBtn = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonHeroIcon" + i, (UnityEngine.Transform)null, true);
                item.IconBtn.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnIconBtnClick));
                string sideName = "LJUIImageSide" + i;
                item.IconQuality = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>(sideName, (UnityEngine.Transform)null, true);
                for (int j = 1; j <= 5; j++)
                {
                    // Star widget names put the star number first and the slot number last, so
                    // star 3 of slot 2 is "3LJUIImageEnemyStar2".
                    string starName = j + "LJUIImageEnemyStar" + i;
                    item.IconStar[j - 1] = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>(starName, (UnityEngine.Transform)null, true);
                }
                // The table name handed to ResetNGUITable after each fill of this slot.
                item.TableName = "LJUISmallStar" + i;
                this._monsterList.Add(item);
            }
        }

        /// <summary>
        /// Shows a chapter whose current mission is not this one. It lists the enemies of the third
        /// group (round 2), gives each configured enemy its died label instead of an HP bar, and
        /// hides Next, the challenge label and the current fighter.
        /// </summary>
        private void FillPassAllianceTuituInfo()
        {
            Transform transform = FindChild("LJUIEnemy9", this.cachedTransform, false);
            this.FillAlliacneMonsterData(2);
            // cfgMonster holds at most five entries, matching the five bars and labels.
            int count = this.cfgMonster.Count;
            for (int i = 0; i < count; i++)
            {
                this.monHp[i].Visible = false;
                this.deadLabel[i].Visible = true;
            }
            if (this._btnNext.Visible)
            {
                this._btnNext.Visible = false;
            }
            this._challengeLabel.SetVisible(false);
            if (transform != null)
            {
                UIUtils.SetActive(transform.gameObject, false);
            }
        }

        /// <summary>
        /// Returns the stack size of the first bag entry whose id equals the game-master sweep
        /// ticket id, or 0 when none is held. Later entries with the same id are not added.
        /// </summary>
        private int CheckWipeScrollNum()
        {
            foreach (LJDtBagItem item in this._playerMe.BagItems)
            {
                if (item.ItemId == LJUIUtils.Instance.GetGameMasterTab().SweepTicketId)
                {
                    return item.Number;
                }
            }
            return 0;
        }

        /// <summary>
        /// Finds every widget by name once, builds the slot wrappers, wires the button handlers and
        /// then fires the data queries. The answers arrive in OnDataQuery, which waits until all
        /// five data objects are present before the first fill.
        /// </summary>
        public override void IntialValues()
        {
            this._goClearMission = FindChild("LJUIWipeOut", this.cachedTransform, false).gameObject;
            this._goMissionStar = FindChild("LJUIStar", this.cachedTransform, false).gameObject;
            this._btnNext = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonStart", (UnityEngine.Transform)null, true);
            this._btnBack = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
            this._btnReset = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonBuy", (UnityEngine.Transform)null, true);
            this._btnClearMissionOneTime = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonWipeOut1", (UnityEngine.Transform)null, true);
            this._btnClearMissionTenTime = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonWipeOut10", (UnityEngine.Transform)null, true);
            this._labelFightTitle = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelFightTitle", (UnityEngine.Transform)null, true);
            this._labelFightInfo = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelFightInfo", (UnityEngine.Transform)null, true);
            this._labelSpend = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSpend", (UnityEngine.Transform)null, true);
            this._labelSpendInfo = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSpendInfo", (UnityEngine.Transform)null, true);
            this._labelSurplus = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSurplus", (UnityEngine.Transform)null, true);
            this._labelSurplusInfo = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelSurplusInfo", (UnityEngine.Transform)null, true);
            this._labelWipeScrollNum = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelQuantity", (UnityEngine.Transform)null, true);
            this._imgStar1 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageStar1", (UnityEngine.Transform)null, true);
            this._imgStar2 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageStar2", (UnityEngine.Transform)null, true);
            this._imgStar3 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageStar3", (UnityEngine.Transform)null, true);
            this._imgWipeIcon = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageTexture", (UnityEngine.Transform)null, true);
            this._AllStarBtn = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIButton>("LJUIButtonFaction", (UnityEngine.Transform)null, true);
            this._challengeLabel = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelchallenge", (UnityEngine.Transform)null, true);
            this._fighterImage = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIImage>("LJUIImageIcon9", (UnityEngine.Transform)null, true);
            this._figherNameLabel = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelName", (UnityEngine.Transform)null, true);
            this._AllStarBtn.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnAllStarBtnClick));
            this.normalPveTran = FindChild("LJUIImageGather", this.cachedTransform, false);
            this.allianceTuitu1 = FindChild("LJUIImageFaction", this.cachedTransform, false);
            this.allianceTuitu2 = FindChild("LJUIGameObjectStrip", this.cachedTransform, false);
            this.allianceTuitu3 = FindChild("LJUIGameObjectName", this.cachedTransform, false);
            // HP bars and died labels are searched only under allianceTuitu2. List position k
            // holds the widget whose name ends in k+1.
            Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar hpBar1 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar>("LJUIProgressHeroHp1", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar hpBar2 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar>("LJUIProgressHeroHp2", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar hpBar3 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar>("LJUIProgressHeroHp3", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar hpBar4 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar>("LJUIProgressHeroHp4", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar hpBar5 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar>("LJUIProgressHeroHp5", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUILabel diedLabel1 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelDied1", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUILabel diedLabel2 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelDied2", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUILabel diedLabel3 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelDied3", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUILabel diedLabel4 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelDied4", this.allianceTuitu2, true);
            Cymevel.Mercenary2.UI.Show.Widget.LJUILabel diedLabel5 = base.FindWidget<Cymevel.Mercenary2.UI.Show.Widget.LJUILabel>("LJUILabelDied5", this.allianceTuitu2, true);
            this.monHp.Add(hpBar1);
            this.monHp.Add(hpBar2);
            this.monHp.Add(hpBar3);
            this.monHp.Add(hpBar4);
            this.monHp.Add(hpBar5);
            this.deadLabel.Add(diedLabel1);
            this.deadLabel.Add(diedLabel2);
            this.deadLabel.Add(diedLabel3);
            this.deadLabel.Add(diedLabel4);
            this.deadLabel.Add(diedLabel5);
            this.FindMonsterWeight();
            this.FindEquipWeight();
            // The sweep ticket icon is set once here from the game-master table, not on each fill.
            int id = LJUIUtils.Instance.GetItemTab(LJUIUtils.Instance.GetGameMasterTab().SweepTicketId).IconResId;
            this._imgWipeIcon.SetIcon(id);
            this._btnNext.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnNextBtnClick));
            this._btnBack.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnBackBtnClick));
            this._btnClearMissionOneTime.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnClearMissionOneTimeBtnClick));
            this._btnClearMissionTenTime.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnClearMissionTenTimeBtnClick));
            this._btnReset.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnResetBtnClick));
            this._btnReset.Visible = false;
            // Four queries with QPAll, each answered through OnDataQuery, which sorts the results
            // by their type.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0x10, this.OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, this.OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(14, this.OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(15, this.OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            // Registered here and removed in Destroy; OnDataChange needs it to react to money,
            // sweep, bag and strength changes.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(0xb8, this.OnDataChange));
        }

        private void OnAllStarBtnClick(object obj)
        {
            this.SendMessage("AllStarBtnClickEvent");
        }

        private void OnBackBtnClick(object obj)
        {
            this.SendMessage("BackBtnEvent");
        }

        /// <summary>
        /// Called when the low-strength dialog closes; strength is bought only when the player
        /// chose Ok.
        /// </summary>
        private void OnCallBackDialogLowPhysical(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJUIDataBuyPhysical.Instance.BuyPhysical();
            }
        }

        private void OnClearMissionOneTimeBtnClick(object obj)
        {
            this.SendMessage("ClearMissionOneTimeBtnEvent");
        }

        private void OnClearMissionTenTimeBtnClick(object obj)
        {
            this.SendMessage("ClearMissionTenTimeBtnEvent");
        }

        /// <summary>
        /// Reacts to pushed changes. For player data it re-queries or updates labels for each
        /// operation type, and several operations may be handled in one call. For alliance Tuitu
        /// data it forwards current-fighter results to UpdateAllianceTuituCurInfo and turns an
        /// enter result into a new current-fighter request for the selected chapter.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                LJDtPlayerMe me = data as LJDtPlayerMe;
                if (me != null)
                {
                    foreach (LJDtOperationParam param in changeParams)
                    {
                        if (param is LJDtPlayer.OpMoney)
                        {
                            // A fresh player query makes OnDataQuery run FillData again with the
                            // new balance.
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, this.OnDataQuery, new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
                        }
                        if (param is LJDtPlayerMe.OPWipeOutRes)
                        {
                            // The sweep count is the number of per-sweep results. It is applied
                            // locally to the current map and mission before the map is re-queried,
                            // so the refill sees the updated win count.
                            ushort mapId = (ushort) LJMapManager.Instance.GetCurMapId();
                            ushort missionId = (ushort) LJMapManager.Instance.GetCurMissionId();
                            LJDtPlayerMe.OPWipeOutRes res = param as LJDtPlayerMe.OPWipeOutRes;
                            ushort sweepCount = (ushort) res.Res.SweepResults.Count;
                            me.OnMissionWipe(mapId, missionId, sweepCount);
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, this.OnDataQuery, new LJDtQueryParam[] { new LJDtPlayerMe.QPPVEMap() }));
                        }
                        if (param is LJDtPlayerMe.OPBagChangeNotice)
                        {
                            // Only the ticket label needs refreshing after a bag change, so there
                            // is no full refill.
                            this._labelWipeScrollNum.SetText(this.CheckWipeScrollNum().ToString(), 0);
                        }
                        if (param is LJDtPlayer.OPChangeStrengthRes)
                        {
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, this.OnDataQuery, new LJDtQueryParam[] { new LJDtPlayerMe.QPPVEMap() }));
                        }
                    }
                }
            }
            else if (data is LJDtAllianceTuitu)
            {
                LJDtAllianceTuitu pdt = data as LJDtAllianceTuitu;
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes)
                    {
                        this.UpdateAllianceTuituCurInfo(pdt);
                    }
                    else if (param is LJDtAllianceTuitu.OPAllianceTuituEnterRes)
                    {
                        LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer op = new LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer {
                            ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId
                        };
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xca, new LJDtOperationParam[] { op }));
                    }
                }
            }
        }

        /// <summary>
        /// Stores each answer by its type. Once all five are present, every later answer, such as
        /// those triggered by Show or OnDataChange, reruns the full refresh: alliance styling reset
        /// with null, then FillData, then a new current-fighter request in alliance return mode.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPItemCfg)
            {
                this._itemCfg = data as LJDtPItemCfg;
            }
            if (data is LJDtEquipCfg)
            {
                this._equipCfg = data as LJDtEquipCfg;
            }
            if (data is LJDtMonsterCfg)
            {
                this._monsterCfg = data as LJDtMonsterCfg;
            }
            if (data is LJDtMonsterTeamCfg)
            {
                this._monsterTeamCfg = data as LJDtMonsterTeamCfg;
            }
            if (data is LJDtPlayerMe)
            {
                LJDtPlayerMe me = data as LJDtPlayerMe;
                this._playerMe = me;
            }
            if (((((this._itemCfg != null) && (this._equipCfg != null)) && (this._monsterCfg != null)) && (this._monsterTeamCfg != null)) && (this._playerMe != null))
            {
                this.UpdateAllianceStyle(null);
                this.FillData();
                if (LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission)
                {
                    this.RequestFightPlayerInfo();
                }
            }
        }

        /// <summary>
        /// Prepares the reward tip data and sends TipsBtnClickEvent. The mission id is chosen by
        /// fight type as in FillData. The button's 1-based userData picks both the ShowItem entry
        /// and the slot whose position and bounds anchor the tip, so slot "3" reads ShowItem[2] and
        /// _equipList[2].
        /// </summary>
        private void OnEquipTipsBtnClick(object obj)
        {
            ushort curMissionId = 0;
            if ((LJUIHelperFight.Instance.FightType == LJFightType.PveFight) || (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight))
            {
                curMissionId = (ushort) LJMapManager.Instance.GetCurMissionId();
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                curMissionId = (ushort) LJUIDataEveryday.Instance.GetMissionId();
            }
            LJUIButton button = (LJUIButton) obj;
            int index = int.Parse(button.userData);
            LJDtMissionTab missionTab = LJMapManager.Instance.GetMissionTab(curMissionId);
            LJUIDataSign.Instance.itemKey = missionTab.ShowItem[index - 1].ToString();
            LJUIDataSign.Instance.TipsPosition = this._equipList[index - 1].Go.transform.position;
            // The size comes from NGUI's relative widget bounds of the whole slot object.
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(this._equipList[index - 1].Go.transform).size;
            LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(this.cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
            LJUIDataMap.Instance.showTips = tipsType.FightTips;
            this.SendMessage("TipsBtnClickEvent");
        }

        /// <summary>
        /// The userData has the form "id|quality|level|type|index", as built in
        /// MonsterWrapper.FillData. The whole string becomes the tip key, and part 4 selects the
        /// slot used to position the tip. Empty userData, on a slot never filled, does nothing; any
        /// other part count logs an error and sends nothing.
        /// </summary>
        private void OnIconBtnClick(object obj)
        {
            LJUIButton button = (LJUIButton) obj;
            LJUIDataSign.Instance.itemKey = button.userData;
            if (button.userData.Length != 0)
            {
                string[] parts = button.userData.Split(new char[] { '|' });
                if (parts.Length == 5)
                {
                    LJUIDataSign.Instance.TipsPosition = this._monsterList[int.Parse(parts[4])].Go.transform.position;
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(this._monsterList[int.Parse(parts[4])].Go.transform).size;
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(this.cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
                }
                else
                {
                    Debug.LogError("error at panel mission info");
                    return;
                }
                LJUIDataMap.Instance.showTips = tipsType.HeroInfo;
                this.SendMessage("TipsBtnClickEvent");
            }
        }

        /// <summary>
        /// In alliance return mode Next is sent without checks. Otherwise the daily attempt gate is
        /// checked before the strength gate, so a player lacking both sees the attempt error, not
        /// the buy dialog.
        /// </summary>
        private void OnNextBtnClick(object obj)
        {
            if (LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission)
            {
                this.SendMessage("NextBtnEvent");
            }
            else if (!this._isHasChance)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(1, string.Empty);
            }
            else if (!this._isHasStrength)
            {
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("LowPhysical"), LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"), DialogStyle.OK_CLOSE, new LJUIData.UICallBack(this.OnCallBackDialogLowPhysical), false);
            }
            else
            {
                this.SendMessage("NextBtnEvent");
            }
        }

        private void OnResetBtnClick(object obj)
        {
            this.SendMessage("RestBtnEvent");
        }

        /// <summary>
        /// Looks up the selected chapter's info. When its current mission is the one on screen, it
        /// subscribes to alliance changes and asks for the current fighter, whose answer reaches
        /// UpdateAllianceTuituCurInfo through OnDataChange. Otherwise the passed state is shown.
        /// </summary>
        private void RequestFightPlayerInfo()
        {
            AllianceTuituInfo info = LJUIDataAllianceTuituData.Instance.AllianceTuituInfos[LJUIDataAllianceTuituData.Instance.SelChapterId];
            int curMissionId = LJMapManager.Instance.GetCurMissionId();
            if (info.CurMissionId == curMissionId)
            {
                // This subscription lasts until SwitchBack or Destroy removes it.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(0xca, this.OnDataChange));
                LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer op = new LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer {
                    ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId
                };
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xca, new LJDtOperationParam[] { op }));
            }
            else
            {
                this.FillPassAllianceTuituInfo();
            }
        }

        /// <summary>
        /// Requests PVE map and base player data on each show, so a reopened panel refills through
        /// OnDataQuery once the configs are in. When the elite reset state is set, a second PVE map
        /// query with Refresh set is sent.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, this.OnDataQuery, new LJDtQueryParam[] { new LJDtPlayerMe.QPPVEMap(), new LJDtPlayer.QPBase() }));
            if (LJResetManager.Instance.GetState(LJResetManager.ResetType.Elite))
            {
                LJDtPlayerMe.QPPVEMap param = new LJDtPlayerMe.QPPVEMap {
                    Refresh = true
                };
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, this.OnDataQuery, new LJDtQueryParam[] { param }));
            }
            return true;
        }

        /// <summary>
        /// When the panel is covered in alliance return mode, it stops listening to alliance
        /// changes and flags a refresh for SwitchTop.
        /// </summary>
        public override void SwitchBack()
        {
            base.SwitchBack();
            if (LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission)
            {
                this.isRefreshInfo = true;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xca, this.OnDataChange));
            }
        }

        /// <summary>
        /// Re-requests the current fighter only if SwitchBack flagged it, then clears the flag so
        /// that repeated top switches do not resend.
        /// </summary>
        public override void SwitchTop()
        {
            base.SwitchTop();
            if ((LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission) && this.isRefreshInfo)
            {
                this.RequestFightPlayerInfo();
                this.isRefreshInfo = false;
            }
        }

        /// <summary>
        /// Called with null before every FillData, it resets the alliance widgets: bars and died
        /// labels are hidden, the all-star button is shown only in alliance return mode, and the
        /// current fighter is hidden. Called with alliance data, it works out the selected
        /// chapter's round and either shows the passed state or fills that round's enemies with
        /// their remaining health.
        /// </summary>
        private void UpdateAllianceStyle(LJDtAllianceTuitu pdt)
        {
            // LJUIEnemy9 is the object that UpdateAllianceTuituCurInfo shows along with the
            // current fighter.
            Transform transform = FindChild("LJUIEnemy9", this.cachedTransform, false);
            if (this.normalPveTran != null)
            {
                UIUtils.SetActive(this.normalPveTran.gameObject, true);
            }
            if (this.allianceTuitu1 != null)
            {
                UIUtils.SetActive(this.allianceTuitu1.gameObject, true);
            }
            if (this.allianceTuitu2 != null)
            {
                UIUtils.SetActive(this.allianceTuitu2.gameObject, true);
            }
            if (this.allianceTuitu3 != null)
            {
                UIUtils.SetActive(this.allianceTuitu3.gameObject, true);
            }
            if (pdt == null)
            {
                for (int i = 0; i < this.monHp.Count; i++)
                {
                    this.monHp[i].Visible = false;
                }
                for (int j = 0; j < this.deadLabel.Count; j++)
                {
                    this.deadLabel[j].SetVisible(false);
                }
                if (LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission)
                {
                    this._AllStarBtn.Visible = true;
                }
                else
                {
                    this._AllStarBtn.Visible = false;
                }
                if (transform != null)
                {
                    UIUtils.SetActive(transform.gameObject, false);
                }
            }
            else
            {
                // The accepter string is parsed into an NPC player whose monster list carries the
                // current health of each enemy.
                LJParseNpcPlayer player = LJStringConvertPlayer.Parse(pdt.Accepter) as LJParseNpcPlayer;
                List<LJParseMonster> monsters = player.Monsters;
                // The round defaults to 0 when no war info matches the selected chapter, and then
                // the chapter's current mission is not compared.
                int round = 0;
                LJAllianceWarInfo warInfo = pdt.AllianceWarInfos.Find(delegate (LJAllianceWarInfo war) {
                    return war.ChapterId == LJUIDataAllianceTuituData.Instance.SelChapterId;
                });
                if (warInfo != null)
                {
                    round = warInfo.CurFrag;
                }
                int curMissionId = LJMapManager.Instance.GetCurMissionId();
                if ((warInfo != null) && (curMissionId != warInfo.CurMissionId))
                {
                    this.FillPassAllianceTuituInfo();
                }
                else
                {
                    this.FillAlliacneMonsterData(round);
                    // Entry i of the parsed monsters has an Id that is used as its config
                    // position. FindIndex maps that to its position in the sorted monsterPairs,
                    // and that position picks the HP bar and died label. Bars past the parsed
                    // count are hidden.
                    for (int i = 0; i < this.monHp.Count; i++)
                    {
                        if (i < monsters.Count)
                        {
                            int cfgIndex = monsters[i].Id;
                            int index = this.monsterPairs.FindIndex(delegate (MonsterPair mon) {
                                return mon.CfgIndex == cfgIndex;
                            });
                            this.monHp[index].Visible = true;
                            float totalHp = 1f;
                            MonsterPair pair = this.cfgMonster[cfgIndex];
                            if (pair != null)
                            {
                                totalHp = pair.TotalHp;
                            }
                            // Health is a ratio of the config total: 450 of 1000 gives 0.45 and
                            // the text "45%". The int cast truncates, so 0.459 also shows "45%".
                            float hpRatio = ((float) monsters[i].CurHealth) / totalHp;
                            this.monHp[index].SetValue(hpRatio);
                            this.monHp[index].SetText(((int) (hpRatio * 100f)) + "%");
                            // A dead enemy swaps its HP bar for the died label.
                            if (monsters[i].CurHealth <= 0)
                            {
                                this.deadLabel[index].Visible = true;
                                this.monHp[index].Visible = false;
                            }
                            else
                            {
                                this.deadLabel[index].Visible = false;
                            }
                        }
                        else
                        {
                            this.monHp[i].Visible = false;
                            this.deadLabel[i].Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a current-fighter result. It restyles the enemies through UpdateAllianceStyle
        /// and then, if the selected chapter has info, shows or hides the current fighter. It also
        /// shows the challenge label with the 1-based round, so CurRound 0 reads as 1, and turns
        /// the all-star button on.
        /// </summary>
        private void UpdateAllianceTuituCurInfo(LJDtAllianceTuitu pdt)
        {
            this.UpdateAllianceStyle(pdt);
            Transform transform = FindChild("LJUIEnemy9", this.cachedTransform, false);
            AllianceTuituInfo info = null;
            if (LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue(LJUIDataAllianceTuituData.Instance.SelChapterId, out info))
            {
                if (pdt.CurPlayerInfo != null)
                {
                    UIUtils.SetActive(transform.gameObject, true);
                    this._fighterImage.SetIcon(pdt.CurPlayerInfo.FighterInfo.CharIconId);
                    this._figherNameLabel.SetText(pdt.CurPlayerInfo.FighterInfo.CharName, 0);
                }
                else
                {
                    UIUtils.SetActive(transform.gameObject, false);
                }
                this._AllStarBtn.Visible = true;
                this._challengeLabel.SetTextByKeyWord("CurFightingDesc", (info.CurRound + 1).ToString(), string.Empty);
                this._challengeLabel.SetVisible(true);
            }
        }

        /// <summary>
        /// The widgets of one reward slot, plus the id it shows.
        /// </summary>
        private class EquipWrapper
        {
            public int EquipId;
            public GameObject Go;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIButton IconBtn;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconFrag;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconPhoto;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconQuality;

            public void Clear()
            {
                UIUtils.SetActive(this.Go, false);
            }

            /// <summary>
            /// Shows the slot with the given icon. The fragment marker appears only for the
            /// HeroFrag and Frag types, and the frame sprite is chosen from the type and the
            /// quality, which is cast to byte.
            /// </summary>
            public void FillData(LJUIPanel panel, int equipId, int equipIconId, int equipQuality, LJItemTypeEnum itemType)
            {
                this.EquipId = equipId;
                UIUtils.SetActive(this.Go, true);
                this.IconPhoto.SetIcon(equipIconId);
                this.IconFrag.Visible = (itemType == LJItemTypeEnum.HeroFrag) || (itemType == LJItemTypeEnum.Frag);
                string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte) equipQuality);
                this.IconQuality.SetSpriteByName(spriteName);
            }

            /// <summary>
            /// Destroys the photo and quality images and drops the other references; it is called
            /// only from the panel's Destroy.
            /// </summary>
            public void Release()
            {
                this.Go = null;
                this.IconBtn = null;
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
            }
        }

        /// <summary>
        /// One enemy's display data, copied from its monster table.
        /// </summary>
        private class MonsterPair
        {
            /// <summary>
            /// Position among the team's found monsters in config order. It is set only by
            /// FillAlliacneMonsterData and left at 0 elsewhere.
            /// </summary>
            public int CfgIndex { get; set; }

            public bool IsBoss;

            public int MonsterIconId;

            public int MonsterId;

            public int MonsterLevel;

            public int MonsterQuality;

            public int MonsterType;

            public int StarCount;

            /// <summary>
            /// Health from the monster table, used as the denominator of the alliance HP ratio.
            /// </summary>
            public float TotalHp;

            public MonsterPair(bool isBoss, int monsterType, int monsterId, int monsterIconId, int monsterQuality, int monsterLevel, int starCount, float totalHp)
            {
                this.IsBoss = isBoss;
                this.MonsterType = monsterType;
                this.MonsterId = monsterId;
                this.MonsterIconId = monsterIconId;
                this.MonsterQuality = monsterQuality;
                this.MonsterLevel = monsterLevel;
                this.StarCount = starCount;
                this.TotalHp = totalHp;
            }
        }

        /// <summary>
        /// The widgets of one enemy slot: icon, quality frame, five star images and the name of the
        /// NGUI table to lay out again.
        /// </summary>
        private class MonsterWrapper
        {
            public int MonsterId;
            public GameObject Go;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIButton IconBtn;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconPhoto;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconQuality;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUILabel DeadDesc;
            public string TableName;
            public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage[] IconStar = new Cymevel.Mercenary2.UI.Show.Widget.LJUIImage[5];

            public void Clear()
            {
                UIUtils.SetActive(this.Go, false);
            }

            /// <summary>
            /// Activates the slot, sets the icon and tip key, and picks the quality frame named
            /// "UINewIconHeroQuality" plus the quality. It shows the first starCount stars, so 3
            /// shows stars 0 to 2 and hides 3 and 4, and counts above 5 show all of them. The named
            /// table is reset after the stars change.
            /// </summary>
            public void FillData(LJUIPanel panel, int monsterId, int monsterIconId, int monsterQuality, int monsterLevel, int starCount, string monsterType, int index)
            {
                this.MonsterId = monsterId;
                UIUtils.SetActive(this.Go, true);
                if (this.IconPhoto != null)
                {
                    this.IconPhoto.SetIcon(monsterIconId);
                    // The tip key is written only when the photo widget exists.
                    this.IconBtn.userData = string.Concat(new object[] { monsterId.ToString(), "|", monsterQuality.ToString(), "|", monsterLevel.ToString(), "|", monsterType, "|", index });
                }
                if (this.IconQuality != null)
                {
                    this.IconQuality.SetSpriteByName("UINewIconHeroQuality" + monsterQuality);
                }
                for (int i = 0; i < 5; i++)
                {
                    LJUIImage image = this.IconStar[i];
                    if (image != null)
                    {
                        if (i < starCount)
                        {
                            image.SetVisible(true);
                        }
                        else
                        {
                            image.SetVisible(false);
                        }
                    }
                }
                panel.ResetNGUITable(this.TableName);
            }

            /// <summary>
            /// Destroys the photo, the quality frame and all five star images and drops the
            /// references; it is called only from the panel's Destroy.
            /// </summary>
            public void Release()
            {
                this.Go = null;
                this.IconBtn = null;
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
                for (int i = 0; i < this.IconStar.Length; i++)
                {
                    this.IconStar[i].Destroy();
                    this.IconStar[i] = null;
                }
                this.IconStar = null;
            }
        }
    }
}
