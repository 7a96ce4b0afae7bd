/*
 * Builds a map entity from table data and loads its model, then creates one mission entity for
 * each eligible mission and loads it, calling the caller's handler once all missions report
 * loaded. The map type filters the missions: General keeps every mission found in the table, Elite
 * keeps only mission type 3, and AllianceTuitu keeps only type 5. RefreshMission first resets
 * every mission to idle and locked. HintMission then walks the missions in list order against the
 * player's PVE progress to open them, play star or hint animations and update hero images. The
 * click helpers and prompt checks read the same mission list, so LoadMap must finish before them,
 * and Unload ends use of the instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.Logic.Map
{
    public class LJMap
    {
        /// <summary>
        /// Stays null until LoadMap finds a map table row; GetOffsetDistance and HintMission read
        /// it without a null check.
        /// </summary>
        private Entity.Map.LJEntityMap _mapEntity = null;
        /// <summary>
        /// Mission entities in the map table's mission order, already filtered by map type; every
        /// refresh and click method walks this list front to back.
        /// </summary>
        private List<Entity.Map.LJEntityMission> _allMissionEntity = new List<Entity.Map.LJEntityMission>();
        private int _mapId = 0;
        private LJMapType _mapType = LJMapType.General;

        /// <summary>
        /// One-shot completion callback; it is cleared after it fires so it cannot run twice.
        /// </summary>
        private LJMapLoadedHandler _mapLoadedHandler = null;

        /// <summary>
        /// Counts load callbacks from mission entities and is compared against the list size;
        /// nothing resets it, so each LJMap instance expects one load cycle.
        /// </summary>
        private int _missionLoadedCount = 0;
        public LJMap()
        {

        }
        /// <summary>
        /// 加载地图和关卡，并显示出来
        /// </summary>
        public void LoadMap(int mapId, LJMapType mapType, LJMapLoadedHandler loadedHandler)
        {
            // Stored before the asynchronous load because OnMapEntityLoaded reads _mapType when it
            // later builds the mission list.
            _mapId = mapId;
            _mapType = mapType;
            _mapLoadedHandler = loadedHandler;

            // If no table row exists, nothing is loaded and the loaded handler never fires.
            Data.LJDtMapTab mapTab = LJMapManager.Instance.GetMapTab(mapId);
            if (mapTab != null)
            {
                // The table's mission id list becomes the array that OnMapEntityLoaded walks, so
                // its order fixes each mission's index and the hint order.
                _mapEntity = new Entity.Map.LJEntityMap(mapTab.MapId, mapTab.MapName, mapTab.MissionId.ToArray(), mapTab.PlayerLevelCondition);
                _mapEntity.Load(mapTab.ResId, OnMapEntityLoaded, false);
            }
        }
        /// <summary>
        /// 卸载
        /// </summary>
        public void Unload()
        {
            // Each mission's resources are released before the map entity, because missions are
            // loaded against the map entity.
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission missionEntity = _allMissionEntity[i];
                if (missionEntity != null)
                {
                    missionEntity.UnLoadAll();
                    missionEntity = null;
                }
            }
            _allMissionEntity.Clear();
            // With the list nulled, this instance cannot load or refresh missions again, since
            // those paths read the list.
            _allMissionEntity = null;
            if (_mapEntity != null)
            {
                _mapEntity.Unload();
                _mapEntity = null;
            }
        }
        /// <summary>
        /// 获取留给上下阴影图的偏移量
        /// </summary>
        /// <returns></returns>
        public float GetOffsetDistance()
        {
            // The shadow offset is taken directly from the map entity's horizontal position.
            return _mapEntity.GetPosition().x;
        }
        /// <summary>
        /// 把全部关卡设置为锁定
        /// </summary>
        public void ClearMissions()
        {
            // Applies the same reset as the first loop of RefreshMission, but shows no hints
            // afterwards.
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission missionEntity = _allMissionEntity[i];
                missionEntity.PlayIdleAnim();
                missionEntity.IsOpen = false;
            }
        }
        /// <summary>
        /// 刷新关卡状态，并提示下一关，计算通关星级
        /// </summary>
        /// <param name="maps"></param>
        public void RefreshMission(List<Data.LJDtPVEMap> maps)
        {
            //不管什么去重，直接全部播idle
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission missionEntity = _allMissionEntity[i];
                missionEntity.PlayIdleAnim();
                missionEntity.IsOpen = false;
            }

            // With null progress data, every mission stays idle and locked.
            if (maps == null)
            {
                return;
            }

            HintMission(maps);
        }

        /// <summary>
        /// Variant for a given mission id. A passed mission whose id matches plays the hint
        /// animation instead of its star animation, and missions that are not passed are left
        /// locked.
        /// </summary>
        public void RefreshMission(List<Data.LJDtPVEMap> maps, int missionId)
        {
            //不管什么去重，直接全部播idle
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission missionEntity = _allMissionEntity[i];
                missionEntity.PlayIdleAnim();
                missionEntity.IsOpen = false;
            }

            if (maps == null)
            {
                return;
            }

            HintMission(maps, missionId);
        }

        /// <summary>
        /// 查看点击的是否是地图部件
        /// </summary>
        /// <param name="clickObj"></param>
        /// <returns>返回MissionId</returns>
        public int OnClickMission(GameObject clickObj)
        {
            // The first entity that claims the object wins; 0 means that no mission was hit, so
            // callers treat 0 as no selection.
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission missionEntity = _allMissionEntity[i];
                if (missionEntity.CheckClickObject(clickObj))
                {
                    return missionEntity.MissionId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same lookup as OnClickMission, but it asks each entity whether the object is its
        /// not-open part.
        /// </summary>
        public int OnClickNotOpenMission(GameObject clickObj)
        {
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission missionEntity = _allMissionEntity[i];
                if (missionEntity.CheckClickNoOpenObject(clickObj))
                {
                    return missionEntity.MissionId;
                }
            }
            return 0;
        }

        public int GetMapId()
        {
            return _mapId;
        }
        /// <summary>
        /// 添加模型加载回调函数
        /// </summary>
        private void OnMapEntityLoaded()
        {
            // The map is parented before missions are created, because each mission's LoadAll
            // receives _mapEntity.
            _mapEntity.SetParent(LJMapManager.Instance.GetMapParentObj());

            for (int i = 0; i < _mapEntity.MissionId.Length; ++i)
            {
                int missionId = _mapEntity.MissionId[i];
                Data.LJDtMissionTab mission = LJMapManager.Instance.GetMissionTab(missionId);
                if (mission != null)
                {
                    if (_mapType == LJMapType.General)
                    {
                        // The index is the 1-based position in the map's full mission list, not in
                        // the filtered list. For example, on an Elite map with missions [a, b, c]
                        // where only c is type 3, c gets index 3.
                        int nMissionIndex = i + 1;
                        Entity.Map.LJEntityMission missionEntity = new Entity.Map.LJEntityMission(nMissionIndex, mission.MissionId, mission.ModelResId, mission.ImageResId, mission.StandHeroId, mission.ChooseVoice,
                            mission.ModelTuituZoom, mission.MissionName, mission.MissionType);
                        _allMissionEntity.Add(missionEntity);
                    }

                    // These are separate ifs, but _mapType holds one value, so at most one branch
                    // adds a mission per id.
                    if (_mapType == LJMapType.Elite && mission.MissionType == 3)
                    {
                        int nMissionIndex = i + 1;
                        Entity.Map.LJEntityMission missionEntity = new Entity.Map.LJEntityMission(nMissionIndex, mission.MissionId, mission.ModelResId, mission.ImageResId, mission.StandHeroId, mission.ChooseVoice,
                            mission.ModelTuituZoom, mission.MissionName, mission.MissionType);
                        _allMissionEntity.Add(missionEntity);
                    }

                    if (_mapType == LJMapType.AllianceTuitu && mission.MissionType == 5)
                    {
                        int nMissionIndex = i + 1;
                        Entity.Map.LJEntityMission missionEntity = new Entity.Map.LJEntityMission(nMissionIndex, mission.MissionId, mission.ModelResId, mission.ImageResId, mission.StandHeroId, mission.ChooseVoice,
                            mission.ModelTuituZoom, mission.MissionName, mission.MissionType);
                        _allMissionEntity.Add(missionEntity);
                    }
                    
                }
            }

            // Loading starts only after the list is complete, so the Count checked in
            // OnMissionEntityLoaded is final even if a callback arrives immediately.
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                _allMissionEntity[i].LoadAll(_mapEntity, OnMissionEntityLoaded);
            }
        }
        private void OnMissionEntityLoaded()
        {
            _missionLoadedCount++;
            // The handler fires when the count reaches the list size. If no mission passed the
            // filter, no callback arrives and the handler never fires.
            if (_missionLoadedCount == _allMissionEntity.Count)
            {
                if(_mapLoadedHandler != null)
                { 
                    _mapLoadedHandler();
                    _mapLoadedHandler = null;
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes by the caller affect this map.
        /// </summary>
        public List<Entity.Map.LJEntityMission> GetCurMissionEntity()
        {
            return _allMissionEntity;
        }

        /// <summary>
        /// 刷新提示状态
        /// </summary>
        /// <param name="pveMaps"></param>
        private void HintMission(List<Data.LJDtPVEMap> pveMaps)
        {
            // Alliance maps take their progress from the alliance data for the selected chapter,
            // not from pveMaps.
            if (_mapType == LJMapType.AllianceTuitu)
            {
                for (int i = 0; i < _allMissionEntity.Count; ++i)
                {
                    Entity.Map.LJEntityMission entity = _allMissionEntity[i];
                    Data.LJDtMissionTab missionTab = LJMapManager.Instance.GetMissionTab(entity.MissionId);

                    UI.Data.AllianceTuituInfo tuituInfo = null;
                    // Stays -1 when the selected chapter has no entry, which leaves every mission
                    // with a non-negative id locked.
                    int nCurMissionId = -1;
                    if(UI.Data.LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue(UI.Data.LJUIDataAllianceTuituData.Instance.SelChapterId, out tuituInfo))
                    {
                        nCurMissionId = tuituInfo.CurMissionId;
                    }
                    // Every mission whose id is at or below the current id is open. For example,
                    // with current id 1005, mission 1003 opens, 1005 opens and plays the hint
                    // while progress is not 1.0, and 1006 stays locked.
                    if(entity.MissionId <= nCurMissionId)
                    {
                        entity.IsOpen = true;
                        if (entity.MissionId == nCurMissionId && tuituInfo.CurMissionProgress != 1.0f)
                        {
                            entity.PlayHintAnim();
                        }
                    }
                    else
                    {
                        entity.IsOpen = false;
                    }
                }
            }
            else
            {
                // General and Elite maps walk in list order and stop at the first mission whose
                // prerequisites are not passed, or at the first one not yet passed, which is
                // opened and hinted. For example, with A and B passed and C unplayed, A and B show
                // stars, C hints, and D stays locked.
                Data.LJDtPVEMap mapData = GetMapData(pveMaps, _mapEntity.MapId);
                for (int i = 0; i < _allMissionEntity.Count; ++i)
                {
                    Entity.Map.LJEntityMission entity = _allMissionEntity[i];
                    // Stopping here leaves this mission and every later one locked and idle.
                    if (!CheckMissionIsOpen(pveMaps, entity.MissionId))
                    {
                        break;
                    }
                    Data.LJDtMission missionData = GetMissionData(mapData, entity.MissionId);
                    // No progress record means the mission was never played, so it becomes the
                    // next mission to hint.
                    if (missionData == null)
                    {
                        entity.IsOpen = true;
                        entity.PlayHintAnim();
                        break;
                    }
                    else
                    {
                        if (missionData.IsPass == false)
                        {
                            entity.IsOpen = true;
                            entity.PlayHintAnim();
                            break;
                        }
                        else
                        {
                            // Passed Small missions keep IsOpen false but still show their star
                            // animation.
                            if (entity.MissionType != Entity.Map.LJMissionType.Small)
                            {
                                entity.IsOpen = true;
                            }
                            entity.PlayBreakAnim(missionData.StarCount);
                        }
                    }
                }
            }
            // Hero images are updated after every open state is set, so each entity sees its final
            // state.
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission entity = _allMissionEntity[i];
                entity.UpdateHeroImageState();
            }
        }

        /// <summary>
        /// Unlike the other overload, this never opens or hints an unpassed mission. It only marks
        /// passed ones, and it keeps walking past unplayed missions until a prerequisite fails.
        /// </summary>
        private void HintMission(List<Data.LJDtPVEMap> pveMaps, int missionId)
        {
            Data.LJDtPVEMap mapData = GetMapData(pveMaps, _mapEntity.MapId);
            for (int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission entity = _allMissionEntity[i];
                if (!CheckMissionIsOpen(pveMaps, entity.MissionId))
                {
                    break;
                }
                Data.LJDtMission missionData = GetMissionData(mapData, entity.MissionId);
                if (missionData != null)
                {
                    if (missionData.IsPass)
                    {
                        if (entity.MissionType != Entity.Map.LJMissionType.Small)
                        {
                            entity.IsOpen = true;
                        }
                        if (entity.MissionId == missionId)
                        {
                            entity.PlayHintAnim();
                        }
                        else
                        {
                            entity.PlayBreakAnim(missionData.StarCount);
                        }
                    }
                }
            }
            for( int i = 0; i < _allMissionEntity.Count; ++i)
            {
                Entity.Map.LJEntityMission entity = _allMissionEntity[i];
                entity.UpdateHeroImageState();
            }
        }

        /// <summary>
        /// Linear search of one map's missions; a null map record gives null, which callers treat
        /// as unplayed.
        /// </summary>
        private Data.LJDtMission GetMissionData(Data.LJDtPVEMap mapData, int missionId)
        {
            if (mapData == null)
            {
                return null;
            }
            for (int i = 0; i < mapData.Missions.Count; ++i)
            {
                Data.LJDtMission missionData = mapData.Missions[i];
                if (missionId == missionData.Id)
                {
                    return missionData;
                }
            }
            return null;
        }

        /// <summary>
        /// pveMaps must not be null. Returns the first entry with a matching Id, or null.
        /// </summary>
        private Data.LJDtPVEMap GetMapData(List<Data.LJDtPVEMap> pveMaps, int mapId)
        {
            Data.LJDtPVEMap pVEData = null;
            for (int i = 0; i < pveMaps.Count; ++i)
            {
                if (mapId == pveMaps[i].Id)
                {
                    pVEData = pveMaps[i];
                    break;
                }
            }
            return pVEData;
        }

        /// <summary>
        /// A 0 prerequisite returns true at once and skips any entries after it. For example, [0,
        /// 2001] is open without checking 2001, while [1001, 0] needs 1001 passed. A mission
        /// missing from the table counts as not open.
        /// </summary>
        private bool CheckMissionIsOpen(List<Data.LJDtPVEMap> pveMaps, int missionId)
        {
            Data.LJDtMissionTab mission = LJMapManager.Instance.GetMissionTab(missionId);
            if (mission == null)
            {
                return false;
            }
            for (int i = 0; i < mission.LastMissions.Count; ++i)
            {
                int test = mission.LastMissions[i];
                if(mission.LastMissions[i] == 0)
                {
                    return true;
                }
                if (CheckMissionIsPass(pveMaps, mission.LastMissions[i]) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Searches every map, because a prerequisite can belong to another map; a mission with no
        /// record counts as not passed.
        /// </summary>
        private bool CheckMissionIsPass(List<Data.LJDtPVEMap> pveMaps, int missionId)
        {
            for (int i = 0; i < pveMaps.Count; ++i)
            {
                for (int j = 0; j < pveMaps[i].Missions.Count; ++j)
                {
                    if (missionId == pveMaps[i].Missions[j].Id)
                    {
                        return pveMaps[i].Missions[j].IsPass;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same prerequisite walk as CheckMissionIsOpen, but on the first failing
        /// prerequisite it returns that prerequisite's position cast to LJMapPassError. For
        /// example, a failure at the second entry returns (LJMapPassError)1.
        /// </summary>
        public LJMapPassError CheckMissionNotPassPrompt(List<Data.LJDtPVEMap> pveMaps, int missionId)
        {
            Data.LJDtMissionTab mission = LJMapManager.Instance.GetMissionTab(missionId);
            if (mission == null)
            {
                return LJMapPassError.NoExist;
            }
            for (int i = 0; i < mission.LastMissions.Count; ++i)
            {
                int test = mission.LastMissions[i];
                if (mission.LastMissions[i] == 0)
                {
                    return LJMapPassError.Pass;
                }
                if (CheckMissionIsPass(pveMaps, mission.LastMissions[i]) == false)
                {
                    return (LJMapPassError)i;
                }
            }
            return LJMapPassError.Pass;
        }

        /// <summary>
        /// Checks only the second prerequisite entry; missions with fewer than two entries report
        /// Pass.
        /// </summary>
        public LJMapPassError CheckEliteMissionNotOpenPrompt(List<Data.LJDtPVEMap> pveMaps, int missionId)
        {
            Data.LJDtMissionTab mission = LJMapManager.Instance.GetMissionTab(missionId);
            if (mission == null)
            {
                return LJMapPassError.NoExist;
            }
            if (mission.LastMissions.Count > 1)
            {
                int request = mission.LastMissions[1];
                if (CheckMissionIsPass(pveMaps, request) == false)
                {
                    return LJMapPassError.NormalNotPass;
                }
            }
            return LJMapPassError.Pass;
        }
    }
}
