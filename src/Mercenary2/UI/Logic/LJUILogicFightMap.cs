/*
 * Runs the chapter map (adventure) panel. Initial caches the typed panel, subscribes OnDataChange
 * to player data, loads a click sound and queries player data, so that OnDataQuery fills playerMe
 * and _teamLevel. Showing the panel prepares the map through LJMapManager with OnMapLoaded as its
 * callback, switches cameras and registers 3D click handlers; hiding and destroying undo these
 * steps. Button messages and 3D clicks change map state in LJMapManager, then SyncInfo copies that
 * state into LJUIDataMap.Instance and passes it to the panel. Map switches send
 * LJMsgUIDisable(true, false), and OnMapLoaded sends the matching (false, false).
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Logic.Map;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Behaviour;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 冒险
    /// </summary>
    public class LJUILogicFightMap : LJUILogic
    {
        /// <summary>
        /// Same object as Panel, cast once in Initial; SyncInfo needs the typed SetData.
        /// </summary>
        private LJUIPanelFightMap _panel;             //面板实例

        /// <summary>
        /// Player level, set by both the query and the change notifications. It is compared with
        /// the next map's level condition in PanelShow and OnClickRightBtn, and stays 0 until
        /// player data arrives.
        /// </summary>
        private int _teamLevel;
        /// <summary>
        /// Set only by OnDataQuery. PanelShow reads its CharId to build PlayerPrefs keys, so it
        /// must be set before a newly opened map is handled there.
        /// </summary>
        private LJDtPlayerMe playerMe;
        /// <summary>
        /// PlayerPrefs key prefix. The full key is prefix + "_" + CharId, for example
        /// "newMapFlag_42" for character 42, and its value is the highest map id already prompted.
        /// </summary>
        private string newMapFlag = "newMapFlag";
        private string notEnoughLevelFlag = "notEnoughLevelFlag";
        /// <summary>
        /// Loaded in Initial, played on each accepted mission click, unloaded on destroy.
        /// </summary>
        private LJSound _sound;
        
        public LJUILogicFightMap(byte id, Show.Panel.LJUIPanel panel)
            : base(id, panel)
        {
            
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                #region 初始化面板参数

                _panel = (LJUIPanelFightMap)this.Panel;
                
                #endregion

                #region 添加面板消息处理

                // 添加自身消息处理
               Panel.AddMsgHandler(OnPanelMsgHandler);

                #endregion

                #region 添加数据处理

                // Removed in PanelDestory with the same delegate; without that the player data
                // would keep calling into this object.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

                #endregion
           
                _sound = new LJSound();
                // The sound is loaded once here so later clicks only need Play.
                _sound.Load(170026, null);

                #region 查询数据
                // The result arrives through OnDataQuery and sets playerMe and the starting
                // _teamLevel.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));

                #endregion

                return true;
            }
            return false;
        }

        #region 面板消息处理

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string msg = obj as string;
                ProcessPanelMessage(msg);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        //隐藏主菜单
                        SetTopMenuState(false);
                        //场景加载
                        LJMapManager.Instance.SetLoadedHandle(OnMapLoaded);
                        // The loaded handler is set before Prepare, so a load that finishes during
                        // Prepare still reaches OnMapLoaded.
                        LJMapManager.Instance.Prepare();

                        #region 同一摄像机下3D UI 相机操作
                        LJCameraManager.Instance.SetVisible("MapCamera", true);
                        LJCameraManager.Instance.SetVisible("CityMainCamera", false); 
                        #endregion

                        #region 注册3D菜单事件
                        //引导
                        LJCameraManager.Instance.Register3DUIClickEvent("MapCamera", Singleton<LJGuideEventManager>.GetSingleton.OnClick);
                        // The guide handler is registered ahead of this panel's OnClick. PanelHide
                        // removes both using the same delegates.
                        LJCameraManager.Instance.Register3DUIClickEvent("MapCamera", OnClick);
                        #endregion

                        //首通奖励界面显示逻辑
                        if (LJMapManager.Instance.NewOpenMapId != 0 && LJMapManager.Instance.NewOpenMapId <= 15 &&
                            LJMapManager.Instance.GetCurMapType() != LJMapType.AllianceTuitu)
                        {
                            LJUIDataMap.Instance.NewOpenMapId = LJMapManager.Instance.NewOpenMapId;
                            LJMapManager.Instance.NewOpenMapId = 0;
                            int needLv = LJMapManager.Instance.GetNextMapLevelCondition();
                            // When the level is too low for the next map, the level error is shown
                            // instead of the first-clear award panel.
                            if (_teamLevel < needLv)
                            {
                                int uid = PlayerPrefs.GetInt(notEnoughLevelFlag + "_" + playerMe.CharId);
                                // PlayerPrefs.GetInt returns 0 for a missing key, so the first map
                                // id always triggers the prompt. Example: stored 3, new 4 gives a
                                // prompt and stores 4; showing map 4 again finds 4 not below 4 and
                                // stays silent.
                                if (uid < LJUIDataMap.Instance.NewOpenMapId)
                                {
                                    LJUIUtils.Instance.ShowUIErrorInfo(0, needLv.ToString());
                                    PlayerPrefs.SetInt(notEnoughLevelFlag + "_" + playerMe.CharId, LJUIDataMap.Instance.NewOpenMapId);
                                    PlayerPrefs.Save();
                                }
                            }
                            else
                            {
                                int uid = PlayerPrefs.GetInt(newMapFlag + "_" + playerMe.CharId);
                                if (uid < LJUIDataMap.Instance.NewOpenMapId)
                                {
                                    PlayerPrefs.SetInt(newMapFlag + "_" + playerMe.CharId, LJUIDataMap.Instance.NewOpenMapId);
                                    PlayerPrefs.Save();
                                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.MapFirstAward, false, false, false);
                                }
                            }
                            
                        }
                    }
                    break;
                // The top menu comes back and the map camera is hidden. CityMainCamera is not made
                // visible again here.
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {
                        //关闭面板时显示出来菜单栏
                        SetTopMenuState(true);

                        #region 同一摄像机下3D UI 相机操作
                        LJCameraManager.Instance.SetVisible("MapCamera", false);
                        #endregion

                        #region 取消注册3D菜单事件
                        LJCameraManager.Instance.UnRegister3DUIClickEvent("MapCamera",Singleton<LJGuideEventManager>.GetSingleton.OnClick);
                        LJCameraManager.Instance.UnRegister3DUIClickEvent("MapCamera",OnClick);
                        #endregion
                    }
                    break;
                // Full teardown: the data handler is removed, the menu restored, the map camera
                // hidden, the map released and the sound unloaded.
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                        
                        SetTopMenuState(true);
                        //销毁否则会导致刷新缝隙下方露出半个3D 菜单
                        LJCameraManager.Instance.SetVisible("MapCamera", false);
                        //地图离开
                        LJMapManager.Instance.Release();

                        if (_sound != null) _sound.Unload(false);
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelSwitchTop:
                    {
                        // Does the same as SetTopMenuState(false).
                        LJBhvMapFullBack.SetMapUIState(true);
                        if (LJUIDataMain.Instance.topMenuStateCallBack != null)
                        {
                            LJUIDataMain.Instance.topMenuStateCallBack((object)false);
                        }
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelSwitchBack:
                    {
                        // Does the same as SetTopMenuState(true).
                        LJBhvMapFullBack.SetMapUIState(false);
                        if (LJUIDataMain.Instance.topMenuStateCallBack != null)
                        {
                            LJUIDataMain.Instance.topMenuStateCallBack((object)true);
                        }
                        break;
                    }
            }
        }

        private void ProcessPanelMessage(string message)
        {
            // Strings come from the panel's buttons; unknown strings are ignored.
            switch (message)
            {
                #region 事件处理

                case "BackBtnEvent":
                    OnClickBackBtn();
                    break;
                case "LeftBtnEvent":
                    OnClickLeftBtn();
                    break;
                case "RightBtnEvent":
                    OnClickRightBtn();
                    break;
                case "GeneralMapTabEvent":
                    OnChooseGeneralMapTab();
                    break;

                case "EliteMapTabEvent":
                    OnChooseEliteMapTab();
                    break;
                #endregion
            }
        }
        #endregion

        //改变主菜单的显示与状态
        private void SetTopMenuState(bool isHide)
        {
            // true hides the map UI state and passes true to the menu callback; false does the
            // opposite. Show passes false, while hide and destroy pass true. The callback is
            // optional and skipped when null.
            if (isHide)
            {
                LJBhvMapFullBack.SetMapUIState(false);
                if (LJUIDataMain.Instance.topMenuStateCallBack != null)
                {
                    LJUIDataMain.Instance.topMenuStateCallBack((object)true);
                }
            }
            else
            {
                LJBhvMapFullBack.SetMapUIState(true);
                if (LJUIDataMain.Instance.topMenuStateCallBack != null)
                {
                    LJUIDataMain.Instance.topMenuStateCallBack((object)false);
                }
            }
        }
        #region 数据处理

        /// <summary>
        /// Only the level is refreshed here; playerMe keeps the object from the query.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                _teamLevel = (data as LJDtPlayerMe).Level;
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam opItem = changeParams[i];
                    //合服功能--领取到的星星奖励
                    if (opItem is LJDtPlayerMe.OPStarGiftGetRes)
                    {
                        SyncInfo();
                    }
                }

            }
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
                _teamLevel = playerMe.Level;
            }
        }

        #endregion

        #region 按钮响应事件

        //点击返回按钮
        private void OnClickBackBtn()
        {
            if (LJUIDataFight.Instance.IsBackToAlliance)
            {
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceMapSelect, true, false, true);
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceMap, true, false, true);
                LJUIDataFight.Instance.IsBackToAlliance = false;
                LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceMapPass);
            }
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FightMap);
        }

        //切左边地图
        private void OnClickLeftBtn()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            LJMapManager.Instance.OnMoveLeft();
            SyncInfo();
        }

        //切右边地图
        private void OnClickRightBtn()
        {
            // A pending resource update blocks moving right: the update panel is shown and the
            // move stops.
            if (!LJGame.Instance.ResUpdateManager.IsPriorityDone(LJResUpdatePriorityType.P_REIGN_UPDATE))
            {
                LJGame.Instance.ResUpdateManager.ShowUpdatePanelWithPriority(LJResUpdatePriorityType.P_REIGN_UPDATE, null);
                return;
            }

            #region 检测普通章节和精英章节等级限制
            // The level and elite checks apply only when the current map id equals the map
            // returned by GetGenMapProgressId.
            int curMapId = LJMapManager.Instance.GetCurMapId();
            if (curMapId == LJMapManager.Instance.GetGenMapProgressId())
            {
                int needLv = LJMapManager.Instance.GetNextMapLevelCondition();
                if (_teamLevel < needLv)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(0, needLv.ToString());
                    return;
                }
                // The next map is looked up as current id + 1. A null result skips the elite
                // check.
                LJDtMapTab data = LJMapManager.Instance.GetMapTab(curMapId + 1);
                if (data != null && data.MapType == (byte)LJMapType.Elite)
                {
                    // Zero mission ids are skipped and only the first non-zero one is checked.
                    // Example: MissionId [0, 205, 206] checks only 205; NormalNotPass shows error
                    // 145 and cancels the move, and any other result lets it go ahead.
                    for (int i = 0; i < data.MissionId.Count; i++)
                    {
                        if (data.MissionId[i] == 0)
                        {
                            continue;
                        }
                        else
                        {
                            LJMapPassError check = LJMapManager.Instance.CheckEliteMissionNotOpenPrompt(data.MissionId[i]);
                            if (check == LJMapPassError.NormalNotPass)
                            {
                                LJUIUtils.Instance.ShowUIErrorInfo(145, string.Empty);
                                return;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            #endregion

            // Input stays disabled until OnMapLoaded re-enables it.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            LJMapManager.Instance.OnMoveRight();
            SyncInfo();
        }
        
        //切普通地图
        private void OnChooseGeneralMapTab()
        {
            // Switching tabs has no checks and follows the same disable, change, sync order as the
            // arrow buttons.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            LJMapManager.Instance.OnChooseGenMap();
            SyncInfo();
        }

        //切困难地图
        private void OnChooseEliteMapTab()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            LJMapManager.Instance.OnChooseEliteMap();
            SyncInfo();
        }
        
        //地图加载结束
        private void OnMapLoaded()
        {
            // Re-enables the input disabled before a map change, then refreshes the display.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
            SyncInfo();
        }

        //更新地图信息
        private void SyncInfo()
        {

            LJUIDataMap.Instance.MapPage = LJMapManager.Instance.GetCurMapPage();
            LJUIDataMap.Instance.MapName = LJMapManager.Instance.GetCurMapName();
            LJUIDataMap.Instance.EnableLeftButton = LJMapManager.Instance.IsCanMoveLeft();
            LJUIDataMap.Instance.EnableRightButton = LJMapManager.Instance.IsCanMoveRight();
            LJUIDataMap.Instance.EnableEliteToggleButton = LJMapManager.Instance.EliteMapIsOpen();
            LJUIDataMap.Instance.MapKeepStarCount = LJMapManager.Instance.GetMapKeepStarCount();
            LJUIDataMap.Instance.MapMaxStarCount = LJMapManager.Instance.GetMapMaxStarCount();
            // Replaces the list instead of merging, so the claimed tiers always match what the
            // manager returns.
            LJUIDataMap.Instance.MapAlreadyGetedGift = LJMapManager.Instance.GetMapAlreadyGetedGift();

            _panel.SetData(LJUIDataMap.Instance);
        }
        #endregion

        /// <summary>
        /// Handles clicks on the map camera's 3D UI: the chapter box button, missions that are not
        /// open, and open missions.
        /// </summary>
        private void OnClick(GameObject clickObj)
        {
            //如果点击到章节宝箱边上带动画的底板 则提示最高星级兑换
            if (clickObj.name == "LJUIButtonCase")
            {
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FightMapBoxGift, true, true, false);
                return ;
            }

            // 0 means the object is not an open mission. Every branch inside returns, and only
            // NormalNotPass from an unopened mission gives feedback (the elite condition tip).
            int missionId = LJMapManager.Instance.CheckClickMission(clickObj);
            if (missionId == 0)
            {
                missionId = LJMapManager.Instance.CheckClickNotOpenMission(clickObj);
                if (missionId != 0)
                {
                    LJMapPassError missionNotPassResult = LJMapManager.Instance.CheckMissionNotPassPrompt(missionId);
                    if (missionNotPassResult == LJMapPassError.NoExist || missionNotPassResult == 0)
                    {
                        return;
                    }
                    else if (missionNotPassResult == LJMapPassError.NormalNotPass)
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo((ushort)(LJUIErrorID.OpenEliteConditionTip), string.Empty);
                        return;
                    }
                }
                return;
            }

            // For alliance chapters the back flag is set first, even if the chapter info is
            // missing. LJUILogicFightSelect and OnClickBackBtn read it later.
            if (LJUIDataAllianceTuituData.Instance.IsAllianceTuituFight)
            {
                LJUIDataFight.Instance.IsBackToAlliance = true;
                AllianceTuituInfo tempInfo=null;
                if (LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue(LJUIDataAllianceTuituData.Instance.SelChapterId, out tempInfo))
                {
                    bool isPass = true;
                    LJDtMissionTab mission = LJMapManager.Instance.GetMissionTab(missionId);
                    // The mission must be passed. If not, tip E_C144 is shown and nothing opens.
                    isPass = LJMapManager.Instance.CheckMissionNotPassPrompt(missionId) == LJMapPassError.Pass;
                    if (!isPass)
                    {
                        LJUIUtils.Instance.ShowTipInfo(LJUIUtils.Instance.GetString("E_C144"));
                        return;
                    }
                    // Boss missions open ChallengeRank instead of the drop-hint panel; other
                    // missions fall through to the normal path.
                    if (mission.IsBoss)
                    {
                        _sound.Play();
                        LJMapManager.Instance.SetMissionId(missionId);
                        LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ChallengeRank, true, false, false);
                        return;
                    }
                }
            }

            //是否触发引导
            OnGuiderMapClickEvent(clickObj);
            
            _sound.Play();
            LJMapManager.Instance.SetMissionId(missionId);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FightMapDropHint, true, false, false);
        }

        private void OnGuiderMapClickEvent(GameObject clickObj)
        {
            // Only acts while a guide is running and has a target object.
            if (LJGlobal.guiderTargetObj == null || LJGlobal.isGuider == false)
            {
                return;
            }

            // Compares object references, so only the exact target object finishes the step with
            // the current GuideId.
            if (clickObj == LJGlobal.guiderTargetObj)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuideFinish(LJGlobal.GuideId));
            }
        }
    }
}
