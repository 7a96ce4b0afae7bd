using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.Logic.City
{
    /// <summary>
    /// The city: loads the day or night city scene by the game master's CityChangeTime, puts the
    /// city behaviours on the city camera, shows the main panel and the head bar (which tells the
    /// guide the city was entered) and runs the follow-up the player picked when the last fight ended.
    /// </summary>
    public class LJCity
    {
        private const string CityCameraName = "CityMainCamera";

        protected LJSceneCity scene;

        public LJCity()
        {
            scene = new LJSceneCity();
        }

        public void Load()
        {
            // 时间恢复
            Time.timeScale = 1;

            // A null message makes the guide, story and recharge managers load their data the first
            // time; once they have it, it is ignored. The login sends the first two itself only on
            // its way to the virtual fight.
            LJGame.Instance.SendMessage(this, MsgTarget.Guide, null);
            LJGame.Instance.SendMessage(this, MsgTarget.Story, null);
            LJGame.Instance.SendMessage(this, MsgTarget.Regcharge, null);

            LJMapManager.Instance.InitOnCityLoad();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgGameMaster, OnGameMasterQueried, new LJData.QPAll()));
        }

        /// <summary>
        /// CityChangeTime: [0] is 0 for day and night by the server hour, 1 for always day, 2 for
        /// always night; [1] and [2] are the hours at or before which and at or after which it is
        /// night, e.g. 6 and 18 give night from 18 to 6 inclusive.
        /// </summary>
        private void OnGameMasterQueried(LJData data)
        {
            LJDtGameMasterCfg cfg = data as LJDtGameMasterCfg;
            if (cfg == null || scene == null)
            {
                return;
            }

            byte sceneId = LJSceneGlobal.IdNewCity;
            LJDtGameMasterTab tab = cfg.GetTab(0) as LJDtGameMasterTab;
            if (tab != null && tab.CityChangeTime != null && tab.CityChangeTime.Count > 0)
            {
                byte cityChangeState = tab.CityChangeTime[0];
                if (cityChangeState == 0 && tab.CityChangeTime.Count > 2)
                {
                    int hour = LJTime.ServerTime.Hour;
                    if (hour >= tab.CityChangeTime[2] || hour <= tab.CityChangeTime[1])
                    {
                        sceneId = LJSceneGlobal.IdNewCityNight;
                    }
                }
                else if (cityChangeState == 2)
                {
                    sceneId = LJSceneGlobal.IdNewCityNight;
                }
            }
            scene.Load(sceneId, OnSceneLoaded);
        }

        protected void OnSceneLoaded()
        {
            // The city behaviours live on the scene's city camera and go with the scene.
            GameObject cityCamera = GameObject.Find(CityCameraName);
            if (cityCamera != null)
            {
                if (cityCamera.GetComponent<LJCameraManager>() == null)
                {
                    cityCamera.AddComponent<LJCameraManager>();
                }
                cityCamera.GetComponent<LJCameraManager>().Register3DUIClickEvent(CityCameraName, OnBuildingClick);
                if (cityCamera.GetComponent<LJBhvCityController>() == null)
                {
                    cityCamera.AddComponent<LJBhvCityController>();
                }
                if (cityCamera.GetComponent<LJCityBoxManager>() == null)
                {
                    cityCamera.AddComponent<LJCityBoxManager>();
                }
            }

            LJMsgUIShow.MsgArg uiShowMsgArg = new LJMsgUIShow.MsgArg();
            uiShowMsgArg.IsModel = false;
            uiShowMsgArg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.Main, uiShowMsgArg));
            // the main screen's assist panel (sign-in, activities, VIP) stands beside it
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.Assist, uiShowMsgArg));
            // the city's head-up panel (the player's head, chat and friends) tells the guide the city
            // was entered once it shows
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.Hud, uiShowMsgArg));

            RunFightFollowUp();
        }

        /// <summary>
        /// A touch on a building of the city (the names LJBhvEarthController gives them) opens its
        /// mode: a fight mode's menu through the fight helper, the shop and the mall through the
        /// shop data, the box draws, the mail list and the alliance.
        /// </summary>
        private void OnBuildingClick(GameObject building)
        {
            switch (building.name)
            {
                case LJBhvEarthController.StrBuildingPve:
                    LJUIHelperFight.Instance.GoToFight(LJFightType.PveFight);
                    break;
                case LJBhvEarthController.StrBuildingFuBen:
                    LJUIHelperFight.Instance.GoToFight(LJFightType.ActivityFgiht);
                    break;
                case LJBhvEarthController.StrBuildingArena:
                    LJUIHelperFight.Instance.GoToFight(LJFightType.PvpFight);
                    break;
                case LJBhvEarthController.StrBuildingExpedition:
                    LJUIHelperFight.Instance.GoToFight(LJFightType.ExpeditionFight);
                    break;
                case LJBhvEarthController.StrBuildingMaze:
                    LJUIHelperFight.Instance.GoToFight(LJFightType.MazeFight);
                    break;
                case LJBhvEarthController.StrBuildingPlunder:
                    LJUIHelperFight.Instance.GoToFight(LJFightType.PlunderFight);
                    break;
                case LJBhvEarthController.StrBuildingShop:
                    LJUIDataShop.Instance.GoToShop(LJShopType.ShopGoods);
                    break;
                case LJBhvEarthController.StrBuildingMall:
                    LJUIDataShop.Instance.GoToMall();
                    break;
                case LJBhvEarthController.StrBuildingMagicBox:
                    LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LBOX, true, false, false);
                    break;
                case LJBhvEarthController.StrBuildingMail:
                    LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.Mail, true, false, false);
                    break;
                case LJBhvEarthController.StrBuildingAlliance:
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnAllianceQueried, new LJDtPlayer.QPBase()));
                    break;
            }
        }

        /// <summary>
        /// The alliance building opens the player's alliance, or the screen to find or create one.
        /// </summary>
        private void OnAllianceQueried(LJData data)
        {
            bool member = ((LJDtPlayerMe)data).AllianceId > 0;
            LJUIUtils.Instance.ShowPanel((byte)(member ? LJUIDefine.PanelId.AllianceMain : LJUIDefine.PanelId.AllianceBegin), true, false, false);
        }

        /// <summary>
        /// Each On-CityLoad flag is cleared here and reopens what the player asked for: Again opens
        /// the mode's menu again, Repeat the same mission's info, Replay goes back to the replay.
        /// </summary>
        private void RunFightFollowUp()
        {
            LJUIHelperFight helper = LJUIHelperFight.Instance;
            if (helper.IsPveFightRepeatOnCityLoad)
            {
                helper.IsPveFightRepeatOnCityLoad = false;
                helper.GoToFight(LJFightType.PveFight, LJUIHelperFight.Param1);
            }
            else if (helper.IsPveFightAgainOnCityLoad)
            {
                helper.IsPveFightAgainOnCityLoad = false;
                helper.GoToFight(LJFightType.PveFight);
            }
            else if (helper.IsFubenFightAgainOnCityLoad)
            {
                helper.IsFubenFightAgainOnCityLoad = false;
                helper.GoToFight(LJFightType.ActivityFgiht);
            }
            else if (helper.IsPvpFightReplayOnCityLoad)
            {
                helper.IsPvpFightReplayOnCityLoad = false;
                helper.GoToFight(LJFightType.PvpReplayFight);
            }
            else if (helper.IsPvpFightAgainOnCityLoad)
            {
                helper.IsPvpFightAgainOnCityLoad = false;
                helper.GoToFight(LJFightType.PvpFight);
            }
            else if (helper.IsExpeditionAgainOnCityLoad)
            {
                helper.IsExpeditionAgainOnCityLoad = false;
                helper.GoToFight(LJFightType.ExpeditionFight);
            }
            else if (helper.IsMazeFightAgainOnCityLoad)
            {
                helper.IsMazeFightAgainOnCityLoad = false;
                helper.GoToFight(LJFightType.MazeFight);
            }
            else if (helper.IsPlunderFightReplayOnCityLoad)
            {
                helper.IsPlunderFightReplayOnCityLoad = false;
                helper.GoToFight(LJFightType.PlunderReplayFight);
            }
            else if (helper.IsPlunderFightAutoReplayOnCityLoad)
            {
                helper.IsPlunderFightAutoReplayOnCityLoad = false;
                helper.GoToFight(LJFightType.PlunderAutoFight);
            }
            else if (helper.IsPlunderFightAgainOnCityLoad)
            {
                helper.IsPlunderFightAgainOnCityLoad = false;
                helper.GoToFight(LJFightType.PlunderFight);
            }
            else if (helper.IsAllianceFightReplayOnCityLoad)
            {
                // Back to the alliance raid map: the map panel reads IsBackToAlliance.
                helper.IsAllianceFightReplayOnCityLoad = false;
                LJUIDataFight.Instance.IsBackToAlliance = true;
                helper.GoToFight(LJFightType.PveFight);
            }
        }

        public void Update()
        {
            if (scene != null)
            {
                scene.Update();
            }
        }

        public void Unload()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.Main));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.Assist));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.Hud));
            LJMapManager.Instance.Release();
            if (scene != null)
            {
                scene.Unload();
                scene = null;
            }
        }
    }
}
