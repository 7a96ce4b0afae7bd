/*
 * Tracks which PVE map the player is viewing in each of three map types (general, elite and
 * alliance raid) and drives loading of the LJMap object that displays it. InitOnCityLoad queries
 * map config, mission config and the player's PVE progress through LJGame messages, and
 * OnDataQuery caches the replies and, once progress arrives, derives the starting general and
 * elite ids. Prepare then finds the scene parent and camera and either requests progress again
 * (first entry, leading to OnMapDataQuery and LoadMap) or reloads or refreshes the current map.
 * Map ids double as positions: general maps start at 1, elite at 101 and alliance raid at 209, and
 * left or right moves step the id by one. LoadMap keeps the previous LJMap in _oldMap until the
 * camera has reached the new one, and OnMapLoaded then unloads it.
 */
namespace Cymevel.Mercenary2
{
    using System.Collections.Generic;
    using UnityEngine;
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Logic.Map;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.Mercenary2.Behaviour;
    using Cymevel.Mercenary2.Entity.Map;

    /// <summary>
    /// 关卡管理器类。
    /// </summary>
    public class LJMapManager
    {
        /// <summary>
        /// 新开放的地图id。
        /// </summary>
        public int NewOpenMapId;

        /// <summary>
        /// 所有地图的父节点对象。
        /// </summary>
        private GameObject _mapParentObj;

        /// <summary>
        /// 地图场景中摄像机脚本。
        /// </summary>
        private LJBhvMapCamera _mapCameraScript;

        /// <summary>
        /// 地图配置。
        /// </summary>
        private LJDtMapCfg _mapCfg;

        /// <summary>
        /// 任务配置。
        /// </summary>
        private LJDtMissionCfg _missionCfg;

        /// <summary>
        /// 玩家自己服务器端数据。
        /// </summary>
        private LJDtPlayerMe _playerMe;

        /// <summary>
        /// 地图数据。
        /// </summary>
        private List<LJDtPVEMap> _maps;

        /// <summary>
        /// 地图已加载完毕的回调。
        /// </summary>
        private LJMapLoadedHandler _mapLoadedHandler;

        /// <summary>
        /// 当前地图类型。
        /// </summary>
        private LJMapType _mapType;

        /// <summary>
        /// 当前地图。
        /// </summary>
        private LJMap _curMap;

        /// <summary>
        /// 旧地图。
        /// </summary>
        private LJMap _oldMap;

        /// <summary>
        /// 是否重置摄像机。
        /// </summary>
        private bool _isRejustMapCamera = true;

        /// <summary>
        /// 普通地图总数。
        /// </summary>
        private int _genMapCount;

        /// <summary>
        /// 精英地图总数。
        /// </summary>
        private int _eliteMapCount;

        /// <summary>
        /// 工会突袭副本总数。
        /// </summary>
        private int _allianceMapCount;

        /// <summary>
        /// 普通地图ID。
        /// </summary>
        private int _genMapId;

        /// <summary>
        /// 精英副本ID。
        /// </summary>
        private int _eliteMapId;

        /// <summary>
        /// 当前选择任务ID。
        /// </summary>
        private int _fightMissionId;

        /// <summary>
        /// 突袭副本ID。
        /// </summary>
        private int _allianceTuituId;

        /// <summary>
        /// Lazily created shared instance. Setting it to null makes the next Instance read build a
        /// fresh manager with no cached config, progress or map.
        /// </summary>
        private static LJMapManager _handler = null;
        public static LJMapManager Instance
        {
            get
            {
                if (_handler == null)
                {
                    _handler = new LJMapManager();
                }

                return _handler;
            }

            set
            {
                _handler = value;
            }
        }

        /// <summary>
        /// 初始化关卡管理器。
        /// </summary>
        public void InitOnCityLoad()
        {
            // 请求地图配置数据。
            if (_mapCfg == null)
            {
                // Each query is sent only while its cache field is still null, so repeated city
                // loads reuse earlier results. All three replies arrive in OnDataQuery, which
                // tells them apart by their runtime type.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(8, OnDataQuery, new LJData.QPAll()));
            }

            // 请求任务关卡数据。
            if (_missionCfg == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(9, OnDataQuery, new LJData.QPAll()));
            }

            // 请求自己玩家数据。
            if (_playerMe == null)
            {
                // The progress helpers run on this reply read _mapCfg, so the map config must
                // already be stored when the player data arrives.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayerMe.QPPVEMap()));
            }
        }

        /// <summary>
        /// 准备加载地图数据。
        /// </summary>
        public void Prepare()
        {
            if (_mapParentObj == null)
            {
                // Found by name in the loaded scene and cached, so the scene must contain an
                // object named MapParent; GetMapParentObj hands it out.
                _mapParentObj = GameObject.Find("MapParent");
            }

            if (_mapCameraScript == null)
            {
                // The scene must contain an object named MapCamera. The behaviour is added when
                // that object lacks one, so OnMapLoaded has a script to move.
                GameObject mapCamera = GameObject.Find("MapCamera");
                _mapCameraScript = mapCamera.GetComponent<LJBhvMapCamera>();

                if (_mapCameraScript == null)
                {
                    _mapCameraScript = mapCamera.AddComponent<LJBhvMapCamera>();
                }
            }

            if (_curMap == null)
            {
                // No map is loaded yet, for example after Release. Fresh progress is requested,
                // and OnMapDataQuery loads the map for the current type and id when it arrives.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnMapDataQuery, new LJDtPlayerMe.QPPVEMap()));
            }
            else
            {
                // The loaded map may belong to another id than the one selected. For example,
                // ShortcutMap may have moved _genMapId from 3 to 5 while the map view was closed.
                // In that case the map is reloaded with a camera snap instead of a glide.
                if (_curMap.GetMapId() != GetCurMapId())
                {
                    _isRejustMapCamera = true;
                    LoadMap(GetCurMapId());
                }
                else
                {
                    // The same map is still shown, so only its missions are redrawn from the
                    // cached progress list.
                    RefreshMission();
                }
            }
        }

        /// <summary>
        /// 设置地图已加载完毕的回调。
        /// </summary>
        /// <param name="mapLoadedHandler">地图已加载完毕的回调。</param>
        public void SetLoadedHandle(LJMapLoadedHandler mapLoadedHandler)
        {
            // The stored callback runs through NoticePanelEventValid after each load completes and
            // when a left or right move is refused. A second call replaces the earlier callback.
            _mapLoadedHandler = mapLoadedHandler;
        }

        /// <summary>
        /// 指定地图类型快捷导航。
        /// </summary>
        /// <param name="mapType">地图类型。</param>
        public void ShortcutMap(LJMapType mapType)
        {
            // General and elite jump to the furthest reachable map of their kind and clear the
            // chosen mission. Any other type keeps the previous type and ids and only navigates.
            if (mapType == LJMapType.General)
            {
                _mapType = LJMapType.General;
                _genMapId = GetGenMapProgressId();
                _fightMissionId = 0;
            }

            if (mapType == LJMapType.Elite)
            {
                _mapType = LJMapType.Elite;
                _eliteMapId = GetEliteMapProgressId();
                _fightMissionId = 0;
            }

            LJUIHelperFight.Instance.GoToFight(LJFightType.PveFight, string.Empty);
        }

        /// <summary>
        /// 指定地图ID快捷导航。
        /// </summary>
        /// <param name="mapType">地图类型。</param>
        /// <param name="mapId">地图ID。</param>
        public void ShortcutMap(LJMapType mapType, int mapId)
        {
            // Unlike the overload above, the id is taken as given, with no validity or activation
            // check, and alliance raid maps can also be chosen here.
            if (mapType == LJMapType.General)
            {
                _mapType = LJMapType.General;
                _genMapId = mapId;
                _fightMissionId = 0;
            }
            else if (mapType == LJMapType.Elite)
            {
                _mapType = LJMapType.Elite;
                _eliteMapId = mapId;
                _fightMissionId = 0;
            }
            else if (mapType == LJMapType.AllianceTuitu)
            {
                _mapType = LJMapType.AllianceTuitu;
                _allianceTuituId = mapId;
                _fightMissionId = 0;
            }

            LJUIHelperFight.Instance.GoToFight(LJFightType.PveFight, string.Empty);
        }

        /// <summary>
        /// 指定地图和任务ID快捷导航。
        /// </summary>
        /// <param name="mapId">地图ID。</param>
        /// <param name="missionId">任务ID。</param>
        public void ShortcutMission(int mapId, int missionId)
        {
            // All three checks return silently on failure, so a bad id leaves the current
            // selection and view unchanged.
            if (!CheckMapIsValid(mapId))
            {
                return;
            }

            if (!CheckMissionIsValid(missionId))
            {
                return;
            }

            if (!CheckMapHasMission(mapId, missionId))
            {
                return;
            }

            // The type is inferred from the id range. Ids below 100 are general and every other id
            // is stored as elite, so 7 selects general map 7 and 103 selects elite map 103.
            if (mapId < 100)
            {
                _mapType = LJMapType.General;
                _genMapId = mapId;
                _fightMissionId = missionId;
            }
            else
            {
                _mapType = LJMapType.Elite;
                _eliteMapId = mapId;
                _fightMissionId = missionId;
            }

            // These flags mark the entry as a mission shortcut that is not a return to the
            // alliance view. With IsBackToAlliance cleared, OnMapLoaded refreshes missions instead
            // of clearing them.
            LJUIHelperFight.Instance.IsShortcutMission = true;
            LJUIDataFight.Instance.IsBackToAlliance = false;
            LJUIHelperFight.Instance.GoToFight(LJFightType.PveFight, "ShowMissionInfo");
        }

        /// <summary>
        /// 关卡释放资源。
        /// </summary>
        public void Release()
        {
            // Unloads both the displayed map and any map still waiting for a camera move to
            // finish. Both are nulled, so the next Prepare requests progress and loads from
            // scratch.
            if (_curMap != null)
            {
                _curMap.Unload();
                _curMap = null;
            }

            if (_oldMap != null)
            {
                _oldMap.Unload();
                _oldMap = null;
            }
        }

        /// <summary>
        /// 检测是否提醒是否进入下一个关卡。
        /// </summary>
        public void CheckIsGoToNextMap()
        {
            // Acts only when the current map is passed and is not the last of its type. The next
            // id is flagged when the server has no record of it yet: passing general map 4 with no
            // entry for 5 sets NewOpenMapId to 5. Otherwise NewOpenMapId is left as it was.
            int mapId = GetCurMapId();
            if (CheckMapIsPass(mapId))
            {
                if (!IsEndMap(mapId))
                {
                    mapId++;

                    if (!CheckHasMapDataOnServer(mapId))
                    {
                        NewOpenMapId = mapId;
                    }
                }
            }
        }

        /// <summary>
        /// 精英副本是否开启。
        /// </summary>
        public bool EliteMapIsOpen()
        {
            // Elite mode opens once the mission named by EliteOpenMissionId in the game-master
            // table is passed. The first matching mission in server progress decides, and a
            // mission missing from progress counts as not open.
            int eliteOpenMissionId = LJUIUtils.Instance.GetGameMasterTab().EliteOpenMissionId;

            for (int i = 0; i < _maps.Count; i++)
            {
                for (int j = 0; j < _maps[i].Missions.Count; j++)
                {
                    LJDtMission mission = _maps[i].Missions[j];

                    if (mission.Id == eliteOpenMissionId)
                    {
                        return mission.IsPass;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 点击任务已开放。
        /// </summary>
        /// <param name="obj">任务关卡对象。</param>
        /// <returns>1，可以。</returns>
        public int CheckClickMission(GameObject obj)
        {
            // Delegates to the loaded LJMap, so a map must already be loaded; the meaning of the
            // integer code comes from LJMap.
            return _curMap.OnClickMission(obj);
        }

        /// <summary>
        /// 点击任务未开放。
        /// </summary>
        /// <param name="obj">任务关卡对象。</param>
        /// <returns>1，提示。</returns>
        public int CheckClickNotOpenMission(GameObject obj)
        {
            // Same delegation as CheckClickMission, but for mission objects that are not open yet.
            return _curMap.OnClickNotOpenMission(obj);
        }

        /// <summary>
        /// 查看任务未开放原因。
        /// </summary>
        /// <param name="missionId">任务Id。</param>
        /// <returns>任务未打开提示。</returns>
        public LJMapPassError CheckMissionNotPassPrompt(int missionId)
        {
            if (_curMap == null)
            {
                // When no map object is loaded, the map panel is shown and then hidden at once.
                LJUIUtils.Instance.ShowPanel((byte)UI.LJUIDefine.PanelId.UIMap, false);
                LJUIUtils.Instance.HidePanel((byte)UI.LJUIDefine.PanelId.UIMap);
            }

            // The LJMap works out the reason from the server progress list passed in here, because
            // it does not hold that list itself.
            return _curMap.CheckMissionNotPassPrompt(_maps, missionId);
        }

        /// <summary>
        /// 查看精英任务未开放原因。
        /// </summary>
        /// <param name="missionId">任务Id。</param>
        /// <returns>任务未打开提示。</returns>
        public LJMapPassError CheckEliteMissionNotOpenPrompt(int missionId)
        {
            // Elite counterpart of CheckMissionNotPassPrompt, also passing the progress list to
            // the loaded map.
            return _curMap.CheckEliteMissionNotOpenPrompt(_maps, missionId);
        }

        /// <summary>
        /// 设置当前副本ID。
        /// </summary>
        /// <param name="missionId">副本Id。</param>
        public void SetMissionId(int missionId)
        {
            // Changes only the mission selection; the map type and map ids stay as they are.
            // GetCurMissionType and GetCurMissionStar read this id next.
            _fightMissionId = missionId;
        }

        /// <summary>
        /// 能否向左移动。
        /// </summary>
        /// <returns>可不可了。</returns>
        public bool IsCanMoveLeft()
        {
            int mapId = GetCurMapId();
            // Moving left stops at the first map of the current type, at ids missing from the map
            // config, and at maps whose LastMap prerequisites are not all passed. For example, map
            // 5 moves to 4 only when every LastMap entry of map 4 is passed.
            if (IsBeginMap(mapId))
            {
                return false;
            }

            int leftMapId = mapId - 1;
            if (!CheckMapIsValid(leftMapId))
            {
                return false;
            }

            if (!CheckMapIsActive(leftMapId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 能否向右移动。
        /// </summary>
        /// <returns>可不可了。</returns>
        public bool IsCanMoveRight()
        {
            // Mirror of IsCanMoveLeft. The end id comes from the counts built in UpdateMapCount,
            // so with 12 elite maps the end is 112.
            int mapId = GetCurMapId();
            if (IsEndMap(mapId))
            {
                return false;
            }

            int rightMapId = mapId + 1;
            if (!CheckMapIsValid(rightMapId))
            {
                return false;
            }

            if (!CheckMapIsActive(rightMapId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 向左移动地图。
        /// </summary>
        public void OnMoveLeft()
        {
            if (IsCanMoveLeft())
            {
                // The id changes before LoadMap so that GetCurMapId returns the neighbour.
                // _isRejustMapCamera is normally false after an earlier load, so OnMapLoaded
                // glides the camera instead of snapping it.
                DecreaseMapId();
                LoadMap(GetCurMapId());
            }
            else
            {
                // A refused move still fires the loaded callback, so the panel is notified even
                // though nothing loads.
                NoticePanelEventValid();
            }
        }

        /// <summary>
        /// 向右移动地图。
        /// </summary>
        public void OnMoveRight()
        {
            if (IsCanMoveRight())
            {
                // Same ordering as OnMoveLeft: the id is stepped first, then the neighbour is
                // loaded.
                IncreaseMapId();
                LoadMap(GetCurMapId());
            }
            else
            {
                NoticePanelEventValid();
            }
        }

        /// <summary>
        /// 选择了普通。
        /// </summary>
        public void OnChooseGenMap()
        {
            _mapType = LJMapType.General;
            // Switching type reloads the id that type last held, with a camera snap instead of a
            // glide.
            _isRejustMapCamera = true;
            LoadMap(GetCurMapId());
        }

        /// <summary>
        /// 选择了精英。
        /// </summary>
        public void OnChooseEliteMap()
        {
            _mapType = LJMapType.Elite;
            // Same as OnChooseGenMap, using the stored elite id.
            _isRejustMapCamera = true;
            LoadMap(GetCurMapId());
        }

        /// <summary>
        /// 获取地图父节点对象。
        /// </summary>
        /// <returns>地图父节点对象。</returns>
        public GameObject GetMapParentObj()
        {
            return _mapParentObj;
        }

        /// <summary>
        /// 获取地图配置。
        /// </summary>
        /// <returns>地图配置。</returns>
        public LJDtMapCfg GetMapCfg()
        {
            return _mapCfg;
        }

        /// <summary>
        /// 获取指定地图表实例。
        /// </summary>
        /// <returns>地图表实例。</returns>
        public LJDtMapTab GetMapTab(int mapId)
        {
            // Gives null when the id is not in the map config or its entry is not an LJDtMapTab.
            return _mapCfg.GetTab(mapId) as LJDtMapTab;
        }

        /// <summary>
        /// 获取关卡配置。
        /// </summary>
        /// <returns>关卡配置。</returns>
        public LJDtMissionCfg GetMissionCfg()
        {
            return _missionCfg;
        }

        /// <summary>
        /// 获取指定任务表实例。
        /// </summary>
        /// <returns>任务表实例。</returns>
        public LJDtMissionTab GetMissionTab(int missionId)
        {
            // Gives null when the id is not in the mission config or its entry is not an
            // LJDtMissionTab.
            return _missionCfg.GetTab(missionId) as LJDtMissionTab;
        }

        /// <summary>
        /// 获取当前地图类型。
        /// </summary>
        /// <returns>地图类型。</returns>
        public LJMapType GetCurMapType()
        {
            return _mapType;
        }

        /// <summary>
        /// 获取当前地图ID。
        /// </summary>
        /// <returns>地图ID。</returns>
        public int GetCurMapId()
        {
            // Each type keeps its own id, so switching between general and elite returns to the
            // map each was on. Any type not handled here gives 0.
            if (_mapType == LJMapType.General)
            {
                return _genMapId;
            }
            else if (_mapType == LJMapType.Elite)
            {
                return _eliteMapId;
            }
            else if (_mapType == LJMapType.AllianceTuitu)
            {
                return _allianceTuituId;
            }

            return 0;
        }

        /// <summary>
        /// 获取当前任务ID。
        /// </summary>
        /// <returns>任务ID。</returns>
        public int GetCurMissionId()
        {
            return _fightMissionId;
        }

        /// <summary>
        /// 获取当前任务类型。
        /// </summary>
        /// <returns>任务类型。</returns>
        public LJMissionType GetCurMissionType()
        {
            // An id that has no mission tab falls back to LJMissionType.None.
            LJDtMissionTab missionTab = _missionCfg.GetTab(_fightMissionId) as LJDtMissionTab;
            if (missionTab != null)
            {
                return (LJMissionType)missionTab.MissionType;
            }

            return LJMissionType.None;
        }

        /// <summary>
        /// 获取玩家在当前任务上得到的星星信息。
        /// </summary>
        /// <returns>当前任务的星数。</returns>
        public int GetCurMissionStar()
        {
            int curMapId = GetCurMapId();
            int curMissionId = GetCurMissionId();
            // Stars come from the player's progress record for this map and mission pair; a
            // missing record gives 0.
            LJDtMission mission = _playerMe.GetMission(curMapId, curMissionId);
            if (mission == null)
            {
                return 0;
            }

            return mission.StarCount;
        }

        /// <summary>
        /// 获取当前地图页信息。
        /// </summary>
        /// <returns>当前地图页信息（几/多少）。</returns>
        public string GetCurMapPage()
        {
            int curMapId = GetCurMapId();
            if (CheckMapIsValid(curMapId))
            {
                // Elite ids are shifted to a 1-based page, so elite map 103 shows as 3/N, where N
                // is the elite count. General ids are used directly, and an id missing from config
                // gives an empty string.
                if (curMapId > 100)
                {
                    curMapId -= 100;
                }

                string mapPage = curMapId + "/" + GetMapTotalCount();
                return mapPage;
            }
            
            return string.Empty;
        }

        /// <summary>
        /// 获取当前地图名称。
        /// </summary>
        /// <returns>当前地图名称信息。</returns>
        public string GetCurMapName()
        {
            int curMapId = GetCurMapId();
            if (CheckMapIsValid(curMapId))
            {
                // The name comes from the config tab; an id missing from config gives an empty
                // string.
                LJDtMapTab mapTab = _mapCfg.GetTab(curMapId) as LJDtMapTab;
                return mapTab.MapName;
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取下一个地图地图开放条件（主角等级）。
        /// </summary>
        /// <returns>地图地图开放条件（主角等级）。</returns>
        public int GetNextMapLevelCondition()
        {
            // Looks at the next id in the same run. int.MaxValue marks that no reachable next map
            // exists, so a player-level check against it is never met.
            int curMapId = GetCurMapId() + 1;

            if (!CheckMapIsValid(curMapId) || !CheckMapIsActive(curMapId))
            {
                return int.MaxValue;
            }

            LJDtMapTab mapTab = _mapCfg.GetTab(curMapId) as LJDtMapTab;
            if (mapTab == null)
            {
                return int.MaxValue;
            }

            return mapTab.PlayerLevelCondition;
        }

        /// <summary>
        /// 获取当前地图已得到星级总和。
        /// </summary>
        /// <returns>当前地图已得到星级总和。</returns>
        public int GetMapKeepStarCount()
        {
            int curMapId = GetCurMapId();
            int starTotalNum = 0;

            if (CheckMapIsValid(curMapId))
            {
                // Adds up the stars of passed missions on the current map, counting only mission
                // types 2 and 3. For example, passed type-2 missions with 3 and 2 stars plus a
                // passed type-1 mission give 5.
                for (int i = 0; i < _maps.Count; i++)
                {
                    LJDtPVEMap map = _maps[i];
                    if (curMapId == map.Id)
                    {
                        for (int j = 0; j < map.Missions.Count; j++)
                        {
                            LJDtMission mission = map.Missions[j];
                            if (mission.IsPass)
                            {
                                if (mission.Tab.MissionType == 2 || mission.Tab.MissionType == 3)
                                {
                                    starTotalNum += mission.StarCount;
                                }
                            }
                        }
                    }
                }
            }

            return starTotalNum;
        }

        /// <summary>
        /// 获取当前地图可能得到的最大星级总和。
        /// </summary>
        /// <returns>当前地图可能得到的最大星级总和。</returns>
        public int GetMapMaxStarCount()
        {
            int curMapId = GetCurMapId();
            int starTotalNum = 0;

            if (CheckMapIsValid(curMapId))
            {
                // Assumes 3 stars for each type-2 or type-3 mission listed in the map tab, the
                // same types summed by GetMapKeepStarCount. Four such missions give 12.
                LJDtMapTab mapTab = _mapCfg.GetTab(curMapId) as LJDtMapTab;
                for (int i = 0; i < mapTab.MissionId.Count; i++)
                {
                    int missionid = mapTab.MissionId[i];
                    LJDtMissionTab missionTab = _missionCfg.GetTab(missionid) as LJDtMissionTab;
                    if (missionTab != null)
                    {
                        if (missionTab.MissionType == 2 || missionTab.MissionType == 3)
                        {
                            starTotalNum += 3;
                        }
                    }
                }
            }

            return starTotalNum;
        }

        /// <summary>
        /// 获取当前地图已领取的星级礼品的索引。
        /// </summary>
        /// <returns>当前地图已领取的星级礼品的索引。</returns>
        public List<int> GetMapAlreadyGetedGift()
        {
            // A new list is returned, so callers can change it without touching the progress data.
            // An invalid map, or one missing from progress, gives an empty list.
            List<int> gifts = new List<int>();

            int curMapId = GetCurMapId();

            if (CheckMapIsValid(curMapId))
            {
                for (int i = 0; i < _maps.Count; i++)
                {
                    LJDtPVEMap map = _maps[i];
                    if (map.Id == curMapId)
                    {
                        for (int j = 0; j < map.AlreadyGetedGift.Count; j++)
                        {
                            gifts.Add(map.AlreadyGetedGift[j]);
                        }
                    }
                }
            }

            return gifts;
        }

        #region private functions.
        /// <summary>
        /// 地图数据更新后回调。
        /// </summary>
        /// <param name="data">LJData对象。</param>
        private void OnMapDataQuery(LJData data)
        {
            // Reply to the query sent from Prepare. It replaces the cached progress and loads the
            // current map with a camera snap; any other data type is ignored.
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
                _maps = _playerMe.PVEMaps;

                _isRejustMapCamera = true;
                LoadMap(GetCurMapId());
            } 
        }

        /// <summary>
        /// 地图配置数据回调。
        /// </summary>
        /// <param name="data">LJData对象。</param>
        private void OnDataQuery(LJData data)
        {
            // Handles the replies to all three InitOnCityLoad queries. The type tests are
            // independent, so each reply updates whichever cache it matches.
            if (data is LJDtMapCfg)
            {
                _mapCfg = data as LJDtMapCfg;

                // These counts feed GetCurMapPage and IsEndMap.
                UpdateMapCount();
            }

            if (data is LJDtMissionCfg)
            {
                _missionCfg = data as LJDtMissionCfg;
            }

            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
                _maps = _playerMe.PVEMaps;

                // Each player-data reply here resets the selected general and elite ids to the
                // furthest reachable maps, overwriting any earlier selection.
                _genMapId = GetGenMapProgressId();
                _eliteMapId = GetEliteMapProgressId();
            }
        }
 
        /// <summary>
        /// 加载地图。
        /// </summary>
        /// <param name="mapId">地图Id。</param>
        private void LoadMap(int mapId)
        {
            // An unknown id returns before any state changes, so the current map stays shown.
            LJDtMapTab mapTab = GetMapTab(mapId);
            if (mapTab == null)
            {
                return;
            }

            // Each StarGift entry is a "stars|dropId" pair split on the pipe, so "30|5001" gives a
            // 30-star threshold and drop 5001. Only entries one to three fill the UI slots; later
            // ones are parsed and ignored. A non-numeric part makes Convert throw, and an entry
            // without a pipe fails on index 1.
            for (int j = 0; j < mapTab.StarGift.Count; j++)
            {
                string giftInfo = mapTab.StarGift[j];
                string[] splitGift = giftInfo.Split(new char[] { '|' });
                int giftIndex = j + 1;
                int giftStar = System.Convert.ToInt32(splitGift[0]);
                int giftDropId = System.Convert.ToInt32(splitGift[1]);

                if (giftIndex == 1)
                {
                    LJUIDataMap.Instance.StarGiftTab1.GiftIndex = giftIndex;
                    LJUIDataMap.Instance.StarGiftTab1.GiftStar = giftStar;
                    LJUIDataMap.Instance.StarGiftTab1.GiftDropId = giftDropId;
                }

                if (giftIndex == 2)
                {
                    LJUIDataMap.Instance.StarGiftTab2.GiftIndex = giftIndex;
                    LJUIDataMap.Instance.StarGiftTab2.GiftStar = giftStar;
                    LJUIDataMap.Instance.StarGiftTab2.GiftDropId = giftDropId;
                }

                if (giftIndex == 3)
                {
                    LJUIDataMap.Instance.StarGiftTab3.GiftIndex = giftIndex;
                    LJUIDataMap.Instance.StarGiftTab3.GiftStar = giftStar;
                    LJUIDataMap.Instance.StarGiftTab3.GiftDropId = giftDropId;
                }
            }

            // A map still waiting on a camera move from an earlier load is unloaded first. That
            // leaves at most two LJMap objects: the one being replaced and the new one.
            if (_oldMap != null)
            {
                _oldMap.Unload();
                _oldMap = null;
            }

            // The shown map becomes the old map and stays present until OnMapLoaded unloads it,
            // either at once or after the camera arrives.
            _oldMap = _curMap;
            _curMap = null;
            _curMap = new LJMap();
            // OnMapLoaded is passed as the completion callback and runs once this map has loaded.
            _curMap.LoadMap(mapId, _mapType, OnMapLoaded);
        }

        /// <summary>
        /// 一个地图加载完毕。
        /// </summary>
        private void OnMapLoaded()
        {
            // Snap path: the camera jumps to the new map's offset, listeners are told at once and
            // the old map is unloaded. Clearing the flag makes later neighbour moves glide.
            if (_isRejustMapCamera)
            {
                _isRejustMapCamera = false;
                _mapCameraScript.ChangePos(_curMap.GetOffsetDistance());

                NoticePanelEventValid();

                if (_oldMap != null)
                {
                    _oldMap.Unload();
                    _oldMap = null;
                }
            }
            else
            {
                // Glide path: notifying listeners and unloading the old map both wait until the
                // camera reaches its destination, so both maps exist during the move.
                _mapCameraScript.SetDestPos(_curMap.GetOffsetDistance(), () => 
                {
                    NoticePanelEventValid();

                    if (_oldMap != null)
                    {
                        _oldMap.Unload();
                        _oldMap = null;
                    }
                });
            }
            //不是返回军团界面时刷新任务，否则清空任务
            if (!LJUIDataFight.Instance.IsBackToAlliance)
            {
                // Missions refresh right away on both camera paths, without waiting for the glide
                // to finish.
                RefreshMission();
            }
            else
            {
                if (_curMap != null)
                {
                    _curMap.ClearMissions();
                }
            }
        }

        /// <summary>
        /// 获取当前地图。
        /// </summary>
        /// <returns>当前地图。</returns>
        public LJMap GetCurMap()
        {
            return _curMap;
        }

        /// <summary>
        /// 重新刷新任务信息。
        /// </summary>
        public void RefreshMission()
        {
            if (_curMap != null)
            {
                // _maps is the progress list from the last player-data reply, so the refresh
                // reflects that data.
                _curMap.RefreshMission(_maps);
            }
        }

        /// <summary>
        /// 更新地图数量。
        /// </summary>
        private void UpdateMapCount()
        {
            // Adds to the running counts for each config entry that is an LJDtMapTab. Map types 0,
            // 1 and 6 count as general, elite and alliance raid; every other type is not counted.
            List<int> keys = _mapCfg.GetTabKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                int mapId = keys[i];
                LJDtMapTab mapTab = _mapCfg.GetTab(mapId) as LJDtMapTab;
                if (mapTab == null)
                {
                    continue;
                }

                if (mapTab.MapType == 0)
                {
                    _genMapCount++;
                }
                else if (mapTab.MapType == 1)
                {
                    _eliteMapCount++;
                }
                else if (mapTab.MapType == 6)
                {
                    _allianceMapCount++;
                }
            }
        }

        /// <summary>
        /// 通知面板事件有效。
        /// </summary>
        private void NoticePanelEventValid()
        {
            // With no handler set, the notification is dropped.
            if (_mapLoadedHandler != null)
            {
                _mapLoadedHandler();
            }
        }

        /// <summary>
        /// 获取某一关卡类型，当前地图总共个数。
        /// </summary>
        /// <returns>总共个数。</returns>
        private int GetMapTotalCount()
        {
            switch (_mapType)
            {
                case LJMapType.General:
                    return _genMapCount;
                case LJMapType.Elite:
                    return _eliteMapCount;
                case LJMapType.AllianceTuitu:
                    return _allianceMapCount;
            }
            return 0;
        }

        /// <summary>
        /// 获取普通副本当前进度ID。
        /// </summary>
        /// <returns>进度ID。</returns>
        public int GetGenMapProgressId()
        {
            // Starts at general map 1 and takes the highest general id below 100 found in
            // progress. It then advances one map when that map is passed, the next map exists, and
            // the player meets its level condition. With progress up to 4, map 4 passed and map 5
            // needing level 20, a level-22 player gets 5 and a level-18 player gets 4.
            int progressId = 1;
            for (int i = 0; i < _maps.Count; i++)
            {
                int id = _maps[i].Id;
                if (id < 100 && id > progressId)
                {
                    progressId = id;
                }
            }

            if (CheckMapIsPass(progressId) && CheckMapIsValid(progressId + 1))
            {
                LJDtMapTab mapTab = _mapCfg.GetTab(progressId + 1) as LJDtMapTab;
                if (mapTab == null || (mapTab != null && _playerMe.Level < mapTab.PlayerLevelCondition))//打过并且达到下一关卡条件
                {
                    return progressId;
                }
                else
                {
                    progressId++;
                }
            }

            return progressId;
        }

        /// <summary>
        /// 获取精英副本当前进度ID。
        /// </summary>
        /// <returns>进度ID。</returns>
        private int GetEliteMapProgressId()
        {
            // Same search for elite maps starting from 101. There is no validity check on the next
            // id, so a missing next tab keeps the current id: a passed last elite map 112 stays at
            // 112.
            int progressId = 101;
            for (int i = 0; i < _maps.Count; i++)
            {
                int id = _maps[i].Id;
                if (id > 100 && id > progressId)
                {
                    progressId = id;
                }
            }

            if (CheckMapIsPass(progressId))
            {
                LJDtMapTab mapTab = _mapCfg.GetTab(progressId + 1) as LJDtMapTab;
                if (mapTab == null || (mapTab != null && _playerMe.Level < mapTab.PlayerLevelCondition))//打过并且达到下一关卡条件
                {
                    return progressId;
                }
                else
                {
                    progressId++;
                }
            }

            return progressId;
        }

        /// <summary>
        /// 增加地图索引值。
        /// </summary>
        private void IncreaseMapId()
        {
            // Moves only the current type's id; the other types keep theirs. The one caller here,
            // OnMoveRight, checks IsCanMoveRight first.
            switch (_mapType)
            {
                case LJMapType.General:
                    _genMapId++;
                    break;

                case LJMapType.Elite:
                    _eliteMapId++;
                    break;

                case LJMapType.AllianceTuitu:
                    _allianceTuituId++;
                    break;
            }
        }

        /// <summary>
        /// 减少地图索引值。
        /// </summary>
        private void DecreaseMapId()
        {
            // Moves only the current type's id. The one caller here, OnMoveLeft, checks
            // IsCanMoveLeft first.
            switch (_mapType)
            {
                case LJMapType.General:
                    _genMapId--;
                    break;

                case LJMapType.Elite:
                    _eliteMapId--;
                    break;

                case LJMapType.AllianceTuitu:
                    _allianceTuituId--;
                    break;
            }
        }

        /// <summary>
        /// 指定地图是否是开始地图。
        /// </summary>
        /// <returns>可不可了。</returns>
        private bool IsBeginMap(int mapId)
        {
            // The first id of each type is fixed at 1, 101 or 209. Any other type has no start, so
            // its left moves are limited only by validity and activation.
            if (_mapType == LJMapType.General)
            {
                return mapId == 1;
            }
            else if (_mapType == LJMapType.Elite)
            {
                return mapId == 101;
            }
            else if (_mapType == LJMapType.AllianceTuitu)
            {
                return mapId == 209;
            }

            return false;
        }

        /// <summary>
        /// 指定地图是否是结尾地图。
        /// </summary>
        /// <returns>可不可了。</returns>
        private bool IsEndMap(int mapId)
        {
            // The last id is derived from the counts, which treats each run as contiguous. General
            // ends at its count (12 maps end at 12), elite at 100 plus its count, and alliance
            // raid at 209 plus its count minus one (3 maps end at 211).
            if (_mapType == LJMapType.General)
            {
                return mapId == _genMapCount;
            }
            else if (_mapType == LJMapType.Elite)
            {
                return mapId == 100 + _eliteMapCount;
            }
            else if (_mapType == LJMapType.AllianceTuitu)
            {
                return mapId == 209 + _allianceMapCount - 1;
            }

            return false;
        }

        /// <summary>
        /// 检测任务是否有效。
        /// </summary>
        /// <param name="missionId">任务ID。</param>
        /// <returns>有效否。</returns>
        private bool CheckMissionIsValid(int missionId)
        {
            // Valid means the mission config holds a mission tab for the id; this requires the
            // mission config to be loaded.
            var missionTab = _missionCfg.GetTab(missionId) as LJDtMissionTab;
            return missionTab != null;
        }

        /// <summary>
        /// 检测地图是否有效。
        /// </summary>
        /// <param name="mapId">地图ID。</param>
        /// <returns>有效否。</returns>
        private bool CheckMapIsValid(int mapId)
        {
            // Valid means the map config holds a map tab for the id; this requires the map config
            // to be loaded. Many checks in this class depend on it.
            var mapTab = _mapCfg.GetTab(mapId) as LJDtMapTab;
            return mapTab != null;
        }

        /// <summary>
        /// 检测地图是否激活（可通行）。
        /// </summary>
        /// <param name="mapId">地图Id。</param>
        /// <returns>是否是激活。</returns>
        public bool CheckMapIsActive(int mapId)
        {
            // Maps 1 and 101 are always open. Any other map is open only when every id in its
            // LastMap list is passed; a map missing from config, or one with an empty LastMap
            // list, counts as open.
            if (mapId == 1 || mapId == 101)
            {
                return true;
            }

            LJDtMapTab mapTab = _mapCfg.GetTab(mapId) as LJDtMapTab;
            if (mapTab != null)
            {
                for (int i = 0; i < mapTab.LastMap.Count; i++)
                {
                    int unlockMapId = mapTab.LastMap[i];
                    if (!CheckMapIsPass(unlockMapId))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 检测地图是否打过。
        /// </summary>
        /// <param name="mapId">地图ID。</param>
        /// <returns>是否是打过。</returns>
        public bool CheckMapIsPass(int mapId)
        {
            // Uses the first progress entry whose id matches; a map missing from progress counts
            // as not passed.
            for (int i = 0; i < _maps.Count; i++)
            {
                if (mapId == _maps[i].Id)
                {
                    return _maps[i].IsPass;
                }
            }

            return false;
        }

        /// <summary>
        /// 检测服务器上是否有指定地图数据。
        /// </summary>
        /// <param name="mapId">地图ID。</param>
        /// <returns>是否有。</returns>
        private bool CheckHasMapDataOnServer(int mapId)
        {
            // Being present counts here, whether or not the map is passed; CheckIsGoToNextMap uses
            // this to spot maps the server has not recorded yet.
            for (int i = 0; i < _maps.Count; i++)
            {
                if (mapId == _maps[i].Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 检测地图中是否含有任务。
        /// </summary>
        /// <param name="mapId">地图ID。</param>
        /// <param name="missionId">任务ID。</param>
        /// <returns>地图中是否有此任务。</returns>
        public bool CheckMapHasMission(int mapId, int missionId)
        {
            if (!CheckMapIsValid(mapId))
            {
                return false;
            }

            if (!CheckMissionIsValid(missionId))
            {
                return false;
            }

            LJDtMapTab mapTab = GetMapTab(mapId);

            bool hasMission = false;
            // Linear search over the map's listed mission ids, so a map listing 1001, 1002 and
            // 1003 contains 1002.
            for (int i = 0; i < mapTab.MissionId.Count; i++)
            {
                if (mapTab.MissionId[i] == missionId)
                {
                    hasMission = true;
                    break;
                }
            }

            return hasMission;
        }
        #endregion
    }
}
