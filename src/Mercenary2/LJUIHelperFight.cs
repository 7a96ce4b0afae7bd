/*
 * Drives entry into and exit from battles through one lazily created shared helper. GoToFight
 * records the fight type and either opens that mode's preparation panel or, for replay, virtual
 * and auto modes, jumps straight into the battle scene. OnFightBegin gathers the chosen hero
 * lineup, builds a request for the mode and sends it to the data layer, with GoToFightScene (or
 * GoToFightResult for automatic plunder) as the callback. GoToFightScene resets per-fight UI data
 * and switches the main state to the battle matching FightType. OnFightEnd sets the OnCityLoad
 * flags picked by the end action and, for most modes, goes back to the city through GoToCityScene.
 * FightType is the state all these steps read, so GoToFight or GoToAllianceFightRecord must set it
 * before the later calls.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2
{
    public class LJUIHelperFight
    {
        /// <summary>
        /// Created on the first read of Instance; the setter can replace it, and setting it to null
        /// makes the next read build a fresh helper.
        /// </summary>
        private static LJUIHelperFight _handler = null;
        public static LJUIHelperFight Instance
        {
            get
            {
                if (_handler == null)
                {
                    _handler = new LJUIHelperFight();
                }
                return _handler;
            }
            set { _handler = value; }
        }

        /// <summary>
        /// Matches the five lineup slots read in OnFightBegin.
        /// </summary>
        public const int MaxFightHeroCount = 5;
        public const int MaxStarCount = 5;
        /// <summary>
        /// Set by GoToFight and GoToAllianceFightRecord; every branch in OnFightBegin,
        /// GoToFightScene and OnFightEnd is chosen from this value.
        /// </summary>
        public LJFightType FightType { get; set; }
        /// <summary>
        /// The OnCityLoad flags are only ever set to true in this class, by OnFightEnd, and nothing
        /// here clears them.
        /// </summary>
        public bool IsPvpFightReplayOnCityLoad = false;
        public bool IsPvpFightAgainOnCityLoad = false;
        public bool IsPveFightRepeatOnCityLoad = false;
        public bool IsPveFightAgainOnCityLoad = false;
        public bool IsExpeditionAgainOnCityLoad = false;
        public bool IsFubenFightAgainOnCityLoad = false;
        public bool IsMazeFightAgainOnCityLoad = false;
        public bool IsPlunderFightAgainOnCityLoad = false;
        public bool IsPlunderFightReplayOnCityLoad = false;
        /// <summary>
        /// Read only on the PvE Param1 path of GoToFight, where true skips the main panel call;
        /// that path clears it at once, so it affects a single call.
        /// </summary>
        public bool IsShortcutMission = false;
        public bool IsPlunderFightAutoReplayOnCityLoad = false;
        public LJFighteEndBase FighteEndBase = null;
        public bool IsAllianceFightReplayOnCityLoad = false;
        /// <summary>
        /// True only between GoToAllianceFightRecord and the next GoToFightScene, which sets it
        /// back to false.
        /// </summary>
        public bool IsAllianceRecord { get; set; }

        public LJDtEveryDayFight.FightType FActivityType { get; set; }


        /// <summary>
        /// Passed as param with PveFight to open the mission panel as well.
        /// </summary>
        public const string Param1 = "ShowMissionInfo";
        /// <summary>
        /// Passed as param with MazeFight to skip the maze panel and enter the battle scene at
        /// once.
        /// </summary>
        public const string Param2 = "ImmediateMazeFight";

        /// <summary>
        /// Returns true when a preparation panel was shown or the battle scene was requested. It
        /// returns false when the mode's function is closed, when arena resources are still
        /// pending, or for PlunderFight and types with no branch.
        /// </summary>
        public bool GoToFight(LJFightType fightType, string param = "")
        {
            // Stored before any check, so FightType keeps the new value even when false is
            // returned.
            FightType = fightType;

            //剧情战斗
            if (FightType == LJFightType.PveFight)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.War))
                {
                    if (param == Param1)
                    {
                        // Without the shortcut flag, the main panel call is made first and the
                        // mission panel is shown after it; with the flag set, only the mission
                        // panel call is made.
                        if (!this.IsShortcutMission)
                        {
                            LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelMain, false);
                        }
                        LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelMission, true);
                        IsShortcutMission = false;
                    }
                    else
                    {
                        LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelMain, false);
                    }
                    // The gold-change label is set on PvE, activity, expedition and maze entries,
                    // and GoToCityScene clears it again.
                    UpsightSDK.Instance.lastGoldChangeType = "- campaign";
                    return true;
                }
            }
           
                if (FightType == LJFightType.ActivityFgiht)
                {
                    if (LJHelperCheckOpen.Instance.CheckActivityFunIsOpen())
                    {
                        LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelActivityFight, true);
                        UpsightSDK.Instance.lastGoldChangeType = "- campaign";
                        return true;
                    }
                }
            

            //竞技场战斗
            if (FightType == LJFightType.PvpFight)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.Arena))
                {
                    // If the arena's resource priority has not finished updating, the update panel
                    // for it is shown instead, and the arena panel is not opened.
                    if (!LJGame.Instance.ResUpdateManager.IsPriorityDone(LJResUpdatePriorityType.LJUpdateResPriority_Arena))
                    {
                        LJGame.Instance.ResUpdateManager.ShowUpdatePanelWithPriority(LJResUpdatePriorityType.LJUpdateResPriority_Arena);
                        return false;
                    }

                    LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelArena, true);
                    return true;
                }
            }

            //掠夺战斗
            if (FightType == LJFightType.PlunderFight)
            {
                // The plunder popup is sent through the UI message route as a modal with a blurred
                // background. No later branch matches PlunderFight, so the call ends at the final
                // return false.
                LJMsgUIShow.MsgArg MsgUIShow = new LJMsgUIShow.MsgArg();
                MsgUIShow.IsModel = true;
                MsgUIShow.IsCloseAuto = false;
                MsgUIShow.IsShowBlurBg = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelPlunderPopup, MsgUIShow));
            }
            // Replay and auto plunder, like PVP replay and the virtual fight below, need no panel
            // or server query and go to the scene directly with null data.
            if (FightType == LJFightType.PlunderReplayFight || FightType == LJFightType.PlunderAutoFight)
            {

                this.GoToFightScene(null);
                return true;
            }

            //火焰远征战斗
            if (FightType == LJFightType.ExpeditionFight)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.BurnExpedition))
                {

                    LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelBurnExpedition, true);
                    UpsightSDK.Instance.lastGoldChangeType = "- campaign";
                    return true;
                }
            }
            //竞技场录像战斗
            if (FightType == LJFightType.PvpReplayFight)
            {

                this.GoToFightScene(null);
                return true;

            }
            //神灵之樱战斗
            if (FightType == LJFightType.VirtualFight)
            {
                this.GoToFightScene(null);
                return true;
            }
            //地牢战斗
            if (FightType == LJFightType.MazeFight)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.CharLabyrinth))
                {
                    // With Param2 the maze battle starts at once with null data; any other param
                    // opens the maze panel first.
                    if (param == Param2)
                    {
                        this.GoToFightScene(null);
                    }
                    else
                    {
                        LJUIUtils.Instance.ShowPanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelMaze, true);
                    }
                    UpsightSDK.Instance.lastGoldChangeType = "- campaign";
                    return true;
                }
            }
            // Reached for closed functions, for PlunderFight, or for a fight type with no branch
            // above.
            return false;
        }

        /// <summary>
        /// Builds the start request for the current FightType and sends it as a data query; the
        /// scene change happens in the callback, not here. Replay, virtual and maze types have no
        /// branch, so for them this does nothing after reading the lineup.
        /// </summary>
        public void OnFightBegin()
        {
            List<int> fightHeroId = new List<int>();
            int firstHeroId = 0;
            int secondHeroId = 0;
            int thirdHeroId = 0;
            int fouthHeroId = 0;
            int fivethHeroId = 0;
            // Slots holding zero or less are dropped below, so the list keeps the other ids in
            // slot order; for example, slots 12, 0, 7, 0, 0 give [12, 7].
            LJPlayerSetting.Instance.GetFightHeroId(out firstHeroId, out secondHeroId, out thirdHeroId, out fouthHeroId,
                out fivethHeroId);
            if (firstHeroId>0)
            {
                // The ushort cast keeps only the low 16 bits, so an id of 70000 would become 4464.
                fightHeroId.Add((int)(ushort)firstHeroId);
            }
            if (secondHeroId > 0)
            {
                fightHeroId.Add((int)(ushort)secondHeroId);
            }
            if (thirdHeroId > 0)
            {
                fightHeroId.Add((int)(ushort)thirdHeroId);
            }
            if (fouthHeroId > 0)
            {
                fightHeroId.Add((int)(ushort)fouthHeroId);
            }
            if (fivethHeroId > 0)
            {
                fightHeroId.Add((int)(ushort)fivethHeroId);
            }
            //PVE
            if (FightType == LJFightType.PveFight)
            {
                // Map and mission come from the map manager's current selection, narrowed to
                // ushort for the request.
                ushort mapId = (ushort)LJMapManager.Instance.GetCurMapId();
                ushort missionId = (ushort)LJMapManager.Instance.GetCurMissionId();
                // When the current map does not list this mission, the map id is taken from the
                // mission's table row. If no row is found, the current map id is sent unchanged.
                if (!LJMapManager.Instance.CheckMapHasMission(mapId, missionId))
                {
                    //PVE 战斗情况下 面板上没有该map ，这里需要自动切换map 经验本的任务数据都是服务器自动选择handle过的
                    LJDtMissionTab tab = LJMapManager.Instance.GetMissionTab(missionId);
                    if (tab != null)
                    {
                        mapId = (ushort)tab.MapId;
                    }
                }
                LJTalkingDataShareSdkScript.Instance.OnBegin("主线" + missionId.ToString());

                LJDtPVEFight.QPBegin qPPVEFightBegin = new LJDtPVEFight.QPBegin();
                qPPVEFightBegin.MapId = mapId;
                qPPVEFightBegin.MissionId = missionId;
                // An empty friends list is sent with every PvE, activity and alliance request
                // built here.
                qPPVEFightBegin.Friends = new List<LJPveFriend>();
                qPPVEFightBegin.HeroIds = fightHeroId;
                qPPVEFightBegin.Props1Id = LJUIDataProps.Instance.CurSelectProp1ItemId;
                qPPVEFightBegin.Props2Id = LJUIDataProps.Instance.CurSelectProp2ItemId;
                qPPVEFightBegin.Refresh = true;

                // GoToFightScene is handed over as the query callback, so entering the battle
                // scene depends on this query.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPVEFight, GoToFightScene, qPPVEFightBegin));
            }
            //PVP
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight)
            {
                LJTalkingDataShareSdkScript.Instance.OnBegin("竞技场");
                LJDtArena.QPArenaFight qPArenaFight = new LJDtArena.QPArenaFight();
                qPArenaFight.CharId = LJUIDataArena.Instance.CurEnemyPlayerId;
                qPArenaFight.CharRank = LJUIDataArena.Instance.CurEnemyPlayerRank;
                qPArenaFight.MyFightHeroId = fightHeroId;
                qPArenaFight.Refresh = true;

                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtArenaFight,
                    GoToFightScene,
                    qPArenaFight));
            }
            //活动本
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                // Both the clicked activity and the clicked level index come from
                // LJUIDataEveryday. The level index is sent as-is and is also cast to FightLevel
                // to look up the mission id in that activity's level table.
                ActivityUIData activityUIData = LJUIDataEveryday.Instance.activities[LJUIDataEveryday.Instance.clickActivityIndex];

                LJDtPVEFight.QPActivityFightBegin qPActivityFightBegin;
                qPActivityFightBegin = new LJDtPVEFight.QPActivityFightBegin();
                qPActivityFightBegin.Friends = new List<LJPveFriend>();
                qPActivityFightBegin.HeroIds = fightHeroId;
                qPActivityFightBegin.Props1Id = LJUIDataProps.Instance.CurSelectProp1ItemId;
                qPActivityFightBegin.Props2Id = LJUIDataProps.Instance.CurSelectProp2ItemId;
                qPActivityFightBegin.FightType = activityUIData.ActivityType;
                qPActivityFightBegin.Level = LJUIDataEveryday.Instance.clickLevelIndex;

                ushort MissionId = (ushort)(activityUIData.Levels[(FightLevel)LJUIDataEveryday.Instance.clickLevelIndex]).MissionId;
                qPActivityFightBegin.MissionId = MissionId;
                qPActivityFightBegin.Refresh = true;

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPVEFight, GoToFightScene, qPActivityFightBegin));
                // Here the analytics event is started after the query is sent, whereas the PvE
                // branch starts it before building its request.
                LJTalkingDataShareSdkScript.Instance.OnBegin("活动" + MissionId.ToString());
            }
            // 火焰试炼
            if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight)
            {
                // The expedition request carries only the lineup and the props, with no map or
                // mission.
                LJDtExpedition.QPExpeditionFight qPPVEFightBegin = new LJDtExpedition.QPExpeditionFight();
                qPPVEFightBegin.LineupHeroIds = fightHeroId;
                qPPVEFightBegin.Props1Id = LJUIDataProps.Instance.CurSelectProp1ItemId;
                qPPVEFightBegin.Props2Id = LJUIDataProps.Instance.CurSelectProp2ItemId;
                qPPVEFightBegin.Refresh = true;

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtExpediton, GoToFightScene, qPPVEFightBegin));
            }

            //联盟副本
            if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                // The alliance request uses the current map and mission directly, without the PvE
                // fallback lookup of the mission table.
                ushort mapId = (ushort)LJMapManager.Instance.GetCurMapId();
                ushort missionId = (ushort)LJMapManager.Instance.GetCurMissionId();


                LJDtAllianceTuitu.QPAllianceTuituFightBegin allianceFightBegin;
                allianceFightBegin = new LJDtAllianceTuitu.QPAllianceTuituFightBegin();
                allianceFightBegin.MapId = mapId;
                allianceFightBegin.MissionId = missionId;
                allianceFightBegin.Friends = new List<LJPveFriend>();
                allianceFightBegin.LineupHeroIds = fightHeroId;
                allianceFightBegin.Props1Id = LJUIDataProps.Instance.CurSelectProp1ItemId;
                allianceFightBegin.Props2Id = LJUIDataProps.Instance.CurSelectProp2ItemId;
                allianceFightBegin.Refresh = true;

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu, GoToFightScene, allianceFightBegin));


            }

            //掠夺战斗
            if (FightType== LJFightType.PlunderFight)
            {
                // The rob request takes target, slot, chip and auto flag from
                // LJUIDataExclusiveEquip; the lineup goes inside a new LJFightPrepareBase.
                LJTalkingDataShareSdkScript.Instance.OnBegin("LveDuo");
                LJDtPlunder.QPExclusiveRob qPexclusiveRob = new LJDtPlunder.QPExclusiveRob();
                qPexclusiveRob.CharId = LJUIDataExclusiveEquip.Instance.CharId;
                qPexclusiveRob.CharRank = LJUIDataExclusiveEquip.Instance.CharRank;
                qPexclusiveRob.Index = LJUIDataExclusiveEquip.Instance.Index;
                qPexclusiveRob.IsAutoWar = LJUIDataExclusiveEquip.Instance.IsAutoWar;
                qPexclusiveRob.MaterialChipId = LJUIDataExclusiveEquip.Instance.MaterialChipId;
                qPexclusiveRob.FightPrepareBase = new LJFightPrepareBase();
                qPexclusiveRob.FightPrepareBase.LineupHeroIds = fightHeroId;
                qPexclusiveRob.Refresh = true;
                // Auto war skips the battle scene: the reply goes to GoToFightResult, which shows
                // the outcome panels directly.
                if (LJUIDataExclusiveEquip.Instance.IsAutoWar)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlunder,GoToFightResult, qPexclusiveRob));
                }
                else
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlunder, GoToFightScene, qPexclusiveRob));
                }
            }
        }

        /// <summary>
        /// Handles the reply of an automatic plunder and ignores any data that is not LJDtPlunder.
        /// It hides the rob popup and then shows the success or failure result panel.
        /// </summary>
        private void GoToFightResult(LJData data)
        {
            if (data is LJDtPlunder)
            {
                LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelRobMaterialChipPopup);
                LJDtPlunder LJDtexclusiveEquip = data as LJDtPlunder;
                if (LJDtexclusiveEquip.FightEndResult.WarResult == LJWarResult.Success)
                {
                    LJMsgUIShow.MsgArg msgUIShowArg = new LJMsgUIShow.MsgArg();
                    msgUIShowArg.IsModel = false;
                    msgUIShowArg.IsCloseAuto = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelRobMaterialChipResultRight, msgUIShowArg));
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelWorldInfoSwitchPopupNew));

                    // After a win, the robbable entry for the clicked fragment gets the current
                    // server time as its refresh time; if that fragment has no entry, nothing is
                    // updated.
                    if (LJUIDataExclusiveEquip.Instance.RobableInfos.ContainsKey(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId))
                    {
                        var tempLJUIDataExclusiveEquip = LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId];

                        tempLJUIDataExclusiveEquip.RefreshTime = LJTime.ServerTime;
                    }
                }
                else
                {
                    LJMsgUIShow.MsgArg msgUIShowArg = new LJMsgUIShow.MsgArg();
                    msgUIShowArg.IsModel = false;
                    msgUIShowArg.IsCloseAuto = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelRobMaterialChipResultWrong, msgUIShowArg));

                }
            }
        }

        /// <summary>
        /// Turns off battle camera effects, records the chosen follow-up action in the matching
        /// OnCityLoad flag, and for most types returns to the city. The flags are set before
        /// GoToCityScene, so they are already in place when the city state is requested.
        /// </summary>
        public void OnFightEnd(LJFightEndAction fightEndAction)
        {
            LJBhvKeepFollow.IsEnableBattleCameraShake = false;
            LJBhvKeepFollow.IsCanFreeRotateCamera = false;
            //PVE
            if (FightType == LJFightType.PveFight)
            {
                // Called before leaving, so a possible move to the next map is checked while the
                // PvE result is current.
                LJMapManager.Instance.CheckIsGoToNextMap();

                if (fightEndAction == LJFightEndAction.PveFightRepeat)
                {
                    IsPveFightRepeatOnCityLoad = true;
                }
                if (fightEndAction == LJFightEndAction.FightAgain)
                {
                    IsPveFightAgainOnCityLoad = true;
                }
                GoToCityScene();
            }
            //活动本
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                if (fightEndAction == LJFightEndAction.FightAgain)
                {
                    IsFubenFightAgainOnCityLoad = true;
                }
                GoToCityScene();
            }
            //PVP
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight 
                || LJUIHelperFight.Instance.FightType == LJFightType.PvpReplayFight)
            {
                // Live PVP and PVP replays share this branch and the same two flags.
                if (fightEndAction == LJFightEndAction.PvpFightReplay)
                {
                    IsPvpFightReplayOnCityLoad = true;
                }
                if (fightEndAction == LJFightEndAction.FightAgain)
                {
                    IsPvpFightAgainOnCityLoad = true;
                }
                GoToCityScene();
            }
            //火焰远征
            if (FightType == LJFightType.ExpeditionFight)
            {
                // Any end action other than FightAgain returns to the city with no flag set.
                if (fightEndAction == LJFightEndAction.FightAgain)
                {
                    IsExpeditionAgainOnCityLoad = true;
                }
                GoToCityScene();
            }
            //神灵之樱
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                GoToCityScene();
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.MazeFight)
            {
                // StayCity sets the maze "again" flag and returns to the city.
                if (fightEndAction == LJFightEndAction.StayCity)
                {
                    IsMazeFightAgainOnCityLoad = true;
                    GoToCityScene();
                }
                else if (fightEndAction == LJFightEndAction.FightAgain)
                {
                    // FightAgain reloads the dungeon battle in place without visiting the city; if
                    // the current battle is not a dungeon battle, nothing happens. Other actions
                    // leave a maze fight with no scene change at all.
                    LJDungeonsBattle DB = LJBattle.Instance as LJDungeonsBattle;
                    if (DB != null)
                    {
                        DB.BattleReLoadScene();
                    }
                }
            }
            if (FightType == LJFightType.PlunderFight
                || FightType == LJFightType.PlunderReplayFight
                || FightType == LJFightType.PlunderAutoFight)
            {
                // PlunderFightRepeat and PlunderFightAgain both set the same flag.
                if (fightEndAction == LJFightEndAction.PlunderFightRepeat)
                {
                    IsPlunderFightAgainOnCityLoad = true;
                }
                if (fightEndAction == LJFightEndAction.PlunderFightReplay)
                {
                    IsPlunderFightReplayOnCityLoad = true;
                }
                if (fightEndAction == LJFightEndAction.PlunderAutoFightReplay)
                {
                    IsPlunderFightAutoReplayOnCityLoad = true;
                }
                if (fightEndAction == LJFightEndAction.PlunderFightAgain)
                {
                    IsPlunderFightAgainOnCityLoad = true;
                }
                GoToCityScene();
            }
            //联盟副本
            if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                // The alliance replay flag is set whatever end action was passed.
                IsAllianceFightReplayOnCityLoad = true;
                GoToCityScene();
            }
        }

        /// <summary>
        /// Enters an alliance record playback: it sets the type and record flag and goes straight
        /// to the PvE battle state without sending a data query. Because GoToFightScene is skipped,
        /// IsAllianceRecord stays true for this battle.
        /// </summary>
        public void GoToAllianceFightRecord()
        {
            LJUIHelperFight.Instance.FightType = LJFightType.AllianceFight;
            LJUIHelperFight.Instance.IsAllianceRecord = true;
            LJUIDataFight.Instance.Reset();
            LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.PveBattle });
        }

        /// <summary>
        /// Callback for the start queries in OnFightBegin, also called with null data from
        /// GoToFight; the data argument is not read. It clears the alliance record flag and the
        /// per-fight UI data, then requests the battle state for FightType.
        /// </summary>
        private void GoToFightScene(LJData data)
        {
            LJUIHelperFight.Instance.IsAllianceRecord = false;
            LJUIDataFight.Instance.Reset();
            // PvE, activity and alliance fights all share the PvE battle state.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight || Instance.FightType == LJFightType.ActivityFgiht||  LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.PveBattle });
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight)
            {
                // Only a live arena fight marks the arena for refresh; replays go to the same
                // battle state without it.
                LJUIDataArena.Instance.IsNeedRefreshArena = true;
                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.PvpBattle });
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpReplayFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.PvpBattle });
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight)
            {
                // The expedition changes no main state; it starts the current battle only if that
                // battle is an expedition battle.
                LJExpeditionBattle battle = LJBattle.Instance as LJExpeditionBattle;
                if (battle != null)
                {
                    battle.BattleBegin();
                }
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {

                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.VirtualBattle});
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.MazeFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.DungeonsBattle });
            }
            // The city guide panel is hidden for any fight type whenever the guide manager reports
            // a city guide reset.
            if (Singleton<LJGuideEventManager>.GetSingleton.checkResetCityGuide())
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelCityGuide));
            }
            if (FightType == LJFightType.PlunderFight)
            {
                // Live, replay and auto plunder all lead to the same plunder battle state.
                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.PlunderBattle });
            }
            if (FightType == LJFightType.PlunderReplayFight || FightType == LJFightType.PlunderAutoFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.PlunderBattle });
            }
        }

        /// <summary>
        /// Closes every battle, pause and result panel, then asks the main state machine for the
        /// city and clears the gold-change label set in GoToFight.
        /// </summary>
        private void GoToCityScene()
        {
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelBattle);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelFightPause);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelPauseMebuRecover);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelPauseMebu);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelFightLose);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelFightWin);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelDetailedFightResultWin);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelDetailedFightResultLose);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelArenaFightResultLose);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelArenaFightResultWin);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelExpeditionFightResultLose);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelExpeditionFightResultWin);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelVirtualFightResultLose);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelMazeGetExtraResult);
            LJUIUtils.Instance.HidePanel((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.AllianceFightResult);
            LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.City});
            UpsightSDK.Instance.lastGoldChangeType = string.Empty;
        }
    }
}
