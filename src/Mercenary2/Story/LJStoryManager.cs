/*
 * Runs the game's story sequences. The first null message queries story config, player and task
 * data. Once all three have arrived, it loads the saved list of finished stories and builds
 * per-story trigger and activation strings from the config. Trigger messages are matched against
 * those strings and filtered by finished stories and activation conditions. The first story that
 * passes is started by sending a story operation to the data layer, with the fight field hidden. A
 * finish message hides the story panel, shows the field again, records non-repeatable stories,
 * saves them and reports them to the guide manager.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.Story
{
    /// <summary>
    /// Singleton message handler; the Instance getter creates it lazily on first access, without
    /// locking.
    /// </summary>
    public class LJStoryManager : IMsgHandler
    {
        /// <summary>
        /// Player-setting key for finished story ids, stored joined by '|', so stories 3 and 7 are
        /// saved as "3|7".
        /// </summary>
        public const string OverStoryIDs = "OverStoryIDs";

        private const string StoryPanel = "LJUIPanelStory";
        private const int FightStart = 1;
        private const int FightEnd = 2;
        private const int FIGHTFIELD_RESID = 180019;
        /// <summary>
        /// Normal fight field panel name; setPanelFightFieldTransVisible switches to MAZEFIGHTFIELD
        /// during a virtual battle whose fight type is VirtualFight.
        /// </summary>
        public const string FIGHTFIELD = "LJUIPanelFightField";
        private const string MAZEFIGHTFIELD = "LJUIPanelGuideFight";
        private static LJStoryManager handler = null;

        private LJDtStorySettingCfg storyCfg;
        private LJDtPlayerMe playerMe;
        private LJDtTask dtTask;
        public bool inited = false;
        /// <summary>
        /// Story id to its raw comma-separated trigger string from config, whose first two numbers
        /// are trigger type and value; rebuilt by initTriggerAndActiveInfo.
        /// </summary>
        private Dictionary<int, string> triggerInfoMap = new Dictionary<int, string>();
        /// <summary>
        /// Story id to its activation string, groups of "type,value" joined by '|'.
        /// </summary>
        private Dictionary<int, string> activeInfoMap = new Dictionary<int, string>();
        /// <summary>
        /// Finished story ids, loaded from player settings and extended in OnStoryFinish;
        /// CheckStoryTrigger skips any id listed here.
        /// </summary>
        public List<int> overStroyIdList = new List<int>();

        /// <summary>
        /// Once set by a clear message, initOverStoryInfo stops reloading saved ids, so the cleared
        /// list survives a later re-initialization.
        /// </summary>
        private bool isStoryClear = false;
        /// <summary>
        /// Copied from the player's guideSwitch; while false, HandleMsg drops every non-null
        /// message.
        /// </summary>
        private bool storySwitch = false;
        private GameObject panelFightFieldObj;
        private string panelFightFieldRoot;

        public static LJStoryManager Instance
        {
            get
            {
                if (handler == null)
                {
                    handler = new LJStoryManager();
                }
                return handler;
            }
        }

        public bool Initialize()
        {
            if (inited) return true;
            return true;
        }

        /// <summary>
        /// Resets init state and cached data so the next null message re-runs initData, and removes
        /// the change handlers it added. The finished list and storySwitch stay until
        /// initOverStoryInfo runs again.
        /// </summary>
        public void Relogin()
        {
            inited = false;
            playerMe = null;
            storyCfg = null;
            dtTask = null;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtTask, OnDataChange));
        }

        public void Update()
        {
            if (inited == false) return;
        }

        /// <summary>
        /// A null arg before init starts loading; a null arg after init is ignored. Every other
        /// message also needs storySwitch to be true.
        /// </summary>
        public void HandleMsg(object sender,LJMsgArgs arg)
        {
            if(inited == false && arg == null)
            {
                initData();
                return;
            }
            if (arg == null || storySwitch == false) return;
            if (arg is LJMsgStoryTtigger)
            {
                HandleOperationMsg(sender, arg as LJMsgStoryTtigger);
            }
            else if (arg is LJMsgStoryFinish)
            {
                OnStoryFinish(arg as LJMsgStoryFinish);
            }
            else if (arg is LJMsgStoryStart)
            {
                StartStory(arg as LJMsgStoryStart);
            }
            else if(arg is LJMsgStoryClear)
            {
                clearOverStoryList();
            }
               
        }


        private void StartStory(LJMsgStoryStart arg)
        {
            ShowStoryPanel(arg.storyId);
        }

        private void clearOverStoryList()
        {
            overStroyIdList.Clear();
            isStoryClear = true;
        }

        /// <summary>
        /// The three query results arrive in OnDataQueried, which sets inited only once all of them
        /// are present; the final story query passes no callback.
        /// </summary>
        private void initData()
        {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgStory, OnDataQueried, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtPlayer.QPBase()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtTask, OnDataQueried, new LJDtTask.QPTaskMainInfo()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtTask, OnDataChange));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtStory, null, new LJData.QPAll()));
        }


        void HandleOperationMsg(object sender, LJMsgStoryTtigger arg)
        {
            if (arg.Msg == null) return;
            StoryTriggerType triggerType = arg.Msg.trigerType;
            int triggerValue = arg.Msg.trigerValue;
            Execute(triggerType, triggerValue);
        }

        /// <summary>
        /// -1 stands for no story and returns before anything is hidden. Repeatable stories, and
        /// ids missing from config, hide the panel but are not recorded, so they can trigger again.
        /// </summary>
        private void OnStoryFinish(LJMsgStoryFinish arg)
        {
            int storyId = arg.storyId;
            if (storyId == -1) return;
            HideStoryPanel();
            bool isRepeat = checkStoryIsRepeat(storyId);
            if (isRepeat) return;
            if (!overStroyIdList.Contains(storyId))
            {
                overStroyIdList.Add(storyId);
            }
            if (!triggerInfoMap.ContainsKey(storyId))
            {
                triggerInfoMap.Remove(storyId);
            }
            if (!activeInfoMap.ContainsKey(storyId))
            {
                activeInfoMap.Remove(storyId);
            }
            saveFinishedStory();
            SendMsgToGuideManager(storyId);
        }

        private void OnStoryResult(LJData data)
        {
        }

        private void SendMsgToGuideManager(int storyId)
        {
            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.OnFinishStory, storyId.ToString());
        }

        /// <summary>
        /// Joins the ids in list order, e.g. [3, 7, 12] becomes "3|7|12"; an empty list saves an
        /// empty string.
        /// </summary>
        private void saveFinishedStory()
        {
            if (overStroyIdList == null) return;
            string storyIdStr = string.Empty;
            for (int i = 0; i < overStroyIdList.Count; i++)
            {
                storyIdStr = storyIdStr + overStroyIdList[i];
                if (i != overStroyIdList.Count - 1)
                {
                    storyIdStr = storyIdStr + '|';
                }
            }
            LJPlayerSetting.Instance.SaveField(OverStoryIDs, storyIdStr, true);
        }

        /// <summary>
        /// Results may arrive in any order, and each only fills its own field. The first time all
        /// three are non-null, the finished list and maps are built. Later results, such as the
        /// re-query from OnDataChange, only replace the field.
        /// </summary>
        public void OnDataQueried(LJData data)
        {
            if (data is LJDtStorySettingCfg)
                storyCfg = data as LJDtStorySettingCfg;

            if (data is LJDtTask)
                dtTask = data as LJDtTask;

            if (data is LJDtPlayerMe)
                playerMe = data as LJDtPlayerMe;

            if(storyCfg!= null && playerMe != null &&dtTask != null)
            {
                if(!inited)
                {
                    initData(playerMe);
                }
                inited = true;
            }
        }

        private void initData(LJDtPlayerMe me)
        {
            initOverStoryInfo(me);
            initTriggerAndActiveInfo();
          
        }

        /// <summary>
        /// storySwitch is read before the empty check, so it is refreshed even when nothing is
        /// saved; an empty saved string leaves the list empty.
        /// </summary>
        private void initOverStoryInfo(LJDtPlayerMe me)
        {
            overStroyIdList.Clear();
            string storyInfo = LJPlayerSetting.Instance.GetField<string>(OverStoryIDs, true);
            storySwitch = me.guideSwitch;
            if (String.IsNullOrEmpty(storyInfo)) return;
            if (isStoryClear == false)
            {
                overStroyIdList = LJStringConverter.StringToList<int>(storyInfo, '|');
            }
        }

        /// <summary>
        /// Tabs that are not LJDtStorySettingTab are skipped and get no map entries.
        /// </summary>
        private void initTriggerAndActiveInfo()
        {
            if (storyCfg == null) return;
            triggerInfoMap.Clear();
            activeInfoMap.Clear();
            List<int> allKeys = storyCfg.GetTabKeys();
            foreach (int key in allKeys)
            {
                LJDtStorySettingTab data = storyCfg.GetTab(key) as LJDtStorySettingTab;
                if (data == null) continue;
                triggerInfoMap[key] = data.TriggerInfo;
                activeInfoMap[key] = data.ActiveInfo;
            }
        }

        /// <summary>
        /// Only the first candidate that passes activation is shown, in dictionary enumeration
        /// order; the rest wait for a later trigger.
        /// </summary>
        private void Execute(StoryTriggerType triggerType, int triggerValue)
        {
            if (storyCfg == null) return;
            List<int> canTriggerStoryIds = CheckStoryTrigger(triggerType, triggerValue);
            for (int i = 0; i < canTriggerStoryIds.Count; i++)
            {
                if (CheckStoryCanActive(canTriggerStoryIds[i]))
                {
                    ShowStoryPanel(canTriggerStoryIds[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// A trigger string such as "3,101" matches trigger type 3 with value 101. Strings with
        /// fewer than two numbers, non-positive ids and finished ids are skipped.
        /// </summary>
        private List<int> CheckStoryTrigger(StoryTriggerType type, int triggerValue)
        {
            if (storyCfg == null) return null;
            List<int> result = null;
            List<int> retList = new List<int>();
            foreach (KeyValuePair<int, string> item in triggerInfoMap)
            {
                result = LJStringConverter.StringToList<int>(item.Value, ',');
                if (result.Count < 2) continue;
                if ((int)type == result[0] && result[1] == triggerValue)
                {
                    if (item.Key <= 0) continue;
                    if (overStroyIdList.Contains(item.Key)) continue;
                    retList.Add(item.Key);
                }
            }
            return retList;
        }

        /// <summary>
        /// The fight field is hidden before the story operation is sent; HideStoryPanel shows it
        /// again.
        /// </summary>
        private void ShowStoryPanel(int storyId)
        {
            setPanelFightFieldTransVisible(false);
            LJDtStory.OPStory opStory = new LJDtStory.OPStory();
            opStory.id = storyId;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtStory, opStory));
        }

        private void HideStoryPanel()
        {
            setPanelFightFieldTransVisible(true);
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelStory));
        }

        /// <summary>
        /// An empty activation string always passes. Otherwise every '|' group must pass, e.g.
        /// "2,20|6,101" needs both checks to succeed.
        /// </summary>
        private bool CheckStoryCanActive(int storyId)
        {
            LJDtStorySettingTab data = storyCfg.GetTab(storyId) as LJDtStorySettingTab;
            if (data == null) return false;
            if (string.IsNullOrEmpty(data.ActiveInfo)) return true;
            List<string> tmpList = LJStringConverter.StringToList<string>(data.ActiveInfo, '|');
            for (int i = 0; i < tmpList.Count; i++)
            {
                List<int> activeInfos = LJStringConverter.StringToList<int>(tmpList[i], ',');
                if (CheckActiveInfo(activeInfos, storyId) == false) return false;
            }
            return true;
        }

        /// <summary>
        /// The value stays 0 unless the group has exactly two numbers. TaskFinishNum and types not
        /// listed fail.
        /// </summary>
        private bool CheckActiveInfo(List<int> activeInfos, int storyId)
        {
            if (activeInfos.Count < 0) return false;
            int activeType = activeInfos[0];
            int activeValue = 0;
            if (activeInfos.Count == 2) activeValue = activeInfos[1];
            switch ((StoryActiveType)activeType)
            {
                case StoryActiveType.Null:
                    return true;
                // Passes only while the player is below the value, e.g. value 20 passes at level
                // 19 and fails at 20.
                case StoryActiveType.PlayerMaxLevel:
                    if (playerMe.Level < activeValue) return true;
                    break;
                case StoryActiveType.MissionFinishNum:
                    return CheckMissionFinishCount(storyId, activeValue);
                case StoryActiveType.ReleseSkill:

                    return true;
                case StoryActiveType.TaskFinishNum:

                    break;
                // In a PVE battle, the current battle index is compared with the value, minus one
                // when the story's trigger type is 2. For example, index 3 with trigger type 2
                // passes for value 2.
                case StoryActiveType.MissionFightNum:

                    int curFightIndex = 0;
                    LJVirtaulBattle virBattle = LJBattle.Instance as LJVirtaulBattle;
                    if (virBattle != null)
                    {
                        curFightIndex = 0;
                        if (activeValue == curFightIndex) return true;
                    }

                    LJPVEBattle battle = LJBattle.Instance as LJPVEBattle;
                    if (battle != null)
                    {
                        string tmpInfo = triggerInfoMap[storyId];
                        if (tmpInfo == null) return false;
                        List<int> tmpList = LJStringConverter.StringToList<int>(tmpInfo, ',');
                        curFightIndex = battle.GetCurBattleIndex();
                        if (tmpList[0] == 2) curFightIndex--;
                        if (activeValue == curFightIndex) return true;
                    }
                    return false;
                // Only in a PVE fight: it passes when the current mission equals the value and the
                // player's data does not report it open. Mission id 0 fails.
                case StoryActiveType.MissionIdNoPass:
                    if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
                    {
                        int storyMapd = LJMapManager.Instance.GetCurMissionId();
                        if (storyMapd == 0) return false;
                        if (storyMapd == activeValue)
                        {
                            bool isOpen = playerMe.CheckMissionIsOpen(storyMapd);
                            if (isOpen) return false;
                            else return true;
                        }
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// The mission id is the second number of the story's trigger string. The check passes only
        /// on an exact match of that mission's daily win count, e.g. trigger "t,1001" with value 3
        /// passes right at the third daily win.
        /// </summary>
        private bool CheckMissionFinishCount(int storyId, int finishCount)
        {
            string info = triggerInfoMap[storyId];
            List<int> parmas = LJStringConverter.StringToList<int>(info, ',');
            int missionId = parmas[1];
            foreach (LJDtPVEMap tmpMap in playerMe.PVEMaps)
            {
                foreach (LJDtMission tmpM in tmpMap.Missions)
                {
                    if (tmpM.Id == missionId && tmpM.DayWinFightCount == finishCount)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A story missing from config counts as repeatable, so OnStoryFinish records nothing for
        /// it.
        /// </summary>
        private bool checkStoryIsRepeat(int storyId)
        {
            LJDtStorySettingTab data = storyCfg.GetTab(storyId) as LJDtStorySettingTab;
            if (data == null) return true;
            return data.IsRepete;
        }

        /// <summary>
        /// When the player's base resources change, player base data is queried again; since inited
        /// is already set, OnDataQueried only replaces playerMe.
        /// </summary>
        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                for (int i = 0; i < changeParams.Count; ++i)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtPlayer.OPBaseRes)
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtPlayer.QPBase()));
                    }
                }
            }
        }

        /// <summary>
        /// The lookup path is built from the resource ids of "UIRoot" and the chosen panel name,
        /// joined by '/'.
        /// </summary>
        public void setPanelFightFieldTransVisible(bool isShow)
        {
            string name = FIGHTFIELD;
            LJVirtaulBattle virBattle = LJBattle.Instance as LJVirtaulBattle;
            if (virBattle != null && LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                name = MAZEFIGHTFIELD;
            }

             string root = "UIRoot/" + name;
            root = LJGame.Instance.ResMgr().GetResIdByName("UIRoot") +"/" + LJGame.Instance.ResMgr().GetResIdByName(name);
            // The object found is cached per path, so it can still be shown again after being
            // hidden, and a switch between normal and guide fields looks up the new one.
            if (panelFightFieldObj == null || panelFightFieldRoot != root)
            {
                panelFightFieldObj = GameObject.Find(root);
                panelFightFieldRoot = root;
            }

            if (panelFightFieldObj != null)
            {
                panelFightFieldObj.SetActive(isShow);
            }
        }
    }
}
