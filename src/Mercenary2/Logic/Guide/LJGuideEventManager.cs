/*
 * Drives the step-by-step guide. Once the login queries have delivered the guide trigger table,
 * the player data and the function-open config, it builds one LJGuideEvent for each unfinished
 * table row and files it both under its trigger type and under its id. Game code then reports what
 * happens through the On methods, most of which go through TriggerEvent. TriggerEvent starts at
 * most one waiting event whose conditions pass and makes it the current event. Clicks on named UI
 * objects complete the current event and chain on to its next id. FInit must run before a new
 * login can rebuild the tables.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Logic.Guide
{
    /// <summary>
    /// A singleton, so every caller shares one current event and one set of tables; HandleMsg is
    /// empty, so data arrives only through the query callbacks.
    /// </summary>
    public sealed class LJGuideEventManager : Singleton<LJGuideEventManager>, IMsgHandler
    {
        /// <summary>
        /// Values match the TriggerId column of the trigger table; End is only the count used to
        /// create one list per value, so a TriggerId of End or above has no list.
        /// </summary>
        public enum TriggerType
        {
            Null = 0,
            EnterCity = 1,
            EnterTuitu,
            Go,
            DropItem,
            EnegyFull,
            PanelShow,
            NoticeShow,
            FunctionOpen,
            FragmentChange,
            HeroAdd,
            GiftGet,
            MazeFightField,
            ShortCut,
            GetItem,
            PanelClose,
            HeroDeadInBoss,
            PlunderCombineFragAll,
            PlunderStarUpItemButUnTop,
            PlunderLevelUpItemButUnTop,
            End
        }

        /// <summary>
        /// Numbered by position from PreGuideEnd = 1, so ReleaseSkillIndex is 13 and InVirBattle is
        /// 17; the first number of each ActiveInfo entry is read as one of these.
        /// </summary>
        public enum ConditionType
        {
            Null = 0,
            PreGuideEnd = 1,
            HeroNum,
            PlayerLevelMoreThen,
            PlayerLevelLessThen,
            PlayerPassMisstion,
            FunctionOpen,
            EliteOpen,
            StarNum,
            GetTask,
            HaveAdvancedHero,
            HavaUpStarHero,
            HaveNotFullHero,
            ReleaseSkillIndex,
            CanSummonHero,
            MazeComplete,
            HaveGreenHero,
            InVirBattle,
            HaveItemInBag,
            HaveItemInEquipment,
            CurMenuOpen,
            InMapIndex,
            HeroFirstDeadInDunGeonBoss,
            ALLTRUE,
            HAVEBLUEHERO
        }

        /// <summary>
        /// CreateGuideAction builds only ShowGUI, HideGUI, BeginTalkingData and EndTalkingData; any
        /// other value yields null.
        /// </summary>
        public enum ActionType
        {
            Null = 0,
            ShowGUI = 1,
            HideGUI,
            BeginTalkingData,
            EndTalkingData,
            BackUp
        }

        public const string DragHeroToBattleId = "5300";
        public const string ChangeNameGuide = "904";
        /// <summary>
        /// Ids of the steps which, if current when the city is entered, make OnEnterCity end the
        /// whole equip_item chain.
        /// </summary>
        private const int equipedBackGuide1 = 33;
        private const int equipedBackGuide2 = 34;
        private const int equipedBackGuide3 = 900;
        /// <summary>
        /// Ids used by CheckSpecalGuideState: step 6 is redirected to 11 when 7 is finished but 11
        /// is not.
        /// </summary>
        private const int CityMainBoxEntry = 6;
        private const int GuideSliverBox = 7;
        private const int GuideGoldBox = 11;
        /// <summary>
        /// The event most recently started. It stays set after it ends until a next id of -1, a
        /// reset, or the city or panel-close handlers clear it; TriggerEvent is blocked only while
        /// it is Running.
        /// </summary>
        private LJGuideEvent mNowGuideEvent;

        /// <summary>
        /// Every trigger type gets a list at init, filled in the trigger table's key order, and
        /// TriggerEvent scans it in that order.
        /// </summary>
        private Dictionary<TriggerType, List<LJGuideEvent>> mGuideEvents = new Dictionary<TriggerType, List<LJGuideEvent>>();
        /// <summary>
        /// Holds the same event objects as mGuideEvents, keyed by table id, for next-id chaining
        /// and ending by id; ids finished before login are never added.
        /// </summary>
        private Dictionary<int, LJGuideEvent> mGuideEventsByID = new Dictionary<int, LJGuideEvent>();

        private IGuideStateListener mGuideStateListener;
        private bool mIsInit;
        //记录这次触发事件的界面名字
        private string mOpenPanel = string.Empty;
        private string mClosePanel = string.Empty;
        /// <summary>
        /// Skill index from the last OnEnegyfull call, passed to every event's
        /// CheckSpecialCondition; only FInit resets it, not later triggers.
        /// </summary>
        private int mIndex = -1;
        private bool mSpecialEvent;
        /// <summary>
        /// One-shot flag that IsInChangeNameGuideState consumes.
        /// </summary>
        public bool bCanGuideChangeName = false;
        public HeroDeadGuideTrans HeroDeadGuideTrans;
        public LJDtGuideTriggerCfg mGuideEventConfig;
        public LJDtFunctionOpenCfg mDtFunctionOpenCfg;
        public LJDtTask mDtTaskData;
        public LJDtPlayerMe mDtPlaymeData;
        public List<LJDtPVEMap> mPveMap;

        /// <summary>
        /// Finish-list id whose absence makes CheckSpecialEvent clear the saved fight hero ids.
        /// </summary>
        private static int END_OF_LOTTORY = 16;
        /// <summary>
        /// Id of the equip step whose End state OnEquips checks.
        /// </summary>
        private static int EQUIP_ITEM = 31;
        /// <summary>
        /// Equipment id that, worn in slot 5 by hero 27 at White quality, closes the equip chain.
        /// </summary>
        private static int ITEM_GUIDE_ID = 11006;
        /// <summary>
        /// The '|'-separated ids of the equip chain, which are marked finished together.
        /// </summary>
        private static string equip_item = "27|28|29|30|31|33|34|900";

        /// <summary>
        /// Sends seven data queries; only the six with OnDataQueried as callback feed this class,
        /// and initialisation is retried after each of those replies.
        /// </summary>
        public void InitLoginData()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(191, null, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(38, OnDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQueried, new LJDtPlayer.QPBase()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQueried, new LJDtPlayer.QPHero()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQueried, new LJDtPlayerMe.QPPVEMap()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(189, OnDataQueried, new LJDtTask.QPTaskDailyInfo()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(37, OnDataQueried, new LJData.QPAll()));
        }

        /// <summary>
        /// Builds the event tables once. The mIsInit guard makes repeated calls from OnDataQueried
        /// harmless, and it is set only after every table row is processed.
        /// </summary>
        private void _initAllGuideEvent()
        {
            if (mIsInit)
            {
                return;
            }
            // Lists are made for every value below End, so the type lookups here and in
            // TriggerEvent always find a key for those values.
            for (int i = 0; i < (int)TriggerType.End; i++)
            {
                mGuideEvents.Add((TriggerType)i, new List<LJGuideEvent>());
            }
            // Parses the player's finished guide ids; CheckSpecialEvent may append more to this
            // same list before it is used to skip rows.
            List<int> guideList = LJStringConverter.StringToList<int>(mDtPlaymeData.GuideFinishList, '|');
            CheckSpecialEvent(guideList);
            List<int> guideIds = mGuideEventConfig.GetTabKeys();
            foreach (int id in guideIds)
            {
                LJDtGuideTriggerTab tab = mGuideEventConfig.GetTab(id) as LJDtGuideTriggerTab;
                // Finished ids are skipped entirely, so they appear in neither dictionary and
                // CheckGuideEventOver reports false for them.
                if (tab != null && !guideList.Exists(delegate (int tabID) { return tabID == tab.Id; }))
                {
                    LJGuideEvent guideEvent = CreateGuideEvent(tab);
                    CheckSpecalGuideState(guideEvent, guideList);
                    mGuideEventsByID.Add(tab.Id, guideEvent);
                    // TriggerId 5 is EnegyFull, so energy-triggered guides are created as not
                    // forced.
                    if (tab.TriggerId == 5)
                    {
                        guideEvent.SetForceGuide(false);
                    }
                    // A TriggerId outside Null..PlunderLevelUpItemButUnTop has no list here, and
                    // the lookup throws.
                    mGuideEvents[(TriggerType)tab.TriggerId].Add(guideEvent);
                }
            }
            mIsInit = true;
        }
        /// <summary>
        /// Adjusts login state from the finish list. It may reset the saved fight heroes, and it
        /// may mark the whole equip chain finished before any events are built.
        /// </summary>
        private void CheckSpecialEvent(List<int> guideList)
        {

            if (!(guideList.Exists(delegate (int id) { return id == END_OF_LOTTORY; })))
            { 
                // If id 16 is not finished, all five saved fight hero slots are set to -1.
                LJPlayerSetting.Instance.SaveFightHeroId(-1, -1, -1, -1, -1);
            }

            // Only hero 27 at White quality with the guide item in slot 5 matters here; any other
            // hero state leaves the list unchanged.
            LJDtHero hero = mDtPlaymeData.GetHero(27);
            if (hero != null && hero.Eqipments[(EquipPosEnum)(byte)5] != null &&
                hero.Eqipments[(EquipPosEnum)(byte)5].Id == ITEM_GUIDE_ID && hero.Quality == QualityEnum.White)
            {
                // If the item is not put on, nothing is added, so those equip steps stay open.
                if (hero.Eqipments[(EquipPosEnum)(byte)5].EquipState != EquipStateEnum.Equiped)
                {
                    return;
                }
                // Appending the chain ids makes _initAllGuideEvent skip building those steps.
                List<int> guideEvent = LJStringConverter.StringToList<int>(equip_item);
                foreach (int id in guideEvent)
                {
                    guideList.Add(id);
                }
            }
            
        }

        /// <summary>
        /// Only event 6 is changed. For example, with 7 finished and 11 not, its next id becomes
        /// 11; if 7 is unfinished or 11 is finished, nothing changes.
        /// </summary>
        private void CheckSpecalGuideState(LJGuideEvent guideEvent, List<int> overGuideList)
        {
            if (guideEvent.mEventID != CityMainBoxEntry)
            {
                return;
            }
            if (!overGuideList.Exists(delegate (int tabID) { return tabID == GuideSliverBox; }))
            {
                return;
            }
            if (!overGuideList.Exists(delegate (int tabID) { return tabID == GuideGoldBox; }))
            {
                guideEvent.ChangeNexitId(GuideGoldBox);
            }
        }

        /// <summary>
        /// Clears the tables, the current event and the cached data so the next login's replies can
        /// rebuild from scratch; _initAllGuideEvent does nothing until mIsInit is false again.
        /// </summary>
        public void FInit()
        {
            mIsInit = false;
            mGuideEvents.Clear();
            mGuideEventsByID.Clear();
            mNowGuideEvent = null;
            mOpenPanel = string.Empty;
            mIndex = -1;
            mSpecialEvent = false;
            mGuideEventConfig = null;
            mDtFunctionOpenCfg = null;
            mDtTaskData = null;
            mDtPlaymeData = null;
            mPveMap = null;
        }
        public void SetListener(IGuideStateListener listener)
        {
        }

        /// <summary>
        /// Caches each reply by its runtime type, then tries to initialise. Task data is cached but
        /// not required, while the player must have at least one hero and guideSwitch set.
        /// </summary>
        void OnDataQueried(LJData data)
        {
            if (data is LJDtGuideTriggerCfg)
            {
                mGuideEventConfig = data as LJDtGuideTriggerCfg;
            }
            if (data is LJDtTask)
            {
                mDtTaskData = data as LJDtTask;
            }
            if (data is LJDtPlayerMe)
            {
                mDtPlaymeData = data as LJDtPlayerMe;
                mPveMap = mDtPlaymeData.PVEMaps;
            }
            if (data is LJDtFunctionOpenCfg)
            {
                mDtFunctionOpenCfg = data as LJDtFunctionOpenCfg;
            }
            if (mGuideEventConfig != null && mDtPlaymeData != null && mDtFunctionOpenCfg != null && mDtPlaymeData.Heros.Count != 0 && mDtPlaymeData.guideSwitch) 
            { 
                _initAllGuideEvent(); 
            }

        }

        /// <summary>
        /// Builds one event from a table row. CirclePosition gives the click mode and the string
        /// handed to InitData, ActiveInfo gives the conditions, and every event gets the same four
        /// actions.
        /// </summary>
        LJGuideEvent CreateGuideEvent(LJDtGuideTriggerTab tab)
        {
            LJGuideEvent guideEvent = new LJGuideEvent();
            // CirclePosition must split into at least two parts, since both temp[0] and temp[1]
            // are read.
            List<string> temp = LJStringConverter.StringToList<string>(tab.CirclePosition);
            guideEvent.InitData(tab.Id, tab.NextId, tab.CompleteID, true, temp[1], tab.CompleteID);
            // Kind 2 or 3, or rows 5002 and 5003, use dynamic click; a later InVirBattle condition
            // with value 10000 turns it off again.
            if (temp[0] == "2" || temp[0] == "3" || tab.Id == 5002 || tab.Id == 5003)
            {
                guideEvent.SetDynamicClick(true);
            }
            if (temp[1] == "NoCircle")
            {
                // OnPanelClose completes NoCircle events on any panel close.
                guideEvent.ExceptionEvent = true;
            }

            if (tab.OpenPanelName != string.Empty)
            {
                guideEvent.AddTriggleCondition(new LJOpenPanelCondition(tab.OpenPanelName));
            }
            // ActiveInfo holds '|'-separated 'type,value' entries. For example, '1,16|17,10000'
            // gives a PreGuideEnd condition on 16 and an InVirBattle condition on 10000, which
            // also disables dynamic click.
            List<string> condition = LJStringConverter.StringToList<string>(tab.ActiveInfo, '|');
            for (int i = 0; i < condition.Count; ++i )
            {
                LJGuideCondition value = CreateGuideCondition(condition[i]);
                List<int> conditionItem = LJStringConverter.StringToList<int>(condition[i], ',');
                // Types with no builder (Null, EliteOpen, GetTask or unknown numbers) return null
                // and are dropped, so they never block the event.
                if (value != null)
                {
                    // ReleaseSkillIndex is kept apart as the special condition, which TriggerEvent
                    // checks against mIndex rather than with the other conditions.
                    if (conditionItem[0] == (int)ConditionType.ReleaseSkillIndex)
                    {
                        guideEvent.SetSpecialCondition(value);
                    }
                    else
                    {
                        guideEvent.AddTriggleCondition(value);
                    }
                    // This reads conditionItem[1], so an InVirBattle entry must carry a value.
                    if (conditionItem[0] == (int)ConditionType.InVirBattle && conditionItem[1] == 10000)
                    {
                        guideEvent.SetDynamicClick(false);
                    }
                }
            }
            // The show and begin actions run when the event starts; the hide and end actions run
            // in AfterEventAction.
            guideEvent.AddTriggleAction(CreateGuideAction(ActionType.ShowGUI, tab));
            guideEvent.AddAfterAction(CreateGuideAction(ActionType.HideGUI, tab));
            guideEvent.AddTriggleAction(CreateGuideAction(ActionType.BeginTalkingData, tab));
            guideEvent.AddAfterAction(CreateGuideAction(ActionType.EndTalkingData, tab));
            return guideEvent;
			
        }

        /// <summary>
        /// Parses 'type,value'. The value stays 0 unless the entry has exactly two numbers, so both
        /// '6' and '6,1,2' give value 0.
        /// </summary>
        LJGuideCondition CreateGuideCondition(string condition)
        {
			List<int> conditionItem = LJStringConverter.StringToList<int>(condition, ',');
			ConditionType type;
			int value=0;
            type = (ConditionType)conditionItem[0];
            if (conditionItem.Count == 2)
            {
                value = conditionItem[1];
            }
            switch (type)
            {
                case ConditionType.PreGuideEnd:
                    return new LJCompleteTriggerCondition(mDtPlaymeData, value);
                case ConditionType.HeroNum:
                    return new LJHaveHeroNumCondition(mDtPlaymeData, value);
                case ConditionType.PlayerLevelMoreThen:
                    return new LJPlayerLevelMoreThenCondition(mDtPlaymeData, value);
                case ConditionType.PlayerLevelLessThen:
                    return new LJPlayerLessThenCondition(mDtPlaymeData, value);
                case ConditionType.PlayerPassMisstion:
                    return new LJPlayerPassMissionCondition(mDtPlaymeData, value);
                case ConditionType.FunctionOpen:
                    return new LJFunctionOpen(value);
                case ConditionType.StarNum:
                    return new LJGainStarNum(value);
                case ConditionType.HaveAdvancedHero:
                    return new HaveAdvancedHeroCondition(mDtPlaymeData, value);
                case ConditionType.HaveNotFullHero:
                    return new HaveNotFullHeroCondition(mDtPlaymeData, value);
                case ConditionType.HavaUpStarHero:
                    return new HaveUpStarHeroCondition(mDtPlaymeData, value);
                case ConditionType.ReleaseSkillIndex:
                    return new LJFullEnergyCondition(value);
                case ConditionType.CanSummonHero:
                    return new CanSummonHeroCondition(mDtPlaymeData, value);
                case ConditionType.MazeComplete:
                    return new MazeCompleteCondition(mDtPlaymeData, value);
                case ConditionType.HaveGreenHero:
                    return new HaveGreenHeroCondition(mDtPlaymeData, value);
                case ConditionType.InVirBattle:
                    return new InVirBattleCondition(mDtPlaymeData, value);
                case ConditionType.HaveItemInBag:
                    return new HaveItemInBagCondition(mDtPlaymeData, value);
                case ConditionType.HaveItemInEquipment:
                    return new HaveItemInEquipmentCondition(mDtPlaymeData, value);
                case ConditionType.CurMenuOpen:
                    return new CurMenuOpenCondition(mDtPlaymeData, value);
                case ConditionType.InMapIndex:
                    return new InMapIndexCondition(mDtPlaymeData, value);
                // HeroFirstDeadInDunGeonBoss builds the same condition type as ALLTRUE.
                case ConditionType.HeroFirstDeadInDunGeonBoss:
                    return new ALLTRUECondition(mDtPlaymeData, value);
                case ConditionType.ALLTRUE:
                    return new ALLTRUECondition(mDtPlaymeData, value);
                case ConditionType.HAVEBLUEHERO:
                    return new HaveBlueHeroCondition(mDtPlaymeData, value);
               default: return null;
            }
        }

        /// <summary>
        /// Returns a new action on each call. Exceptions from the constructors are rethrown as a
        /// new Exception, carrying the inner exception's message and cause when there is one.
        /// </summary>
        LJGuideAction CreateGuideAction(ActionType type, LJDtGuideTriggerTab tab)
        {
            try
            {
                switch (type)
                {
                    case ActionType.ShowGUI:
                        return new LJUIShowGuiAction();
                    case ActionType.HideGUI:
                        return new LJUIHideGuiAction();
                    case ActionType.BeginTalkingData:
                        return new SDKStart(tab);
                    case ActionType.EndTalkingData:
                        return new SDKEnd(tab);
                    default: return null;
                }
            }
            catch (System.Exception ex)
            {
                if (ex.InnerException != null)
                    throw new System.Exception(ex.InnerException.Message, ex.InnerException);
                throw new System.Exception("Error ", ex);
            }
        }

        /// <summary>
        /// Precondition: a current event must exist. Its completion condition is replaced only when
        /// the ids match.
        /// </summary>
        public void ChangeCurrentEventCondition(int guideId, string mCompletion)
        {
            if (guideId == mNowGuideEvent.mEventID)
            {
                mNowGuideEvent.ChangeCompleteCondition(mCompletion);
            }
        }

        public bool OnHeroAdd()
        {
            return TriggerEvent(TriggerType.HeroAdd);
        }

        public bool OnHeroFragAdd()
        {
            return TriggerEvent(TriggerType.FragmentChange);
        }

        /// <summary>
        /// If equip step 33, 34 or 900 is current on entering the city, the whole chain is ended
        /// and the current event cleared first, so it cannot block the EnterCity trigger.
        /// </summary>
        public bool OnEnterCity()
        {
            if (mNowGuideEvent != null) 
            { 
                if (mNowGuideEvent.mEventID == equipedBackGuide1 || mNowGuideEvent.mEventID == equipedBackGuide2 || mNowGuideEvent.mEventID == equipedBackGuide3) 
                { 
                    EndGuideEvent(equip_item); 
                    mNowGuideEvent = null; 
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(75));
                }
            }
            return TriggerEvent(TriggerType.EnterCity);
        }

        public bool OnGetItem()
        {
            return TriggerEvent(TriggerType.GetItem);
        }

        public bool OnGoDisplay()
        {
            return TriggerEvent(TriggerType.Go);
        }

        /// <summary>
        /// Stores the skill index before triggering, so ReleaseSkillIndex special conditions are
        /// tested against it.
        /// </summary>
        public bool OnEnegyfull(int index)
        {
            mIndex = index;
            return TriggerEvent(TriggerType.EnegyFull);
        }

        /// <summary>
        /// Stores both transforms on the shared HeroDeadGuideTrans before triggering.
        /// </summary>
        public bool OnHeroDeadInDungeonBoss(Transform deadHeroTrans, Transform newHeroTrans)
        {
            HeroDeadGuideTrans.deadTrans = deadHeroTrans;
            HeroDeadGuideTrans.newHeroTrans = newHeroTrans;
            return TriggerEvent(TriggerType.HeroDeadInBoss);
        }

        /// <summary>
        /// The panel name stays in mOpenPanel and is passed to the condition checks of later
        /// triggers of any type, not just PanelShow.
        /// </summary>
        public bool OnPanelOpen(string panelName)
        {
            mOpenPanel = panelName;
            return TriggerEvent(TriggerType.PanelShow);
        }

        /// <summary>
        /// A current NoCircle event ends on any close: its completion check runs with an empty
        /// name, its after actions run, and it is cleared whatever the check returns.
        /// </summary>
        public bool OnPanelClose(string panelName)
        {
            if (mNowGuideEvent != null && mNowGuideEvent.ExceptionEvent)
            {
                mNowGuideEvent.CheckCompleteCondition(string.Empty);
                mNowGuideEvent.AfterEventAction();
                mNowGuideEvent = null;
            }
            mClosePanel = panelName;
            return TriggerEvent(TriggerType.PanelClose);
        }

        public bool OnDropItem()
        {
            return TriggerEvent(TriggerType.DropItem);
        }

        public bool OnNoticeShow()
        {
            return TriggerEvent(TriggerType.NoticeShow);
        }

        /// <summary>
        /// Uses the same FragmentChange trigger as OnHeroFragAdd.
        /// </summary>
        public bool OnHeroCanStar()
        {
            return TriggerEvent(TriggerType.FragmentChange);
        }

        public bool OnGiftGet()
        {
            return TriggerEvent(TriggerType.GiftGet);
        }

        public bool OnFunctionOpen()
        {
            return TriggerEvent(TriggerType.FunctionOpen);
        }

        public bool OnMazeFightField()
        {
            return TriggerEvent(TriggerType.MazeFightField);
        }

        //碎片回购满足条件
        public bool OnExclusiveFragCollected()
        {
            return TriggerEvent(TriggerType.PlunderCombineFragAll);
        }
        //物品回购超星
        public bool OnExclusiveCombingItemLevelStar()
        {
            return TriggerEvent(TriggerType.PlunderStarUpItemButUnTop);
        }
        //装备回购提升装备等级
        public bool onExclusiveEquipLevelUp()
        {
            return TriggerEvent(TriggerType.PlunderLevelUpItemButUnTop);
        }

        public bool OnShortCut()
        {
            return TriggerEvent(TriggerType.ShortCut);
        }

        /// <summary>
        /// Reading the flag clears it, so only the first call after it is set returns true.
        /// </summary>
        public bool IsInChangeNameGuideState()
        {
            if (bCanGuideChangeName)
            {
                bCanGuideChangeName = false;
                return true;
            }
            return false;
        }
        public bool IsInGuideState()
        {
            if (mNowGuideEvent != null && mNowGuideEvent.GetState() == LJGuideEvent.GuideEventState.Running)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only while a guide is running and its table row names MapCamera as the camera
        /// position.
        /// </summary>
        public bool isInMapGuideState()
        {
            if (IsInGuideState())
            {
                LJDtGuideTriggerTab guideEventTab = mGuideEventConfig.GetTab(mNowGuideEvent.mEventID) as LJDtGuideTriggerTab;
                if (guideEventTab != null && guideEventTab.CameraPosition.Equals("MapCamera"))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Equipping the guide item on White hero 27 ends the equip chain unless step 31 is already
        /// End. When 31 was finished before login it is not registered, so the chain end is sent
        /// again. Always returns true.
        /// </summary>
        public bool OnEquips(Data.ProtectedData.LJPDtHero hero, LJDtEquipment equip)
        {
            if (hero.Id == 27 && hero.Quality == QualityEnum.White && equip.Id == ITEM_GUIDE_ID)
            {
                if (CheckGuideEventOver(EQUIP_ITEM) == false)
                {
                    EndGuideEvent(equip_item);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false before init or while the current event runs. Otherwise it starts the first
        /// event of this type, in table key order, that is still None and passes both its special
        /// and its ordinary conditions. At most one event starts per call.
        /// </summary>
        bool TriggerEvent(TriggerType type)
        {
            if (!mIsInit)
            {
                return false;
            }
            if (mNowGuideEvent != null && mNowGuideEvent.GetState() == LJGuideEvent.GuideEventState.Running)
            {
                return false;
            }
            if (mGuideEvents[type].Count > 0)
            {
                foreach (LJGuideEvent guideEvent in mGuideEvents[type])
                {
                    if (guideEvent.GetState() == LJGuideEvent.GuideEventState.None && guideEvent.CheckSpecialCondition(mIndex) && guideEvent.CheckCondition(mOpenPanel))
                    {
                        mNowGuideEvent = guideEvent;
                        guideEvent.DoAction();
                        return true;
                    }
                }
                return false;
            }
            return false;
        }


        public void OnClickUI(bool isOpen)
        {
            OnClick(null);
        }

        /// <summary>
        /// On a completed click, the after actions run and the next id is followed. The next event
        /// starts only if it is registered, still None and passes its conditions with an empty
        /// panel name; otherwise the finished event stays current. A next id of -1 clears the
        /// current event.
        /// </summary>
        public void OnClickName(string name)
        {
            if (mNowGuideEvent != null && mNowGuideEvent.CheckCompleteCondition(name))
            {
                mNowGuideEvent.AfterEventAction();
                if (mNowGuideEvent.GetNextID() != -1)
                {
                    LJGuideEvent tempEvent = null;
                    int id = mNowGuideEvent.GetNextID();
                    if (mGuideEventsByID.TryGetValue(id, out tempEvent) && tempEvent.GetState() == LJGuideEvent.GuideEventState.None)
                    {
                        if (tempEvent.CheckCondition(string.Empty))
                        {
                            mNowGuideEvent = tempEvent;
                            tempEvent.DoAction();
                        }
                    }
                }
                else
                {
                    mNowGuideEvent = null;
                }
            }
        }

        /// <summary>
        /// Null objects are ignored; otherwise the object's name is matched.
        /// </summary>
        public void OnClick(UnityEngine.GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            OnClickName(obj.name);
        }

        /// <summary>
        /// Lets an EnegyFull guide fire again by returning its state to None and clearing it. The
        /// trigger table must be loaded whenever a current event exists.
        /// </summary>
        public bool ResetBattleEndGuideState()
        {
            if (mNowGuideEvent != null)
            {
                LJDtGuideTriggerTab guideEventTab = mGuideEventConfig.GetTab(mNowGuideEvent.mEventID) as LJDtGuideTriggerTab;
                if (guideEventTab != null && guideEventTab.TriggerId == (int)TriggerType.EnegyFull)
                {
                    mNowGuideEvent.SetState(LJGuideEvent.GuideEventState.None);
                    mNowGuideEvent = null;
                    return true;
                }
            }
            return false;
        }

        public void HandleMsg(object sender, LJMsgArgs arg)
        {
        }

        /// <summary>
        /// Returns false for ids that are not registered, including those finished before login.
        /// </summary>
        public bool CheckGuideEventOver(int id)
        {
            if (mGuideEventsByID.ContainsKey(id) && mGuideEventsByID[id].GetState() == LJGuideEvent.GuideEventState.End)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes '|'-separated ids, such as equip_item. Registered ones are set to End and unknown
        /// ones are ignored, then the whole string is sent in a refreshing guide query with no
        /// callback. Always returns true.
        /// </summary>
        public bool EndGuideEvent(string e)
        {
            List<int> overStateList = LJStringConverter.StringToList<int>(e, '|');
            foreach (int i in overStateList)
            {
                if (mGuideEventsByID.ContainsKey(i))
                {
                    mGuideEventsByID[i].SetState(LJGuideEvent.GuideEventState.End);
                }
            }
            LJDtGuide.QPGuide resetStateQP = new LJDtGuide.QPGuide(e);
            resetStateQP.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(191, null, resetStateQP));
            return true;
        }

        /// <summary>
        /// A current event whose row names CityMainCamera is set back to None so it can trigger
        /// again, then cleared.
        /// </summary>
        public bool checkResetCityGuide()
        {
            if (mNowGuideEvent == null)
            {
                return false;
            }
            LJDtGuideTriggerTab guideEventTab = mGuideEventConfig.GetTab(mNowGuideEvent.mEventID) as LJDtGuideTriggerTab;
            if (guideEventTab != null && guideEventTab.CameraPosition.Equals("CityMainCamera"))
            {
                mNowGuideEvent.SetState(LJGuideEvent.GuideEventState.None);
                mNowGuideEvent = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// A Time.timeScale of 0 stops time-scaled updates, and nothing here restores it.
        /// </summary>
        public void TimePause() 
        {
            Time.timeScale = 0;
        }
	

    }
}
