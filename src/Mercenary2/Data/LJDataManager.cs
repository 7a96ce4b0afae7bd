/*
 * Routes each data message, by data id, to one data object, and holds back messages for config
 * tables until those tables know their resource ids. Initialize builds the net manager and
 * registers every config and data object through AddData. AddData hands net objects the manager
 * and records config objects. Initialize then replays any messages that arrived while the objects
 * were being created. LoadConfigs, called after Initialize, asks the config info table once; its
 * callback gives each config object its resource id and replays the held config messages.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Data.ProtectedData;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 数据管理器: MsgTarget.Data 的消息处理器.
    /// 按 LJDataGlobal 的数据Id创建各数据对象, 网络数据对象拿到网络管理器, 每条消息交给它的数据Id的数据对象.
    /// 配置表的资源Id来自配置信息表(CfgInfo: 数据Id -> 资源Id); 该表载入前发给配置表的消息先排队, 载入后按序处理.
    /// 配置表是资源, 资源表载入后才能读: LoadConfigs 被调用后才开始载入配置信息表.
    /// </summary>
    public sealed class LJDataManager : IMsgHandler
    {
        /// <summary>
        /// 配置信息表的资源Id
        /// </summary>
        public const int CfgInfoResId = 3;

        /// <summary>
        /// A deferred message kept with its sender, so that replaying it through HandleMsg later
        /// makes the same call it would have made on arrival.
        /// </summary>
        private class WaitingMsg
        {
            public object Sender { get; set; }
            public LJMsgArgs Arg { get; set; }
        }

        /// <summary>
        /// Set only at the end of Initialize; HandleMsg drops messages while both this flag and
        /// initializing are false.
        /// </summary>
        private bool inited = false;
        // 创建数据对象时它们发出的消息(如构造时查询配置表), 初始化完成后处理
        private bool initializing = false;
        /// <summary>
        /// Swapped for a fresh list before its messages are replayed.
        /// </summary>
        private List<WaitingMsg> waitingInitMsgs = new List<WaitingMsg>();
        private LJNetManager netMgr;
        /// <summary>
        /// Every object by data id; configs holds the subset that is also a config table, as the
        /// same instances.
        /// </summary>
        private Dictionary<int, LJIProtectedData> datas;
        private Dictionary<int, LJIPDtConfig> configs;

        // 配置信息表, 载入前发给配置表的消息
        private LJPDtCfgInfoCfg cfgInfo;
        /// <summary>
        /// These three flags advance in order and none is ever reset: LoadConfigs sets cfgLoadable,
        /// PrepareConfigs then sets cfgInfoRequested, and the info-table callback sets cfgPrepared.
        /// </summary>
        private bool cfgLoadable = false;
        private bool cfgInfoRequested = false;
        private bool cfgPrepared = false;
        /// <summary>
        /// Messages for config ids that arrived before cfgPrepared was set, replayed in arrival
        /// order by OnCfgInfoQueried.
        /// </summary>
        private List<WaitingMsg> waitingCfgMsgs;

        public LJDataManager()
        {
        }

        public LJNetManager NetManager
        {
            get { return netMgr; }
        }

        /// <summary>
        /// Returns false and does nothing when already initialized or still initializing, so only
        /// the first call builds the objects.
        /// </summary>
        public bool Initialize()
        {
            if (inited || initializing)
                return false;

            // Raised before any object is constructed, so messages the objects send while being
            // built go to waitingInitMsgs instead of reaching half-filled dictionaries.
            initializing = true;
            // The net manager must exist before InitConfigs and InitDatas run, because AddData
            // hands it to every net data object.
            netMgr = new LJNetManager();
            datas = new Dictionary<int, LJIProtectedData>();
            configs = new Dictionary<int, LJIPDtConfig>();
            waitingCfgMsgs = new List<WaitingMsg>();

            // The info table is kept out of datas, so no message can reach it; its resource id is
            // fixed here rather than looked up.
            cfgInfo = new LJPDtCfgInfoCfg();
            cfgInfo.SetResId(CfgInfoResId);

            // Configs are added first, and AddData keeps the first object under an id, so a config
            // would win over a data object that shared its id.
            InitConfigs();
            InitDatas();
            // The error data answers any query at once and takes errors only once queried, so it
            // is queried here, for the errors to reach their screen.
            datas[LJDataGlobal.IdDtError].Query(new List<LJDtQueryParam>() { new LJData.QPAll() }, null);

            // Both flags change before the replay, so each queued message passes the initializing
            // and inited checks and is dispatched instead of being queued again.
            initializing = false;
            inited = true;

            List<WaitingMsg> msgs = waitingInitMsgs;
            waitingInitMsgs = new List<WaitingMsg>();
            foreach (WaitingMsg msg in msgs)
            {
                HandleMsg(msg.Sender, msg.Arg);
            }
            return true;
        }

        /// <summary>
        /// Does nothing before Initialize has finished.
        /// </summary>
        public void Update()
        {
            if (!inited)
                return;

            if (netMgr != null)
                netMgr.Update();
        }

        #region 数据对象
        /// <summary>
        /// Registers every config table; those that are LJIPDtConfig also enter configs, so their
        /// messages wait for the info table.
        /// </summary>
        private void InitConfigs()
        {
            AddData(LJDataGlobal.IdDtCfgGameMaster, new LJPDtGameMasterCfg());
            AddData(LJDataGlobal.IdDtCfgScene, new LJPDtSceneCfg());
            AddData(LJDataGlobal.IdDtCfgUI, new LJPDtUICfg());
            AddData(LJDataGlobal.IdDtCfgSkill, new LJPDtSkillCfg());
            AddData(LJDataGlobal.IdDtCfgBattleSkill, new LJPDtBattleSkillCfg());
            AddData(LJDataGlobal.IdDtCfgSkillAction, new LJPDtSkillActionCfg());
            AddData(LJDataGlobal.IdDtCfgBuff, new LJPDtBuffCfg());
            AddData(LJDataGlobal.IdDtCfgMap, new LJPDtMapCfg());
            AddData(LJDataGlobal.IdDtCfgMission, new LJPDtMissionCfg());
            AddData(LJDataGlobal.IdDtCfgHero, new LJPDtHeroCfg());
            AddData(LJDataGlobal.IdDtCfgHeroLevel, new LJPDtHeroLevelCfg());
            AddData(LJDataGlobal.IdDtCfgEquipment, new LJPDtEquipCfg());
            AddData(LJDataGlobal.IdDtCfgMail, new LJPDtMailCfg());
            AddData(LJDataGlobal.IdDtCfgMonster, new LJPDtMonsterCfg());
            AddData(LJDataGlobal.IdDtCfgMonsterTeam, new LJPDtMonsterTeamCfg());
            AddData(LJDataGlobal.IdDtCfgItem, new LJPDtPItemCfg());
            AddData(LJDataGlobal.IdDtCfgLanguage, new LJPDtCLanguageCnCfg());
            AddData(LJDataGlobal.IdDtCfgNumber, new LJPDtPNumberSettingCfg());
            AddData(LJDataGlobal.IdDtCfgCharLevelSetting, new LJPDtPCharLevelSettingCfg());
            AddData(LJDataGlobal.IdDtCfgUIMutex, new LJPDtCUIPanelMutexCfg());
            AddData(LJDataGlobal.IdDtCfgCalculate, new LJPDtCalculateCfg());
            AddData(LJDataGlobal.IdDtCfgCharFace, new LJPDtCharFaceCfg());
            AddData(LJDataGlobal.IdDtCfgShopGoods, new LJPDtShopGoodsCfg());
            AddData(LJDataGlobal.IdDtCfgShopMatchs, new LJPDtShopMatchCfg());
            AddData(LJDataGlobal.IdDtCfgShopExpedition, new LJPDtShopExpeditionCfg());
            AddData(LJDataGlobal.IdDtCfgShopSetting, new LJPDtShopSettingCfg());
            AddData(LJDataGlobal.IdDtCfgSign, new LJPDtSignCfg());
            AddData(LJDataGlobal.IdDtCfgActivityMission, new LJPDtActivityMissionCfg());
            AddData(LJDataGlobal.IdDtCfgVipPay, new LJPDtVipPayCfg());
            AddData(LJDataGlobal.IdDtCfgVip, new LJPDtVipCfg());
            AddData(LJDataGlobal.IdDtCfgArenaRobot, new LJPDtArenaRobotCfg());
            AddData(LJDataGlobal.IdDtCfgArenaReward, new LJPDtArenaRewardCfg());
            AddData(LJDataGlobal.IdDtCfgBox, new LJPDtBoxCfg());
            AddData(LJDataGlobal.IdDtCfgTaskMain, new LJPDtTaskMainCfg());
            AddData(LJDataGlobal.IdDtCfgTaskDaily, new LJPDtTaskDailyCfg());
            AddData(LJDataGlobal.IdDtCfgDropBag, new LJPDtDropBagCfg());
            AddData(LJDataGlobal.IdDtCfgFunctionOpen, new LJPDtFunctionOpenCfg());
            AddData(LJDataGlobal.IdDtCfgGuideTrigger, new LJPDtGuideTriggerCfg());
            AddData(LJDataGlobal.IdDtCfgExpedition, new LJPDtExpeditionMissionCfg());
            AddData(LJDataGlobal.IdDtCfgShopSpecial, new LJPDtShopSpecialCfg());
            AddData(LJDataGlobal.IdDtCfgStory, new LJPDtStorySettingCfg());
            AddData(LJDataGlobal.IdDtCfgAllianceMaster, new LJPDtAllianceMasterCfg());
            AddData(LJDataGlobal.IdDtCfgAllianceIcon, new LJPDtAllianceIconCfg());
            AddData(LJDataGlobal.IdDtCfgModel, new LJPDtModelCfg());
            AddData(LJDataGlobal.IdDtCfgReplaceWorld, new LJPDtReplaceWorldCfg());
            AddData(LJDataGlobal.IdDtCfgRandomName, new LJPDtCRandomNameCfg());
            AddData(LJDataGlobal.IdDtCfgCreateCharSetting, new LJPDtCreateCharSettingCfg());
            AddData(LJDataGlobal.IdDtCfgMysticCastle, new LJPDtMysticCastleCfg());
            AddData(LJDataGlobal.IdDtCfgPlatform, new LJPDtPlatFormCfg());
            AddData(LJDataGlobal.IdDtCfgShopMysticCastle, new LJPDtShopMysticCastleCfg());
            // 英文语言表与中文语言表同一格式
            AddData(LJDataGlobal.IdDtCfgLanguageEN, new LJPDtCLanguageCnCfg());
            AddData(LJDataGlobal.IdDtCfgFontSetting, new LJPDtCFontsSettingCfg());
            AddData(LJDataGlobal.IdDtCfgHeroStarPiece, new LJPDtHeroStarPieceCfg());
            AddData(LJDataGlobal.IdDtCfgShopAlliance, new LJPDtShopAllianceCfg());
        }

        /// <summary>
        /// Runtime data objects; messages for these are not held back for the info table unless the
        /// object is also a config.
        /// </summary>
        private void InitDatas()
        {
            AddData(LJDataGlobal.IdDtGameInfo, new LJPDtGameInfo());
            AddData(LJDataGlobal.IdDtLogin, new LJPDtLogin());
            AddData(LJDataGlobal.IdDtPlayerMe, new LJPDtPlayerMe());
            AddData(LJDataGlobal.IdDtPVEFight, new LJPDtPVEFight());
            AddData(LJDataGlobal.IdDtError, new LJPDtError());
            AddData(LJDataGlobal.IdDtShop, new LJPDtShop());
            AddData(LJDataGlobal.IdDtArena, new LJPDtArena());
            AddData(LJDataGlobal.IdDtTask, new LJPDtTask());
            AddData(LJDataGlobal.IdDtExpediton, new LJPDtExpedition());
            AddData(LJDataGlobal.IdDtGuide, new LJPDtGuide());
            AddData(LJDataGlobal.IdDtStory, new LJPDtStory());
            AddData(LJDataGlobal.IdDtPan, new LJPDtPan());
            AddData(LJDataGlobal.IdDtFunctionTips, new LJPDtFunctionTips());
            AddData(LJDataGlobal.IdDtAlliance, new LJPDtAlliance());
            AddData(LJDataGlobal.IdDtVipPay, new LJPDtVipPay());
            AddData(LJDataGlobal.IdDtMazeLogic, new LJPDtMazeLogic());
            AddData(LJDataGlobal.IdDtFriends, new LJPDtFriends());
            AddData(LJDataGlobal.IdDtArenaFight, new LJPDtArenaFight());
            AddData(LJDataGlobal.IdDtAllianceTuitu, new LJPDtAllianceTuitu());
            AddData(LJDataGlobal.IdDtSwitchPlatform, new LJPDtSwitchPlatform());
            AddData(LJDataGlobal.IdDtPlunder, new LJPDtPlunder());
        }

        /// <summary>
        /// A second object under one id is dropped.
        /// </summary>
        private void AddData(int id, LJIProtectedData data)
        {
            // A null object is ignored, and for a duplicate id the first object stays.
            if (data == null || datas.ContainsKey(id))
                return;

            datas[id] = data;

            // An object that is both net data and config data receives both treatments.
            LJIPDtNet netData = data as LJIPDtNet;
            if (netData != null)
                netData.SetNetManager(netMgr);

            LJIPDtConfig cfgData = data as LJIPDtConfig;
            if (cfgData != null)
                configs[id] = cfgData;
        }

        /// <summary>
        /// Returns null for an id no object answers.
        /// </summary>
        public LJIProtectedData GetData(int id)
        {
            LJIProtectedData data;
            // datas is null until Initialize runs, so this also returns null before then.
            if (datas == null || !datas.TryGetValue(id, out data))
                return null;
            return data;
        }
        #endregion

        #region 配置信息表
        /// <summary>
        /// Config tables are resources: call this once the resource table has loaded. Messages for
        /// config tables wait until then, and until the config info table has loaded.
        /// </summary>
        public void LoadConfigs()
        {
            // Before Initialize this does nothing and must be called again later; after the first
            // effective call, further calls are ignored.
            if (!inited || cfgLoadable)
                return;
            cfgLoadable = true;
            PrepareConfigs();
        }

        /// <summary>
        /// The info table is asked for once.
        /// </summary>
        private void PrepareConfigs()
        {
            // HandleMsg also calls this for every held config message, which is why both guards
            // are needed: before LoadConfigs it waits, and after the first request it does not ask
            // again.
            if (!cfgLoadable || cfgInfoRequested)
                return;
            cfgInfoRequested = true;
            // The result arrives through OnCfgInfoQueried.
            cfgInfo.Query(new List<LJDtQueryParam>() { new LJData.QPAll() }, OnCfgInfoQueried);
        }

        /// <summary>
        /// For example, if the info table has a tab for IdDtCfgHero, the hero config gets that
        /// tab's ResId; a config with no tab keeps whatever resource id it already had.
        /// </summary>
        private void OnCfgInfoQueried(LJData data)
        {
            foreach (KeyValuePair<int, LJIPDtConfig> kvp in configs)
            {
                LJDtCfgInfoTab tab = cfgInfo.GetTab(kvp.Key) as LJDtCfgInfoTab;
                if (tab != null)
                    kvp.Value.SetResId(tab.ResId);
            }
            // Set before the replay, so held messages now pass HandleMsg's config check instead of
            // being held again.
            cfgPrepared = true;

            List<WaitingMsg> msgs = waitingCfgMsgs;
            waitingCfgMsgs = new List<WaitingMsg>();
            foreach (WaitingMsg msg in msgs)
            {
                HandleMsg(msg.Sender, msg.Arg);
            }
        }
        #endregion

        #region 消息处理
        /// <summary>
        /// Messages that arrive before Initialize, and messages for ids no object answers, are
        /// dropped; messages sent while Initialize creates the data objects are handled once it ends.
        /// </summary>
        public void HandleMsg(object sender, LJMsgArgs arg)
        {
            // Null messages are ignored, even while initializing.
            if (arg == null)
                return;

            // Checked before inited, because inited is still false during creation; messages are
            // held here without their id being looked at.
            if (initializing)
            {
                waitingInitMsgs.Add(new WaitingMsg() { Sender = sender, Arg = arg });
                return;
            }

            if (!inited)
                return;

            int id;
            // Message types that GetDataId does not know are dropped.
            if (!GetDataId(arg, out id))
                return;

            LJIProtectedData data = GetData(id);
            if (data == null)
                return;

            // Only ids registered as configs wait here; they stay held until LoadConfigs has run
            // and the info table's callback has come back.
            if (!cfgPrepared && configs.ContainsKey(id))
            {
                waitingCfgMsgs.Add(new WaitingMsg() { Sender = sender, Arg = arg });
                PrepareConfigs();
                return;
            }

            // Each message type maps to one call on the data object, and the chain follows the
            // same order as GetDataId.
            if (arg is LJMsgDtQuery)
            {
                LJMsgDtQuery msg = arg as LJMsgDtQuery;
                data.Query(msg.Params, msg.Handler);
            }
            else if (arg is LJMsgDtOperation)
            {
                data.Change((arg as LJMsgDtOperation).Params);
            }
            else if (arg is LJMsgDtAddChangeHandler)
            {
                LJMsgDtAddChangeHandler msg = arg as LJMsgDtAddChangeHandler;
                // A null handler is not passed on.
                if (msg.Handler != null)
                    data.AddChangeHandler(msg.Handler);
            }
            else if (arg is LJMsgDtDelChangeHandler)
            {
                LJMsgDtDelChangeHandler msg = arg as LJMsgDtDelChangeHandler;
                if (msg.Handler != null)
                    data.DelChangeHandler(msg.Handler);
            }
            else if (arg is LJMsgDtOpSetQueryResult)
            {
                data.SetQueryResult((arg as LJMsgDtOpSetQueryResult).Params);
            }
            else if (arg is LJMsgDtOpSetChangeResult)
            {
                data.SetChangeResult((arg as LJMsgDtOpSetChangeResult).Params);
            }
        }

        /// <summary>
        /// Sets id to 0 and returns false for any other message type.
        /// </summary>
        private static bool GetDataId(LJMsgArgs arg, out int id)
        {
            id = 0;
            if (arg is LJMsgDtQuery)
                id = (arg as LJMsgDtQuery).DataId;
            else if (arg is LJMsgDtOperation)
                id = (arg as LJMsgDtOperation).DataId;
            else if (arg is LJMsgDtAddChangeHandler)
                id = (arg as LJMsgDtAddChangeHandler).DataId;
            else if (arg is LJMsgDtDelChangeHandler)
                id = (arg as LJMsgDtDelChangeHandler).DataId;
            else if (arg is LJMsgDtOpSetQueryResult)
                id = (arg as LJMsgDtOpSetQueryResult).DataId;
            else if (arg is LJMsgDtOpSetChangeResult)
                id = (arg as LJMsgDtOpSetChangeResult).DataId;
            else
                return false;
            return true;
        }
        #endregion
    }
}
