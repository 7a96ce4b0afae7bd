/*
 * Controls the daily fight activity panel. On initialization it queries three config tables and
 * subscribes to player data changes, and isPrepared is set only once all three tables have
 * arrived. Showing the panel queries the player's daily fight info; OnGetFightInfo rebuilds the
 * ActivityUIData list only while isDataChange is set, sorts open activities first, stores the list
 * in the shared LJUIDataEveryday singleton, and passes it to the panel while isRefreshUI is set.
 * String events from the panel close it, show a tips panel, or open the fight level panel after
 * checking the selected activity. A fight-end notice in player data sets both flags and rebuilds.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Behaviour;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicEverydayFight:LJUILogic
    {
        private LJUIPanelEverydayFight everydayFightPanel;
        private LJDtActivityMissionCfg activityCfg;//Activity mission config data
        private LJDtPItemCfg itemCfg;
        private LJDtEquipCfg equipCfg;
        /// <summary>
        /// Latest player data from the fight info query; FillActivityData reads its level and VIP
        /// level and OnActivityBtnClick reads its level, so it must be set before either runs.
        /// </summary>
        private LJDtPlayerMe pdt;
        /// <summary>
        /// Set by OnDataQuery once all three config tables are loaded; until then OnGetFightInfo
        /// returns without building or showing anything.
        /// </summary>
        private bool isPrepared;
        /// <summary>
        /// Starts true and gates rebuilding the activity list; cleared after a rebuild and set
        /// again by a fight-end notice.
        /// </summary>
        private bool isDataChange;
        /// <summary>
        /// Cleared only when the panel's SetData reports success, so a refused SetData is tried
        /// again on the next fight info result.
        /// </summary>
        private bool isRefreshUI;

        public LJUILogicEverydayFight(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                everydayFightPanel = (LJUIPanelEverydayFight)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);

                isDataChange = true;
                isRefreshUI = true;

                // Each query answers through OnDataQuery, which handles the three tables in
                // whatever order they arrive.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgActivityMission, OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery, new LJData.QPAll()));
                // Removed again when the panel reports PanelDestory, so the handler does not
                // outlive the panel.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the answer in the field matching its type, then checks all three after every
        /// answer, so isPrepared flips when the last missing table arrives.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtActivityMissionCfg)
            {
                activityCfg = data as LJDtActivityMissionCfg;                
            }
            else if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            else if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }

            if (activityCfg == null || itemCfg == null || equipCfg == null)
            {
                return;
            }

            isPrepared = true;
        }

        /// <summary>
        /// The panel sends either lifecycle enum values or event name strings; strings that match
        /// none of the three names are ignored.
        /// </summary>
        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string str = (string)obj;
                if (str.CompareTo("CloseBtnEvent") == 0)
                {
                    OnCloseBtnClick();
                }
                else if (str.CompareTo("DetailBtnEvent") == 0)
                {
                    OnDetailBtnClick();
                }
                else if (str.CompareTo("ActivityBtnEvent") == 0)
                {
                    OnActivityBtnClick();
                }
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                UpdateInfo();
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                
            }
        }

        private void UpdateInfo()
        {
            // The answer goes to OnGetFightInfo, which builds and shows the activity list.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnGetFightInfo, new LJDtPlayerMe.QPGetEveryDayFight()));
        }

        /// <summary>
        /// If data is not LJDtPlayerMe while a rebuild is pending, the flag is still cleared and
        /// the previously stored list stays in the singleton.
        /// </summary>
        private void OnGetFightInfo(LJData data)
        {
            if (!isPrepared)
            {
                return;
            }

            if (isDataChange)
            {
                pdt = data as LJDtPlayerMe;

                if (pdt != null)
                {
                    List<LJDtEveryDayFight> normalFights = pdt.EveryDayFights;

                    List<ActivityUIData> allFights = new List<ActivityUIData>();

                    foreach (LJDtEveryDayFight LJdate in normalFights)
                    {
                        allFights.Add(FillActivityData(LJdate));
                    }

                    LJUIDataEveryday.Instance.activities = allFights;
                    // List.Sort is not stable, so only the open-before-closed split is guaranteed;
                    // order within each group may change.
                    LJUIDataEveryday.Instance.activities.Sort(CompareFightData);

                }

                isDataChange = false;
            }
            else
            {
                
            }

            ShowUI();            
        }

        private void ShowUI()
        {
            if (isRefreshUI)
            {
                bool isSet = everydayFightPanel.SetData(LJUIDataEveryday.Instance);
                if (isSet)
                {
                    isRefreshUI = false;
                }
            }
        }
        /// <summary>
        /// Puts open activities before closed ones and treats two activities with the same state as
        /// equal; for example a open and b closed gives -1, so a comes first.
        /// </summary>
        private int CompareFightData(ActivityUIData a, ActivityUIData b)
        {

            if (a.IsOpen && !b.IsOpen)
            {
                return -1;
            }
            else if (!a.IsOpen && b.IsOpen)
            {
                return 1;
            }
 			return 0;
        }

        /// <summary>
        /// Combines one server fight entry with the activity config tab keyed by its fight type
        /// byte, and reads pdt for the level and VIP checks.
        /// </summary>
        private ActivityUIData FillActivityData(LJDtEveryDayFight data)
        {
            ActivityUIData date = new ActivityUIData();

            byte type = (byte)data.Type;

            date.ActivityType = (LJDtEveryDayFight.FightType)type;

            LJDtActivityMissionTab activityTab = (activityCfg.GetTab(type) as LJDtActivityMissionTab);
            date.Levels = new Dictionary<FightLevel, LevelInfoUIData>();
            date.BackIconId = activityTab.Background;
            date.CampInfo = new CampLimit();

            // A MissionLimit with zero or one entries means no camp restriction; otherwise the
            // first entry turns the limit on when nonzero and the second gives the camp, so [1, 2]
            // yields IsLimit true and BelongCamp (Camp)2.
            if (activityTab.MissionLimit.Count == 1 || activityTab.MissionLimit.Count == 0)
            {
                date.CampInfo.IsLimit = false;
            }
            else
            {
                date.CampInfo.IsLimit = activityTab.MissionLimit[0] == 0 ? false : true;
                date.CampInfo.BelongCamp = (Camp)activityTab.MissionLimit[1];
            }

            // MissionOpen1 maps a difficulty byte to [level limit, mission id]; a value of any
            // other length still adds an entry, left with LevelLimit 0, MissionId 0 and
            // IsLevelEnough false.
            Dictionary<byte, List<int>> tableCampLevelInfos = activityTab.MissionOpen1;
            foreach (KeyValuePair<byte, List<int>> pair in tableCampLevelInfos)
            {
                LevelInfoUIData levelInfoData = new LevelInfoUIData();

                FightLevel tableFightLevel = (FightLevel)pair.Key;

                if (pair.Value.Count == 2)
                {
                        int levelLimit = pair.Value[0];
                        int missionId = pair.Value[1];

                        // For example a limit of 20 with the player at level 15 marks that
                        // difficulty as not reachable.
                        if (levelLimit > pdt.Level)
                        {
                            levelInfoData.IsLevelEnough = false;
                        }
                        else
                        {
                            levelInfoData.IsLevelEnough = true;
                        }
                        levelInfoData.LevelLimit = levelLimit;
                        levelInfoData.MissionId = missionId;
                    }

                    date.Levels.Add(tableFightLevel, levelInfoData);
          }
            date.rewardIconIds = new List<DropItem>();

            List<int> tableItemIds = activityTab.ItemID;
            // Each reward id is looked up first in the item table; ids not found there are read
            // from the equipment table and typed as Equip.
            for (int i = 0; i < tableItemIds.Count; i++)
            {
                int iconId = 0; LJItemTypeEnum type1 = LJItemTypeEnum.None;
                LJDtPItemTab ItemTab = (itemCfg.GetTab(tableItemIds[i]) as LJDtPItemTab);
                byte quality = 0;
                if (ItemTab == null)
                {
                    LJDtEquipTab equipTab = (equipCfg.GetTab(tableItemIds[i]) as LJDtEquipTab);
                    iconId = equipTab.IconResId;
                    type1 = LJItemTypeEnum.Equip;
                    quality = equipTab.Quality;
                }
                else
                {
                    iconId = ItemTab.IconResId;
                    type1 = (LJItemTypeEnum)ItemTab.Type;
                    quality = (byte)ItemTab.Quality;
                }


                // A reward is shown only when it has an icon and a known type.
                if (iconId != 0 && type1 != LJItemTypeEnum.None)
                {
                    DropItem item = new DropItem();
                    item.IconId = iconId;
                    item.Type = type1;
                    item.Quality = quality;
                    date.rewardIconIds.Add(item);
                }
            }

            date.Name = activityTab.MissionName;
            date.ActivityId = activityTab.Key;
            date.CDTime = data.CoolDownTime;

            byte vipLevel = (byte)pdt.VipLevel;
            // DailyLimit is indexed by VIP level, and remaining attempts are that limit minus
            // attempts used; a limit of 5 with 2 used gives 3.
            date.LeftTimes = (byte)(activityTab.DailyLimit[vipLevel] - data.UsedTimes);

            date.IsOpen = data.IsOpenTime;
            // Inside the server's open time the activity counts as open only if at least one
            // difficulty's level limit is met. CloseReason records why it is closed: DateReason
            // outside the time, LevelReason when no difficulty is reachable; limits 30 and 40 with
            // the player at level 25 give closed with LevelReason.
            if (date.IsOpen)
            {
                bool isLevelTrue = false;
                date.CloseReason = NoOpenReason.LevelReason;
                foreach (KeyValuePair<FightLevel, LevelInfoUIData> item in date.Levels)
                {
                    if (item.Value.LevelLimit <= pdt.Level)
                    {
                        isLevelTrue = true;
                        date.CloseReason = NoOpenReason.None;
                        break;
                    }
                }
                date.IsOpen = isLevelTrue;
            }
            else
            {
                date.CloseReason = NoOpenReason.DateReason;
            }
            
            date.Desc = activityTab.ShowTime;

            date.ResetTime = data.ResetTime;

            return date;
        }

        private void OnCloseBtnClick()
        {
            // Hides the daily fight panel by its panel id.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.DailyFightInfo));
        }
        private void OnDetailBtnClick()
        {
            // The tips type is set on the shared sign data before the tips panel is shown modal
            // with auto close.
            LJUIDataSign.Instance.wordsTipsType = WordsTipsType.EveryDayFightTips;
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.WordsTipsInfo, arg));

        }
        /// <summary>
        /// Works on the index the panel stored in the shared data and ignores out-of-range values.
        /// An open activity also has to pass the tab's own LevelLimit, separate from the
        /// per-difficulty limits; then the fight type is stored in the fight helper and the fight
        /// level panel opens modal, blurred and not auto-closing. A closed activity shows an error
        /// chosen by its CloseReason.
        /// </summary>
        private void OnActivityBtnClick()
        {
            int index = LJUIDataEveryday.Instance.clickActivityIndex;
            List<ActivityUIData> activities = LJUIDataEveryday.Instance.activities;

            if (index >= 0 && index < activities.Count)
            {
                ActivityUIData data = activities[index];
                LJDtActivityMissionTab activityTab = (activityCfg.GetTab((byte)data.ActivityType) as LJDtActivityMissionTab);

                if (data.IsOpen)
                {
                    if (pdt.Level >= activityTab.LevelLimit)
                    {
                        LJUIHelperFight.Instance.FActivityType = data.ActivityType;
                        LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                        arg.IsModel = true;
                        arg.IsCloseAuto = false;
                        arg.IsShowBlurBg = true;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.FightLevel, arg));
                    }
                    else
                    {
                        ///提示玩家等级未达到要求
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LevelNotEnough, activityTab.LevelLimit.ToString());
                    }
                }
                else
                {
                    if (data.CloseReason == NoOpenReason.DateReason)
                    {
                        ///提示玩家时间未到
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.TimeNotEnough, string.Empty);
                    }
                    else if (data.CloseReason == NoOpenReason.LevelReason)
                    {
                        //玩家等级尚未解封
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LevelSealed, string.Empty);
                    }
                }
            }
        }
    
        /// <summary>
        /// The local pdt shadows the field; OnGetFightInfo sets the field from this argument. Each
        /// fight-end notice in the batch marks data and UI dirty and rebuilds at once, so several
        /// notices cause several rebuilds.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtPlayerMe pdt = data as LJDtPlayerMe;

            foreach (LJDtOperationParam param in changeParams)
            {
                if (param is LJDtPlayerMe.OPActivityFightEndNotice)
                {
                    isDataChange = true;
                    isRefreshUI = true;
                    OnGetFightInfo(pdt);
                }
            }
        }
    }
}
