/*
 * Lazily created singleton that, when first built, sends the data layer one query per
 * configuration table through LJGame and keeps each table that OnQueryOk receives, telling them
 * apart by runtime type. Most lookups then read those stored tables, so each expects its table to
 * have arrived already; some fall back to a default, others call GetTab on the field directly. It
 * also builds localized text (rewriting Time# markers into device-local clock times), maps item
 * and currency types to sprite names, icon ids and colours, and computes enchantment stars and
 * bonuses from the number-setting table. Dialogs, tips, panels, story and guide triggers are not
 * drawn here but sent as messages to the UI, Data, Story and Guide targets. PlayerPrefs holds two
 * cached values: the device physical address and the last time the activity panel was shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using System.Net.NetworkInformation;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show;

namespace Cymevel.Mercenary2.UI.Utils
{
    public class LJUIUtils
    {
        /// <summary>
        /// PlayerPrefs key under which getPhyAddress stores the address it finds, so the network
        /// interfaces are only scanned while no non-empty value is stored.
        /// </summary>
        private const string phyAddressPres = "phyAddressPres";
        /// <summary>
        /// Hour offset from UTC that ReplaceTimeWithUtc treats as the server's clock. It is public
        /// and static, so a change affects every later conversion in the process.
        /// </summary>
        public static int SERVER_TIME_ZONE = 1;
        /// <summary>
        /// Language rows are looked up by keyWord.GetHashCode(), so the table's keys are compared
        /// against string hash codes, not the key text. The field stays null until OnQueryOk
        /// receives the table; GetString then returns empty text and the key-based lookups return
        /// -1 or null.
        /// </summary>
        private LJDtCLanguageCnCfg languageCnCfg;
        /// <summary>
        /// Font style rows, reached through a language row's ExampleID in GetFontIdByKeyWord and
        /// FillLabelStyle.
        /// </summary>
        private LJDtCFontsSettingCfg fontSetting;
        /// <summary>
        /// Only row 0 of this table is ever read, both on arrival and in GetGameMasterTab.
        /// </summary>
        private LJDtGameMasterCfg gameMaster;
        /// <summary>
        /// Each table field from here down stays null until the matching answer reaches OnQueryOk.
        /// Getters such as GetItemTab, GetEquipTab, GetHeroTab, GetVipTab and GetNumberSettingTab
        /// call GetTab on their field without a null check, so they need the table to have arrived
        /// first.
        /// </summary>
        private LJDtPItemCfg _cfgItem; //物品
        private LJDtEquipCfg _cfgEquip; //装备
        private LJDtHeroCfg _cfgHero; //英雄
        private LJDtHeroLevelCfg _cfgHeroLevel; //英雄升级
        private LJDtDropBagCfg _cfgDropBag; //掉落
        private LJDtPCharLevelSettingCfg _charLevelCfg; //人物等级
        private LJDtAllianceMasterCfg _allianceMasterCfg; //联盟
        private LJDtSignCfg _signCfg;//签到
        private LJDtVipCfg _vipCfg;//VIP
        private LJDtTaskDailyCfg _taskDailyCfg;//日常
        /// <summary>
        /// Rows 2 to 5 feed IntialAttachMagicInfo; GetAttachMagicInfoByCurExp also reads the row
        /// whose key equals an item quality.
        /// </summary>
        private LJDtPNumberSettingCfg numCfg;//常量配置
        private LJDtUICfg uiCfg;// 界面名称字典
        /// <summary>
        /// GetMazeFirstQualityId walks this table by ids 1 through GetTabCount().
        /// </summary>
        private LJDtMysticCastleCfg mysticCastleCfg; // 密室
        private LJDtSkillCfg skillCfg; //技能
        private LJDtHeroStarPieceCfg heroStarPieceCfg;
        private LJDtMissionCfg missionCfg;
        private LJDtFunctionOpenCfg funCfg;
        private LJDtGameInfo gameInfo;
        private LJDtMonsterTeamCfg monsterTeamCfg; // 怪物组表配置
        private LJDtMonsterCfg monsterCfg; // 怪物表配置

        public static bool isPlayedVideo = false;

        /// <summary>
        /// Filled once by GetMazeFirstQualityId and returned as the same list object, so callers
        /// share it; an empty list means the scan has not produced anything yet.
        /// </summary>
        public List<int> MazeMissionFirstQualityId = new List<int>();
        //装备常量转换字典

        public Dictionary<byte, EquipMagicInfo> MagicTabInfo { get; set; }

        //门卫实例化
        public static LJUIUtils Instance
        {
            // The first read calls Init, whose constructor sends every table query; later reads
            // return that same object.
            get
            {
                if (handler == null)
                {
                    LJUIUtils.Init();
                }
                return handler;
            }
            // Setting null makes the next read build a fresh instance, which sends all table
            // queries again and starts with empty tables.
            set
            {
                handler = value;
            }
        }
        /// <summary>
        /// Backing field for Instance; static, so one helper exists per process unless Instance is
        /// reassigned.
        /// </summary>
        private static LJUIUtils handler = null;

        /// <summary>
        /// Copied from game master row 0 when that table arrives and 0 before that.
        /// GetFragIconByType and GetDropIcon use it as the mask for item and hero fragments.
        /// </summary>
        public int FragIconId
        {
            get;
            set;
        }
        /// <summary>
        /// Copied from game master row 0; the default mask for every drop and item type that is not
        /// a fragment.
        /// </summary>
        public int BagIconId
        {
            get;
            set;
        }
        /// <summary>
        /// Copied from game master row 0 and indexed by quality minus one in GetColorByQuality;
        /// null until that table arrives.
        /// </summary>
        public List<string> EquipColor
        {
            get;
            set;
        }
        /// <summary>
        /// One colour for every hero fragment, whatever its quality.
        /// </summary>
        public string HeroStoneColor
        {
            get;
            set;
        }
        /// <summary>
        /// Indexed by quality minus one, the same way as EquipColor.
        /// </summary>
        public List<string> GoldColor
        {
            get;
            set;
        }
        /// <summary>
        /// Shared by hero experience and character experience, indexed by quality minus one.
        /// </summary>
        public List<string> ExpColor
        {
            get;
            set;
        }


        /// <summary>
        /// 初始化操纵类
        /// </summary>
        public static void Init()
        {
            // Creating the object only when handler is null makes repeated calls harmless: the
            // table queries are sent once per instance.
            if (handler == null)
            {
                handler = new LJUIUtils();
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        private LJUIUtils()
        {
            //=============================================================================================================
            // 申请语言表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(17, OnQueryOk, new LJData.QPAll()));
            //游戏全局变量
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(1, OnQueryOk, new LJData.QPAll()));
            // 物品
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnQueryOk, new LJData.QPAll()));
            // 装备表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnQueryOk, new LJData.QPAll()));
            //英雄表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(10, OnQueryOk, new LJData.QPAll()));
            //英雄升级
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(11, OnQueryOk, new LJData.QPAll()));
            //常量表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(36, OnQueryOk, new LJData.QPAll()));
            // ui界面名称
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(19, OnQueryOk, new LJData.QPAll()));//LJDtUICfg
            //===========================================================================================================================
            // 奥丁金库
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(43, OnQueryOk, new LJData.QPAll()));//LJDtMysticCastleCfg
            //角色等级设置
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(27, OnQueryOk, new LJData.QPAll()));//LJDtPCharLevelSettingCfg
            // 联盟信息表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(30, OnQueryOk, new LJData.QPAll()));//LJDtAllianceMasterCfg
            //签到信息表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(35, OnQueryOk, new LJData.QPAll()));//LJDtSignCfg
            // 技能表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(18, OnQueryOk, new LJData.QPAll()));//LJDtLJDtSkillCfg
            // 掉落包表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(3, OnQueryOk, new LJData.QPAll()));//LJDtDropBagCfg
            //vip 
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(49, OnQueryOk, new LJData.QPAll()));//LJDtVipCfg
            // 日常任务
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(4, OnQueryOk, new LJData.QPAll()));//LJDtTaskDailyCfg
            // 字体设置
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(53, OnQueryOk, new LJData.QPAll()));//LJDtCFontsSettingCfg
            // 英雄碎片基本表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(54, OnQueryOk, new LJData.QPAll()));//LJDtHeroStarPieceCfg
            // 主线任务表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(37, OnQueryOk, new LJData.QPAll()));//LJDtMissionCfg
            // 功能开放表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(182, OnQueryOk, new LJData.QPAll()));//LJDtFunctionOpenCfg
            //游戏信息表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(9, OnQueryOk, new LJData.QPAll()));
            // 怪物管理表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(15, OnQueryOk, new LJData.QPAll()));
            // 怪物组表
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(14, OnQueryOk, new LJData.QPAll()));
        }

        /// <summary>
        /// 配置表查询回调
        /// </summary>
        /// <param name="data">查询到的配置表</param>
        private void OnQueryOk(LJData data)
        {
            // The branch is chosen by the runtime type of the answer, not by the query number, so
            // each table type always lands in its own field. A type not listed here is ignored,
            // and a second answer of the same type replaces the earlier table.
            if (data is LJDtCLanguageCnCfg)
            {
                languageCnCfg = data as LJDtCLanguageCnCfg;
            }
            else if (data is LJDtGameMasterCfg)
            {
                gameMaster = data as LJDtGameMasterCfg;
                // Only row 0 is read. Its values are copied into the properties right away, so
                // later callers of FragIconId, EquipColor and the rest do not touch the table.
                LJDtGameMasterTab masterTab = gameMaster.GetTab(0) as LJDtGameMasterTab;
                FragIconId = masterTab.FragIconId;
                BagIconId = masterTab.BagIconId;
                EquipColor = masterTab.EquipColor;
                HeroStoneColor = masterTab.HeroColor;
                GoldColor = masterTab.GoldColor;
                ExpColor = masterTab.ExpColor;
                // On arrival, the forced-tutorial completion id and the chat message limit are
                // pushed into two other singletons; they do not get them again unless this table
                // is answered again.
                LJAppsFlyer.Instance.completeId = masterTab.ForceTutorialCompleteId;
                LJUIDataChat.Instance.maxNum = masterTab.ChatNum;
            }
            else if (data is LJDtPItemCfg)
            {
                _cfgItem = data as LJDtPItemCfg;
            }
            else if (data is LJDtEquipCfg)
            {
                _cfgEquip = data as LJDtEquipCfg;
            }
            else if (data is LJDtHeroCfg)
            {
                _cfgHero = data as LJDtHeroCfg;
                // Hero data is handed to LJUIDataBook as soon as the hero table arrives, so that
                // book data depends on this callback having run.
                LJUIDataBook.Instance.InitHeroData(_cfgHero);
            }
            else if (data is LJDtHeroLevelCfg)
            {
                _cfgHeroLevel = data as LJDtHeroLevelCfg;
            }
            else if (data is LJDtDropBagCfg)
            {
                _cfgDropBag = data as LJDtDropBagCfg;
            }
            else if (data is LJDtPCharLevelSettingCfg)
            {
                _charLevelCfg = data as LJDtPCharLevelSettingCfg;
            }
            else if (data is LJDtAllianceMasterCfg)
            {
                _allianceMasterCfg = data as LJDtAllianceMasterCfg;
                // GetAllianceMasterTab reads the field assigned on the line above, so the banner
                // count is taken from the table that just arrived.
                LJUIDataAlliance.Instance.IconNum = GetAllianceMasterTab().BannerNumber;
            }
            else if (data is LJDtSignCfg)
            {
                _signCfg = data as LJDtSignCfg;
            }
            else if (data is LJDtVipCfg)
            {
                _vipCfg = data as LJDtVipCfg;
            }
            else if (data is LJDtTaskDailyCfg)
            {
                _taskDailyCfg = data as LJDtTaskDailyCfg;
            }
            else if (data is LJDtPNumberSettingCfg)
            {
                numCfg = data as LJDtPNumberSettingCfg;
                // The enchantment lookup dictionary is built here, right after the number table
                // arrives. This is the only place MagicTabInfo is created, so GetAttachMagicStar
                // and GetAttachMagicPercent need this branch to have run.
                IntialAttachMagicInfo();
            }
            else if (data is LJDtUICfg)
            {
                // The direct cast matches the 'as' used elsewhere because the 'is' test has
                // already passed.
                uiCfg = (LJDtUICfg)data;
            }
            else if (data is LJDtMysticCastleCfg)
            {
                mysticCastleCfg = data as LJDtMysticCastleCfg;
            }
            else if (data is LJDtSkillCfg)
            {
                skillCfg = data as LJDtSkillCfg;
            }
            else if (data is LJDtCFontsSettingCfg)
            {
                fontSetting = data as LJDtCFontsSettingCfg;
            }
            else if (data is LJDtHeroStarPieceCfg)
            {
                heroStarPieceCfg = data as LJDtHeroStarPieceCfg;
            }
            else if (data is LJDtGameInfo)
            {
                gameInfo = data as LJDtGameInfo;
            }
            else if (data is LJDtMissionCfg)
            {
                missionCfg = (LJDtMissionCfg)data;
            }
            else if (data is LJDtFunctionOpenCfg)
            {
                funCfg = data as LJDtFunctionOpenCfg;
            }
            else if (data is LJDtMonsterTeamCfg)
            {
                monsterTeamCfg = data as LJDtMonsterTeamCfg;
            }
            else if (data is LJDtMonsterCfg)
            {
                monsterCfg = data as LJDtMonsterCfg;
            }
        }

        /// <summary>
        /// 初始化附魔信息
        /// </summary>
        private void IntialAttachMagicInfo()
        {
            // A new dictionary is made on every call, so a repeated number-table answer replaces
            // the entries instead of adding duplicate keys.
            MagicTabInfo = new Dictionary<byte, EquipMagicInfo>();
            // Rows 2 through 5 become keys 2 through 5, so only those qualities have enchantment
            // data. For any other quality GetAttachMagicStar returns 0 and GetAttachMagicPercent
            // returns 0.
            for (byte i = 2; i <= 5; i++)
            {
                LJDtPNumberSettingTab numbertab = (LJDtPNumberSettingTab)numCfg.GetTab(i) as LJDtPNumberSettingTab;
                List<AttachMagicTabInfo> tabInfo = new List<AttachMagicTabInfo>();
                // Each EnhanceExp entry describes one star: element 0 is that star's own
                // experience span and element 1 its attribute percent. Star order follows the
                // dictionary's enumeration order.
                foreach (var item in numbertab.EnhanceExp)
                {
                    AttachMagicTabInfo info = new AttachMagicTabInfo();
                    // The float experience value is truncated toward zero, so 99.9 becomes 99.
                    info.TotalExp = (int)item.Value[0];
                    info.Percent = item.Value[1];
                    tabInfo.Add(info);
                }
                EquipMagicInfo magInfo = new EquipMagicInfo();
                magInfo.TabInfo = tabInfo;
                MagicTabInfo.Add(i, magInfo);
            }

        }

        /// <summary>
        /// One star row: TotalExp is added up star by star in GetAttachMagicStar to find the
        /// thresholds, and Percent is read by star number in GetAttachMagicPercent.
        /// </summary>
        public class AttachMagicTabInfo
        {
            public AttachMagicTabInfo() { }
            /// <summary>
            /// 单个星级的累加经验
            /// </summary>
            public int TotalExp { get; set; }

            /// <summary>
            /// 单个星级属性递增百分比
            /// </summary>
            public float Percent { get; set; }
        }

        /// <summary>
        /// Star rows for one quality, with index 0 holding star 1; GetAttachMagicPercent reads
        /// index star - 1.
        /// </summary>
        public class EquipMagicInfo
        {
            public EquipMagicInfo() { }
            public List<AttachMagicTabInfo> TabInfo { get; set; }
        }

        /// <summary>
        /// Returns null until the game info table has arrived.
        /// </summary>
        public LJDtGameInfo GetGameInfo()
        {
            return gameInfo;
        }
        /// <summary>
        /// The result takes one of three forms: the row's KeyShow when the hash lookup hits, the
        /// key itself when the table is loaded but has no such row, and an empty string when the
        /// language table has not arrived. A null key throws at GetHashCode once the table is
        /// loaded.
        /// </summary>
        public string GetString(string keyWord)
        {
            string str = string.Empty;
            if (languageCnCfg != null)
            {
                LJDtCLanguageCnTab tab = languageCnCfg.GetTab(keyWord.GetHashCode()) as LJDtCLanguageCnTab;
                if (tab != null) str = tab.KeyShow;
                else
                {
                    str = keyWord;
                }
            }
            // Every result passes through ReplaceTimeWithUtc, so Time# markers in localized text
            // reach callers already converted.
            return ReplaceTimeWithUtc(str);
        }

        /// <summary>
        /// 获取中文表key-Value对
        /// </summary>
        /// <param name="keyWord">key</param>
        /// <returns></returns>
        public LJDtCLanguageCnTab GetLanTab(string keyWord)
        {
            // Unlike GetString, this returns null for an empty key, a missing table or an unknown
            // key, and does not rewrite Time# markers.
            LJDtCLanguageCnTab lanTab = null;
            if (languageCnCfg != null && !string.IsNullOrEmpty(keyWord))
            {
                lanTab = languageCnCfg.GetTab(keyWord.GetHashCode()) as LJDtCLanguageCnTab;
            }
            return lanTab;
        }
        /// <summary>
        /// 获取界面字体动态设置
        /// </summary>
        /// <param name="id">字体设置表ID</param>
        /// <returns></returns>
        public LJDtCFontsSettingTab GetFontSetting(int id)
        {
            LJDtCFontsSettingTab tabSetting = null;
            if (fontSetting != null)
            {
                tabSetting = (LJDtCFontsSettingTab)fontSetting.GetTab(id) as LJDtCFontsSettingTab;
            }
            return tabSetting;
        }

        /// <summary>
        /// 获取字体ID
        /// </summary>
        /// <param name="keyWord">语言表key</param>
        /// <returns></returns>
        public int GetFontIdByKeyWord(string keyWord)
        {
            // Two-step lookup: the language row found by hash supplies ExampleID, which is the key
            // of the font-setting row. The result is -1 when either table is missing or either row
            // is absent.
            LJDtCLanguageCnTab tabLang = null;
            if (languageCnCfg != null)
            {
                tabLang = languageCnCfg.GetTab(keyWord.GetHashCode()) as LJDtCLanguageCnTab;
                if (tabLang != null)
                {
                    LJDtCFontsSettingTab tabSetting = null;
                    if (fontSetting != null)
                    {
                        tabSetting = (LJDtCFontsSettingTab)fontSetting.GetTab(tabLang.ExampleID) as LJDtCFontsSettingTab;
                        if (tabSetting != null)
                        {
                            return tabSetting.FontID;
                        }
                    }

                }
            }
            return -1;
        }

        /// <summary>
        /// 获取英雄碎片基本表
        /// </summary>
        /// <param name="id">基本表ID</param>
        /// <returns></returns>
        public LJDtHeroStarPieceTab GetHeroStarPiece(int id)
        {
            // Returns null while the hero star piece table has not arrived or when the id has no
            // row.
            LJDtHeroStarPieceTab tab = null;
            if (heroStarPieceCfg != null)
            {
                tab = (LJDtHeroStarPieceTab)heroStarPieceCfg.GetTab(id) as LJDtHeroStarPieceTab;
            }
            return tab;
        }

        /// <summary>
        /// 获取英雄碎片基本表
        /// </summary>
        /// <param name="keyWord">语言表中的Key</param>
        /// <returns></returns>
        public int GetHeroStarPieceByKeyWord(string keyWord)
        {
            // Same chain as GetFontIdByKeyWord, but the language row's ExampleID is looked up in
            // the hero star piece table and that row's Id is returned; -1 when any step fails.
            LJDtCLanguageCnTab tabLang = null;
            if (languageCnCfg != null)
            {
                tabLang = languageCnCfg.GetTab(keyWord.GetHashCode()) as LJDtCLanguageCnTab;
                if (tabLang != null)
                {
                    LJDtHeroStarPieceTab tab = null;
                    if (heroStarPieceCfg != null)
                    {
                        tab = (LJDtHeroStarPieceTab)heroStarPieceCfg.GetTab(tabLang.ExampleID) as LJDtHeroStarPieceTab;
                        if (tab != null) return tab.Id;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 功能开放表
        /// </summary>
        /// <param name="id">等级 or 章节-关卡</param>
        /// <returns></returns>
        public LJDtFunctionOpenTab GetFunctionOpenCfg(int id)
        {
            // Returns null while the function-open table has not arrived or when the id has no
            // row.
            LJDtFunctionOpenTab tab = null;
            if (funCfg != null)
            {
                tab = (LJDtFunctionOpenTab)funCfg.GetTab(id) as LJDtFunctionOpenTab;
            }
            return tab;
        }

        #region 拥有名称转换为资源名的查询方法

        /// <summary>
        /// 通过类型和品质查找颜色
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="quality">品质</param>
        /// <returns></returns>
        public string GetColorByQuality(LJItemTypeEnum type, int quality)
        {
            // Quality is 1-based: quality 1 reads element 0 and quality 3 reads element 2. Quality
            // 0, or a quality past the list length, throws ArgumentOutOfRangeException. The lists
            // come from the game master row, so this needs that table. Types with no branch get
            // the fixed "ffffff".
            if (type == LJItemTypeEnum.Equip || type == LJItemTypeEnum.Frag || type == LJItemTypeEnum.Reel)
            {
                return Instance.EquipColor[quality - 1];
            }
            else if (type == LJItemTypeEnum.HeroFrag)
            {
                return Instance.HeroStoneColor;
            }
            else if (type == LJItemTypeEnum.Gold)
            {
                return Instance.GoldColor[quality - 1];
            }
            else if (type == LJItemTypeEnum.HeroExp || type == LJItemTypeEnum.CharExp)
            {
                return Instance.ExpColor[quality - 1];
            }
            else return "ffffff";
        }

        /// <summary>
        /// 通过类型查找碎片 装备 遮罩
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public int GetFragIconByType(LJItemTypeEnum type)
        {
            // Item fragments and hero fragments share FragIconId; every other type, including
            // None, gets BagIconId.
            if (type == LJItemTypeEnum.Frag || type == LJItemTypeEnum.HeroFrag)
            {
                return Instance.FragIconId;
            }
            else
            {
                return Instance.BagIconId;
            }
        }

        /// <summary>
        /// 通过item中的鉴赏等级查找对应物品背景图
        /// </summary>
        /// <param name="quality">鉴赏等级</param>
        /// <returns></returns>
        public string GetItemBIconByQuality(LJItemTypeEnum type, byte quality)
        {
            // The type argument is not used. Quality 3 gives "UINewIconItemSide3", and quality 0
            // gives "UINewIconItemSide0", the same name GetDropHeroSideIconSpName returns.
            string sprName = "UINewIconItemSide";
            string picName = string.Format("{0}{1}", sprName, quality);
            return picName;
        }

        /// <summary>
        /// 获取战斗掉落 圆框名字（AtlasTitle玩法）
        /// </summary>
        /// <param name="quality">等级</param>
        /// <returns></returns>
        public string GetFightDropsCircleName(int quality)
        {
            // Quality 2 gives "UINewIconQuare2"; no range check, so any int is appended as is.
            string sprName = "UINewIconQuare";
            return string.Format("{0}{1}", sprName, quality);
        }

        /// <summary>
        /// 获取英雄头像背景框的名字
        /// </summary>
        /// <returns></returns>
        public string GetDropHeroSideIconSpName()
        {
            // String plus int concatenation produces "UINewIconItemSide0".
            return "UINewIconItemSide" + 0;
        }
        /// <summary>
        /// 获取密室之迹任务头像边框名
        /// </summary>
        /// <param name="quality">英雄品质 用于显示灰颜色</param>
        /// <returns></returns>
        public string GetMazeMissionQualitySideName(int quality)
        {
            string sprName = "UINweDnfFarme";
            // -1 selects the gray frame; any other value is appended, so quality 4 gives
            // "UINweDnfFarme4".
            if (quality == -1)
            {
                return "UINweDnfFarmeGray";
            }
            return string.Format("{0}{1}", sprName, quality);
        }
        #endregion

        #region ===========================================对话框 ====================================
        /// <summary>
        /// 显示报错信息
        /// </summary>
        /// <param name="errorId"></param>
        /// <param name="param">附加参数</param>
        public void ShowUIErrorInfo(int errorId, string param = "")
        {
            // No UI is shown directly. The error id and optional parameter are packed into a
            // Client-type error operation and sent to the Data target as operation 186; whatever
            // handles that operation does the display.
            LJDtError.OPError opArg = new LJDtError.OPError();
            opArg.ErrorId = errorId;
            opArg.ErrorType = LJDtError.TypeEnum.Client;
            opArg.param = param;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(186, opArg));
        }

        public void ShowTipInfo(string str)
        {
            // Uses the same operation 186 as ShowUIErrorInfo, but with ClientStr type and the text
            // carried in param; ErrorId is left at its default.
            LJDtError.OPError opArg = new LJDtError.OPError();
            opArg.ErrorType = LJDtError.TypeEnum.ClientStr;
            opArg.param = str;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(186, opArg));
        }

        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="messge">对话框提示语</param>
        /// <param name="okStr">确定按钮显示的字符串</param>
        /// <param name="cancelStr">关闭按钮显示的字符串</param>
        /// <param name="style">对话框风格</param>
        /// <param name="cb">回调</param>
        public void ShowUIDialog(string messge, string okStr = "", string cancelStr = "", DialogStyle style = DialogStyle.CLOSE, LJUIData.UICallBack cb = null, bool isAutoClose = false)
        {
            // All options go into the shared LJUIDataDialog singleton before the show message,
            // which carries only the panel id and flags. The dialog can only learn the text and
            // callback from that singleton, so a second call overwrites the first call's values.
            LJUIDataDialog.Instance.info = messge;
            LJUIDataDialog.Instance.Style = style;
            LJUIDataDialog.Instance.callBack = cb;
            LJUIDataDialog.Instance.CancelStr = cancelStr;
            LJUIDataDialog.Instance.OKStr = okStr;
            LJUIDataDialog.Instance.IsAutoClose = isAutoClose;
            LJMsgUIShow.MsgArg msgDialog = new LJMsgUIShow.MsgArg();
            // The dialog opens as panel 17, modal and not closed automatically.
            msgDialog.IsModel = true;
            msgDialog.IsCloseAuto = false;

            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(17, msgDialog));
        }

        /// <summary>
        /// 显示对话框 带YES/NO文字
        /// </summary>
        /// <param name="msg">对话框提示语</param>
        /// <param name="yes">确定按钮显示的字符串</param>
        /// <param name="no">关闭按钮显示的字符串</param>
        /// <param name="cb">回调</param>
        public void ShowUIDialogYesNo(string msg, string yes, string no, LJUIData.UICallBack cb = null)
        {
            // Always OK_CLOSE style. Unlike ShowUIDialog this does not set IsAutoClose, so that
            // flag keeps whatever value the previous dialog call left in LJUIDataDialog.
            LJUIDataDialog.Instance.info = msg;
            LJUIDataDialog.Instance.Style = DialogStyle.OK_CLOSE;
            LJUIDataDialog.Instance.callBack = cb;
            LJUIDataDialog.Instance.OKStr = yes;
            LJUIDataDialog.Instance.CancelStr = no;
            LJMsgUIShow.MsgArg msgDialog = new LJMsgUIShow.MsgArg();
            msgDialog.IsModel = true;
            msgDialog.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(17, msgDialog));
        }

        /// <summary>
        /// 显示对话框 只带YES和NO按钮 文字图片上已经包含
        /// </summary>
        /// <param name="callback">点击的回调</param>
        public void ShowUIDialogTileYesNo(LJUIData.UICallBack callback = null)
        {
            // Clears message and button texts and opens panel 188 instead of 17. Like
            // ShowUIDialogYesNo, it leaves IsAutoClose as the last caller set it.
            LJUIDataDialog.Instance.info = string.Empty;
            LJUIDataDialog.Instance.Style = DialogStyle.OK_CLOSE;
            LJUIDataDialog.Instance.callBack = callback;
            LJUIDataDialog.Instance.OKStr = string.Empty;
            LJUIDataDialog.Instance.CancelStr = string.Empty;
            LJMsgUIShow.MsgArg msgDialog = new LJMsgUIShow.MsgArg();
            msgDialog.IsModel = true;
            msgDialog.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(188, msgDialog));
        }
        #endregion
        #region ========================工具方法=============================
        /// <summary>
        /// 递归 查找transform的某子物体
        /// </summary>
        /// <param name="name">子物体名字</param>
        /// <param name="root">开始查找transform</param>
        /// <returns></returns>
        public Transform FindChild(string name, Transform root, bool active = false)
        {
            // Depth-first search that tests the root first, then each child in sibling order, and
            // goes into a child's subtree before moving to the next sibling. It returns the first
            // match and null for a null root or no match.
            Transform findChild = root;

            if (findChild != null)
            {
                // string.CompareTo uses culture-sensitive comparison, not the ordinal comparison
                // that == uses.
                if (findChild.name.CompareTo(name) == 0)
                {
                    // With active set, an inactive root returns null without looking at its
                    // children, even when a matching child exists.
                    if (active && !(findChild.gameObject.activeSelf)) return null;
                    else return findChild;
                }
                else
                {
                    foreach (Transform item in findChild.transform)
                    {
                        // With active set, an inactive child is skipped together with its whole
                        // subtree. Children use activeInHierarchy, while the root uses activeSelf.
                        if ((active && item != null && !(item.gameObject.activeInHierarchy)))
                            continue;
                        if (item != null && item.name.CompareTo(name) == 0)
                        {
                            return item;
                        }
                        Transform result = null;
                        // The search only goes down into children that have children. The
                        // recursive call tests that child's name again, and that test has already
                        // failed here.
                        if (item != null && item.childCount != 0)
                        {
                            result = FindChild(name, item, active);
                        }
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            return null;
        }




        /// <summary>
        /// 获取中文关键字动态替换字符串
        /// </summary>
        /// <param name="keyWord">关键字</param>
        /// <param name="fillWord">填充字符串</param>
        /// <returns></returns>
        public string GetString(string keyWord, params string[] fillWord)
        {
            // The single-argument GetString runs first, so Time# markers are already replaced
            // before fillWord values fill {0}, {1} and so on. For an unknown key the key itself is
            // the format string. string.Format throws FormatException when the text uses more
            // placeholders than were supplied.
            string str = GetString(keyWord);
            string result = string.Empty;
            result = string.Format(str, fillWord);
            return result;
        }


        /// <summary>
        /// 获取倒计时时间转换为XX:XX:XX形式
        /// </summary>
        /// <param name="span"></param>
        /// <returns></returns>
        public string GetCountDownTime(TimeSpan span, bool showHours = true)
        {
            // Days are folded into the hour field, so 1 day 2 h 3 min 4 s gives "26:03:04". D2
            // only sets a minimum width of two digits and never cuts digits off.
            string str = string.Empty;
            if (showHours)
            {
                str = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours + span.Days * 24, span.Minutes, span.Seconds);
            }
            else
            {
                // Without hours, everything above seconds becomes minutes: the same span gives (2
                // + 24) * 60 + 3 = 1563, so the text is "1563:04".
                str = string.Format("{0:D2}:{1:D2}", (span.Hours + span.Days * 24) * 60 + span.Minutes, span.Seconds);
            }
            return str;
        }

        public string GetCountDownTimeWithoutSeconds(TimeSpan span)
        {
            // Produces the same HH:MM:SS text as GetCountDownTime with showHours true, seconds
            // included; 1 day 0 h 5 min 9 s gives "24:05:09".
            string str = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours + span.Days * 24, span.Minutes, span.Seconds);
            return str;
        }

        /// <summary>
        /// 获取货币对应的Icon
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>资源名</returns>
        public string GetMoneyIconByType(LJDropDownEnum type)
        {
            // Diamond and Diamond2 share a sprite. This overload also covers AllianceCoin, which
            // the LJDropDownEnum version of GetMoneySpriteName does not. Unlisted types return an
            // empty string.
            switch (type)
            {
                case LJDropDownEnum.Gold:
                    return "UINewIconMoney";
                case LJDropDownEnum.Diamond:
                    return "UINewIconDiamond";
                case LJDropDownEnum.DragonCoin:
                    return "UINewIconExpedition";
                case LJDropDownEnum.RacePoint:
                    return "UINewIconArena";
                case LJDropDownEnum.XDL:
                    return "UINewIconStrength";
                case LJDropDownEnum.CharExp:
                    return "UINewIconEXP";
                case LJDropDownEnum.Diamond2:
                    return "UINewIconDiamond";
                case LJDropDownEnum.MysticCastleCoin:
                    return "UINewIconRuinMoney";
                case LJDropDownEnum.AllianceCoin:
                    return "LJUINewIconAllianceCoin";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 通过道具ID获取Icon信息
        /// </summary>
        /// <param name="itemId">道具Id</param>
        /// <returns></returns>
        public int GetIconIDByItemID(int itemId)
        {
            // All three tables are queried before any test, so all three must have arrived. When
            // an id is present in more than one table, the item table wins, then equipment, then
            // heroes; -1 means no table has the id.
            int iconId = -1;
            LJDtPItemTab _tabItem = _cfgItem.GetTab(itemId) as LJDtPItemTab;
            LJDtEquipTab _tabEquip = _cfgEquip.GetTab(itemId) as LJDtEquipTab;
            LJDtHeroTab _tabheroTab = _cfgHero.GetTab(itemId) as LJDtHeroTab;
            if (_tabItem != null) iconId = _tabItem.IconResId;
            else if (_tabEquip != null) iconId = _tabEquip.IconResId;
            else if (_tabheroTab != null) iconId = _tabheroTab.IconResId;
            return iconId;
        }

        public byte GetQualityByItemID(int itemID)
        {
            // Only the item and equipment tables are consulted, with the item table first; hero
            // ids and unknown ids return 0.
            byte quality = 0;
            LJDtPItemTab _tabItem = _cfgItem.GetTab(itemID) as LJDtPItemTab;
            LJDtEquipTab _tabEquip = _cfgEquip.GetTab(itemID) as LJDtEquipTab;
            if (_tabItem != null) quality = _tabItem.Quality;
            else if (_tabEquip != null) quality = _tabEquip.Quality;
            return quality;
        }
        /// <summary>
        /// 通过道具ID获取Name
        /// </summary>
        /// <param name="itemID">道具Id</param>
        /// <returns></returns>
        public string GetNameByItemID(int itemID)
        {
            // Item table first, then equipment; hero ids and unknown ids give an empty string.
            string name = string.Empty;
            LJDtPItemTab _tabItem = _cfgItem.GetTab(itemID) as LJDtPItemTab;
            LJDtEquipTab _tabEquip = _cfgEquip.GetTab(itemID) as LJDtEquipTab;
            if (_tabItem != null) name = _tabItem.Name;
            else if (_tabEquip != null) name = _tabEquip.Name;
            return name;
        }

        /// <summary>
        /// 获取货币类型对应的名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetMoneyNameByType(LJDropDownEnum type)
        {
            // Names come from GetString, so they are localized and Time#-converted; Diamond2
            // reuses the Diamonds key. AllianceCoin and other unlisted types return an empty
            // string.
            switch (type)
            {

                case MercenarySoldier2.Protocols.LJDropDownEnum.Gold:
                    return GetString("Gold");
                case MercenarySoldier2.Protocols.LJDropDownEnum.Diamond:
                case MercenarySoldier2.Protocols.LJDropDownEnum.Diamond2://钻石2=钻石
                    return GetString("Diamonds");
                case MercenarySoldier2.Protocols.LJDropDownEnum.DragonCoin:
                    return GetString("JehadGold");
                case MercenarySoldier2.Protocols.LJDropDownEnum.XDL:
                    return GetString("PhyGold");
                case MercenarySoldier2.Protocols.LJDropDownEnum.CharExp:
                    return GetString("ArmyExp");
                case MercenarySoldier2.Protocols.LJDropDownEnum.RacePoint:
                    return GetString("WarGold");
                case MercenarySoldier2.Protocols.LJDropDownEnum.MysticCastleCoin:
                    return GetString("MazeGold");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取货币类型对应的Icon的Id
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetMoneyIconIDByType(LJDropDownEnum type)
        {
            // Fixed icon resource ids per currency, with Diamond2 sharing Diamond's id. Unlisted
            // types, AllianceCoin among them, return 0.
            switch (type)
            {
                case LJDropDownEnum.Gold:
                    return 159732;
                case LJDropDownEnum.Diamond:
                case LJDropDownEnum.Diamond2://钻石2=钻石
                    return 159731;
                case LJDropDownEnum.DragonCoin:
                    return 159735;
                case LJDropDownEnum.XDL:
                    return 159733;
                case LJDropDownEnum.CharExp:
                    return 159734;
                case LJDropDownEnum.RacePoint:
                    return 159736;
                case LJDropDownEnum.MysticCastleCoin:
                    return 159737;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 通过货币类型 获取对应的货币Sprite的名称
        /// </summary>
        /// <param name="type">货币类型</param>
        /// <returns></returns>
        public string GetMoneySpriteName(LJDropDownEnum type)
        {
            // Covers seven currencies. Diamond2 and AllianceCoin fall through to an empty string
            // here, while GetMoneyIconByType maps both.
            if (type == LJDropDownEnum.Gold)
            {
                return "UINewIconMoney";
            }
            else if (type == LJDropDownEnum.Diamond)
            {
                return "UINewIconDiamond";
            }
            else if (type == LJDropDownEnum.XDL)
            {
                return "UINewIconStrength";
            }
            else if (type == LJDropDownEnum.DragonCoin)
            {
                return "UINewIconExpedition";
            }
            else if (type == LJDropDownEnum.RacePoint)
            {
                return "UINewIconArena";
            }
            else if (type == LJDropDownEnum.CharExp)
            {
                return "UINewIconEXP";
            }
            else if (type == LJDropDownEnum.MysticCastleCoin)
            {
                return "UINewIconRuinMoney";
            }
            else return string.Empty;
        }


        /// <summary>
        /// 通过货币类型 获取对应的货币Sprite的名称
        /// </summary>
        /// <param name="type">货币类型</param>
        /// <returns></returns>
        public string GetMoneySpriteName(LJMoneyTypeEnum type)
        {
            // All four diamond variants share one sprite. This overload takes LJMoneyTypeEnum, so
            // it is a separate mapping from the LJDropDownEnum one above.
            if (type == LJMoneyTypeEnum.Diamond)
            {
                return "UINewIconDiamond";
            }
            else if (type == LJMoneyTypeEnum.DiamondTotal)
            {
                return "UINewIconDiamond";
            }
            else if (type == LJMoneyTypeEnum.Diamond1)
            {
                return "UINewIconDiamond";
            }
            else if (type == LJMoneyTypeEnum.Diamond2)
            {
                return "UINewIconDiamond";
            }
            else if (type == LJMoneyTypeEnum.Gold)
            {
                return "UINewIconMoney";
            }
            else if (type == LJMoneyTypeEnum.DragonCoin)
            {
                return "UINewIconExpedition";
            }
            else if (type == LJMoneyTypeEnum.RacePoint)
            {
                return "UINewIconArena";
            }
            else if (type == LJMoneyTypeEnum.XDL)
            {
                return "UINewIconStrength";
            }
            else if (type == LJMoneyTypeEnum.MysticCastleCoin)
            {
                return "UINewIconRuinMoney";
            }
            else if (type == LJMoneyTypeEnum.AllianceCoin)
            {
                return "LJUINewIconAllianceCoin";
            }
            else return string.Empty;
        }

        /// <summary>
        /// 获取全局变量表单
        /// </summary>
        /// <returns></returns>
        public LJDtGameMasterTab GetGameMasterTab()
        {
            // Unlike the GameMaster-derived properties, this reads row 0 live each time and
            // returns null before the table arrives.
            if (gameMaster != null)
            {
                return gameMaster.GetTab(0) as LJDtGameMasterTab;
            }
            return null;
        }
        /// <summary>
        /// 根据道具id获取道具表单
        /// </summary>
        /// <param name="key">Id</param>
        /// <returns></returns>
        public LJDtPItemTab GetItemTab(int key)
        {
            // An unknown id returns null, but _cfgItem itself is used without a check, so the item
            // table must already have arrived. GetEquipTab and GetHeroTab below follow the same
            // pattern with their own tables.
            LJDtPItemTab tabItemInfo = _cfgItem.GetTab(key) as LJDtPItemTab;
            if (tabItemInfo == null)
            {
                return null;
            }
            return tabItemInfo;
        }
        /// <summary>
        /// 根据id获取道具装备表单
        /// </summary>
        /// <param name="key">Id</param>
        /// <returns></returns>
        public LJDtEquipTab GetEquipTab(int key)
        {
            LJDtEquipTab tabEquipTab = _cfgEquip.GetTab(key) as LJDtEquipTab;
            if (tabEquipTab == null)
            {
                return null;
            }
            return tabEquipTab;
        }
        /// <summary>
        /// 根据id获取英雄信息
        /// </summary>
        /// <param name="key">Id</param>
        /// <returns></returns>
        public LJDtHeroTab GetHeroTab(int key)
        {
            LJDtHeroTab tabHeroTab = _cfgHero.GetTab(key) as LJDtHeroTab;
            if (tabHeroTab == null)
            {
                return null;
            }
            return tabHeroTab;
        }

        /// <summary>
        /// 获取英雄升级信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LJDtHeroLevelTab GetHeroLevelTab(int key)
        {
            // Same pattern: no check on the hero level table itself, and null for an unknown key.
            LJDtHeroLevelTab tabHeroLevel = _cfgHeroLevel.GetTab(key) as LJDtHeroLevelTab;
            return tabHeroLevel;
        }
        public LJDtPCharLevelSettingTab GetCharLevelSettingTab(int key)
        {
            // Needs the character level table to have arrived; an unknown level returns null.
            LJDtPCharLevelSettingTab tabLeval = _charLevelCfg.GetTab(key) as LJDtPCharLevelSettingTab;
            if (tabLeval == null)
            {
                return null;
            }
            return tabLeval;
        }

        /// <summary>
        /// 获取联盟基本配置
        /// </summary>
        /// <returns></returns>
        public LJDtAllianceMasterTab GetAllianceMasterTab()
        {
            // Row 0 holds the alliance settings; OnQueryOk calls this right after storing the
            // table.
            LJDtAllianceMasterTab tabALlianceMaster = _allianceMasterCfg.GetTab(0) as LJDtAllianceMasterTab;
            if (tabALlianceMaster == null)
            {
                return null;
            }
            return tabALlianceMaster;
        }

        /// <summary>
        /// 获取签到信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LJDtSignTab GetSignTab(int key)
        {
            LJDtSignTab tabSign = _signCfg.GetTab(key) as LJDtSignTab;
            if (tabSign == null)
            {
                return null;
            }
            return tabSign;
        }

        /// <summary>
        /// 取界面字典中 界面对应的Id
        /// </summary>
        /// <param name="id">界面Id</param>
        /// <returns></returns>
        public LJDtUITab GetUITab(int id)
        {
            // Needs the UI table to have arrived; an unknown panel id returns null.
            LJDtUITab tab = uiCfg.GetTab(id) as LJDtUITab;
            if (tab != null)
                return tab;
            return null;
        }
        /// <summary>
        /// 获取vip信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LJDtVipTab GetVipTab(int key)
        {
            // Needs the VIP table to have arrived; an unknown key returns null.
            return _vipCfg.GetTab(key) as LJDtVipTab;
        }
        /// <summary>
        /// 获取英雄表
        /// </summary>
        /// <returns></returns>
        public LJDtHeroCfg GetHeroCfg()
        {
            // This and the table getters below hand back the stored table object itself, or null
            // before its answer arrives.
            return _cfgHero;
        }
        /// <summary>
        /// LJDtTaskDailyCfg
        /// </summary>
        /// <returns></returns>
        public LJDtTaskDailyCfg GetTaskDailyCfg()
        {
            return _taskDailyCfg;
        }
        /// <summary>
        /// 装备表
        /// </summary>
        /// <returns></returns>
        public LJDtEquipCfg GetEquipCfg()
        {
            return _cfgEquip;
        }
        /// <summary>
        /// 物品表
        /// </summary>
        /// <returns></returns>
        public LJDtPItemCfg GetItemCfg()
        {
            return _cfgItem;
        }
        /// <summary>
        /// 密室表
        /// </summary>
        /// <returns></returns>
        public LJDtMysticCastleCfg GetMysticCastleCfg()
        {
            return mysticCastleCfg;
        }
        /// <summary>
        /// 获取常量配置
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LJDtPNumberSettingTab GetNumberSettingTab(int key)
        {
            // No null check on numCfg, unlike GetAttachMagicInfoByCurExp, so the number table must
            // already have arrived.
            return numCfg.GetTab(key) as LJDtPNumberSettingTab;
        }
        /// <summary>
        /// 获取技能信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LJDtSkillTab GetHeroSkillTab(int key)
        {
            // Returns null while the skill table is missing or the key has no row.
            if (skillCfg != null)
            {
                return skillCfg.GetTab(key) as LJDtSkillTab;
            }
            return null;
        }
        /// <summary>
        /// 获取英雄头像
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetHeroIconId(int key)
        {
            // 159703 is the fallback icon id used when the hero is not found; GetEquipIconId and
            // GetDropIcon fall back to the same id.
            int Id = 159703;
            LJDtHeroTab tab = GetHeroTab(key);
            if (tab != null)
            {
                Id = tab.IconResId;
            }
            return Id;
        }

        /// <summary>
        /// 获取装备图标
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetEquipIconId(int key)
        {
            int Id = 159703;
            LJDtEquipTab tab = GetEquipTab(key);
            if (tab != null)
            {
                Id = tab.IconResId;
            }
            return Id;
        }

        /// <summary>
        /// 彩色底板
        /// </summary>
        /// <param name="quality"></param>
        public string GetHeroIconSideByQuality(Cymevel.Mercenary2.Data.QualityEnum quality)
        {
            // The enum's byte value is appended, so a quality with value 4 gives
            // "UINewIconHeroQuality4". The int overload below does the same without a cast.
            string str = "UINewIconHeroQuality" + (byte)quality;
            return str;
        }
        public string GetHeroIconSideByQuality(int quality)
        {
            string str = "UINewIconHeroQuality" + quality;
            return str;
        }
        public void SetHeroIconFakeSideByQuality(LJUIImage image, Cymevel.Mercenary2.Data.QualityEnum quality)
        {
            byte q = (byte)quality;
            // The image is hidden for 1 and for 2, 4, 7 and 11, the lowest value of each colour
            // band in GetQualityColorByQuality. Any other value, such as 5, selects the sprite
            // "LJUIIMage5" and shows it.
            if (q != 1 && q != 2 && q != 4 && q != 7 && q != 11)
            {
                image.SetSpriteByName("LJUIIMage" + q);
                image.SetVisible(true);
            }
            else
            {
                image.SetVisible(false);
            }
        }


        /// <summary>
        /// 获取英雄头像的底板图片名称
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public string GetHeroNameSideByQuality(Cymevel.Mercenary2.Data.QualityEnum quality)
        {
            string str = "UINewBgHero" + (byte)quality;
            return str;
        }
        /// <summary>
        /// 获取文字颜色
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public string GetQualityColorByQuality(Cymevel.Mercenary2.Data.QualityEnum quality)
        {
            // Colour bands by byte value: 2-3, 4-6, 7-10 and 11-15, plus White checked first.
            // Quality 8 gives "dc00ff". A value in none of them, such as 16, returns an empty
            // string.
            if (quality == Cymevel.Mercenary2.Data.QualityEnum.White)
            {
                return "ffffff";
            }
            else if ((byte)quality >= 4 && (byte)quality <= 6)
            {
                return "00caff";
            }
            else if ((byte)quality >= 2 && (byte)quality <= 3)
            {
                return "00ff37";
            }
            else if ((byte)quality >= 7 && (byte)quality <= 10)
            {
                return "dc00ff";
            }
            else if ((byte)quality >= 11 && (byte)quality <= 15)
            {
                return "ffae00";
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取物品掉落的物品图标 和 遮罩图标的Id
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="type"></param>
        /// <param name="iconId"></param>
        /// <param name="maskIconId"></param>
        public void GetDropIcon(int itemId, LJDropDownEnum type, out int iconId, out int maskIconId, out string name)
        {
            // Defaults are set first, so every out value is assigned on all paths. Currencies get
            // a fixed icon id and a localized name. Item, Equipment and Hero read their tables,
            // and a missing row keeps the defaults. Any other type keeps them as well.
            iconId = 159703;
            maskIconId = Instance.BagIconId;
            name = string.Empty;
            if (type == LJDropDownEnum.Diamond)
            {
                iconId = 159731;
                name = GetString("DiamondGold");
            }
            else if (type == LJDropDownEnum.Gold)
            {
                iconId = 159732;
                name = GetString("Gold");
            }
            else if (type == LJDropDownEnum.XDL)
            {
                iconId = 159733;
                name = GetString("PhyGold");
            }
            else if (type == LJDropDownEnum.AllianceCoin)//联盟
            {
                iconId = 159738;//联盟币
                name = GetString("AllianceCoin");
            }
            else if (type == LJDropDownEnum.CharExp)
            {
                iconId = 159734;
                name = GetString("ArmyExp");
            }
            else if (type == LJDropDownEnum.RacePoint)
            {
                iconId = 159735;
                name = GetString("WarGold");
            }
            else if (type == LJDropDownEnum.DragonCoin)
            {
                iconId = 159736;
                name = GetString("JehadGold");
            }
            else if (type == LJDropDownEnum.MysticCastleCoin)
            {
                iconId = 159737;
                name = GetString("MazeGold");
            }
            else if (type == LJDropDownEnum.Item)
            {
                LJDtPItemTab item = GetItemTab(itemId);
                if (item != null)
                {
                    // Only fragment items switch the mask to FragIconId; every other drop keeps
                    // BagIconId.
                    LJItemTypeEnum typeTmp = (LJItemTypeEnum)item.Type;
                    if (typeTmp == LJItemTypeEnum.Frag || typeTmp == LJItemTypeEnum.HeroFrag)
                    {
                        maskIconId = Instance.FragIconId;
                    }
                    iconId = item.IconResId;
                    name = item.Name;
                }
            }
            else if (type == LJDropDownEnum.Equipment)
            {
                LJDtEquipTab item = GetEquipTab(itemId);
                if (item != null)
                {
                    iconId = item.IconResId;
                    name = item.Name;
                }
            }
            else if (type == LJDropDownEnum.Hero)
            {
                LJDtHeroTab item = GetHeroTab(itemId);
                if (item != null)
                {
                    iconId = item.IconResId;
                    name = item.Name;
                }
            }
        }
        /// <summary>
        /// 获取物品掉落的背景框名称
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="type"></param>
        /// <param name="qualityName"></param>
        public void GetDropQuality(int itemId, LJDropDownEnum type, out string qualityName)
        {
            // The default is the quality-1 frame. Only Item and Equipment with a found row change
            // it; currencies, heroes and missing rows keep the default.
            qualityName = "UINewIconItemSide1";
            if (type == LJDropDownEnum.Item)
            {
                LJDtPItemTab item = GetItemTab(itemId);
                if (item != null)
                {
                    qualityName = GetItemBIconByQuality((LJItemTypeEnum)item.Type, item.Quality);
                }
            }
            else if (type == LJDropDownEnum.Equipment)
            {
                LJDtEquipTab item = GetEquipTab(itemId);
                if (item != null)
                {
                    qualityName = GetItemBIconByQuality(LJItemTypeEnum.Equip, item.Quality);
                }
            }

        }
        /// <summary>
        /// 对外部使用 获取道具的镶嵌道具合成公式
        /// </summary>
        /// <param name="id">道具ID</param>
        /// <returns>Key物品ID,Value数量</returns>
        public Dictionary<int, ushort> GetItemMergeFormula(int id)
        {
            // An id found in both tables returns the equipment formula. Null means the id is in
            // neither; the returned object is the row's own MergeFormula dictionary.
            Dictionary<int, ushort> dic = null;
            LJDtEquipTab tabEquip = GetEquipTab(id);
            LJDtPItemTab tabItem = GetItemTab(id);
            if (tabEquip != null)
            {
                dic = tabEquip.MergeFormula;
            }
            else if (tabItem != null)
            {
                dic = tabItem.MergeFormula;
            }
            return dic;
        }

        /// <summary>
        /// Equipment is checked first and always reports Equip; otherwise the item row's own type
        /// is cast, and unknown ids give None.
        /// </summary>
        public LJItemTypeEnum GetItemTypeById(int itemId)
        {
            LJDtEquipTab tabEquip = GetEquipTab(itemId);
            if (tabEquip != null)
            {
                return LJItemTypeEnum.Equip;
            }
            LJDtPItemTab tabItem = GetItemTab(itemId);
            if (tabItem != null)
            {
                return (LJItemTypeEnum)tabItem.Type;
            }
            return MercenarySoldier2.Protocols.LJItemTypeEnum.None;
        }

        /// <summary>
        /// 保留一位小数 整数则不显示小数
        /// </summary>
        /// <param name="num"></param>
        /// <param name="minVal">显示最小值</param>
        /// <returns></returns>
        public string GetFloatPotOne(float num, float minVal = 0f)
        {
            // Zero returns an empty string, not "0". Whole numbers print without decimals, so 2.0
            // gives "2". Others round to one decimal, so 2.34 gives "2.3".
            string str = string.Empty;
            if (num == 0)
            {
                return str;
            }
            // For values between -1 and 1, (int)num is 0 and the float remainder is NaN. NaN != 0
            // is true, so such values take the rounding branch.
            if (num % (int)num != 0)
            {
                float tmp = (float)Math.Round(num, 1);
                // minVal only applies to fractional values: 0.04 with minVal 0.1 rounds to 0, then
                // becomes 0.1, so the result is "0.1". ToString uses the current culture's decimal
                // separator.
                tmp = Mathf.Max(tmp, minVal);
                str = tmp.ToString();
            }
            else
            {
                str = ((int)num).ToString();
            }
            return str;
        }

        /// <summary>
        /// 发送消息给剧情管理器 自己使用 大部分剧情是固定的
        /// </summary>
        /// <param name="triggerType">状态类型</param>
        /// <param name="val">值</param>
        public void SendMsgToStoryManager(StoryTriggerType triggerType, int val)
        {
            //发送剧情
            StoryTriggerMsgArg arg = new StoryTriggerMsgArg();
            arg.trigerType = triggerType;
            arg.trigerValue = val;

            // A trigger type and value go to the Story target; the overload below starts a story
            // by id instead.
            LJGame.Instance.SendMessage(this, MsgTarget.Story, new LJMsgStoryTtigger(arg));
        }
        /// <summary>
        /// 发送消息给剧情管理器 根据剧情Id
        /// </summary>
        /// <param name="storyId"></param>
        public void SendMsgToStoryManager(int storyId)
        {
            // Sends a start request for one story id to the Story target.
            LJGame.Instance.SendMessage(this, MsgTarget.Story, new LJMsgStoryStart(storyId));
        }

        /// <summary>
        /// 发送消息给新手引导管理器
        /// </summary>
        /// <param name="triggerType"></param>
        /// <param name="val"></param>
        public void SendMsgToGuideManager(GuideTriggerType triggerType, string val)
        {
            GuideTriggerMsgArg arg = new GuideTriggerMsgArg();
            arg.trigerType = triggerType;
            arg.trigerValue = val;
            // The guide trigger value is a string, unlike the int value of the story trigger.
            LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuideTtigger(arg));
        }
        /// <summary>
        /// 发送消息给新手引导管理器 根据Id
        /// </summary>
        /// <param name="guideId"></param>
        public void SendMsgToGuideManager(int guideId)
        {
            // Sends a start request for one guide id to the Guide target.
            LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuideStart(guideId));
        }
        #endregion
        #region ========================================界面的显示隐藏相关=====================================

        /// <summary>
        ////// 显示指定界面           
        /// </summary>
        /// <param name="id">界面对应的Id</param>
        /// <param name="isModel">是否模态</param>
        /// <param name="isCloseAuto">是否自动关闭</param>
        /// <param name="isShowBlurBg">是否显示背景图</param>
        public void ShowPanel(byte id, bool isModel = true, bool isCloseAuto = false, bool isShowBlurBg = false)
        {
            // Panel ids are bytes, so only 0 to 255 can be passed. The flags travel in the
            // message; nothing is stored here.
            LJMsgUIShow.MsgArg msgProCharBg = new LJMsgUIShow.MsgArg();
            msgProCharBg.IsModel = isModel;
            msgProCharBg.IsCloseAuto = isCloseAuto;
            msgProCharBg.IsShowBlurBg = isShowBlurBg;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(id, msgProCharBg));
        }

        /// <summary>
        /// 隐藏指定界面 id界面ID
        /// </summary>
        /// <param name="id">ID</param>
        public void HidePanel(byte id)
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(id));
        }
        /// <summary>
        /// 禁用UI
        /// </summary>
        public void DisableUI()
        {
            // DisableUI and EnableUI differ only in the first constructor argument; the second is
            // false in both.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
        }

        /// <summary>
        /// 启用UI
        /// </summary>
        public void EnableUI()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
        }
        #endregion
        #region ========================================public=====================================
        /// <summary>
        /// 获取掉落物品的类型 Icon 遮罩 等
        /// </summary>
        /// <param name="dropBagId">关卡相关的掉落包Id</param>
        /// <returns></returns>
        public List<LJDropItem> GetDropItems(int dropBagId)
        {
            // ShowList holds comma-separated entries of the form itemId|dropType|count. "1001|7|2"
            // gives itemId 1001, DropType (LJDropDownEnum)7 and itemNum 2. An unknown bag id
            // returns an empty list, but the drop bag table itself must have arrived.
            List<LJDropItem> list = new List<LJDropItem>();
            LJDtDropBagTab tabDropBag = _cfgDropBag.GetTab(dropBagId) as LJDtDropBagTab;
            if (tabDropBag != null)
            {
                string dropStr = tabDropBag.ShowList;
                // An empty ShowList still splits into one empty entry, which then fails at str[1].
                // Every entry therefore needs three '|' parts.
                string[] dropStrs = dropStr.Split(new char[] { ',' });
                for (int i = 0; i < dropStrs.Length; i++)
                {
                    LJDropItem dropItem = new LJDropItem();
                    string[] str = dropStrs[i].Split(new char[] { '|' });
                    // The drop type is the second part even though the item id is written first;
                    // Convert.ToInt32 throws FormatException on non-numeric parts.
                    dropItem.DropType = (LJDropDownEnum)Convert.ToInt32(str[1]);
                    dropItem.itemId = Convert.ToInt32(str[0]);
                    dropItem.itemNum = Convert.ToInt32(str[2]);

                    int iconId;
                    int iconMaskId;
                    string name;
                    // Icon, mask, name and frame come from the same helpers used elsewhere, so
                    // entries whose row is missing keep those helpers' defaults.
                    GetDropIcon(dropItem.itemId, dropItem.DropType, out iconId, out iconMaskId, out name);
                    dropItem.itemIcon = iconId;
                    dropItem.itemMaskIcon = iconMaskId;
                    dropItem.itemName = name;

                    string quaName;
                    GetDropQuality(dropItem.itemId, dropItem.DropType, out quaName);
                    dropItem.itemQualityName = quaName;

                    list.Add(dropItem);
                }
            }
            return list;
        }
        /// <summary>
        /// Plain data holder filled by GetDropItems, one instance per ShowList entry.
        /// </summary>
        public class LJDropItem
        {
            public LJDropDownEnum DropType;
            public int itemId;
            public int itemNum;
            public int itemIcon;
            public int itemMaskIcon;
            public string itemName;
            public string itemQualityName;
        }
        /// <summary>
        /// 根据msgId 或 类型 提取功能提示
        /// </summary>
        /// <param name="keyWork"></param>
        public void ShowFunctionTips(string keyWork)
        {
            // Both ShowFunctionTips overloads send operation 194 to the Data target; this one
            // fills keyWord and the other fills type.
            LJDtFunctionTips.OPFunctionTips arg = new LJDtFunctionTips.OPFunctionTips();
            arg.keyWord = keyWork;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(194, arg));
        }


        /// <summary>
        /// 根据msgId 或 类型 提取功能提示
        /// </summary>
        /// <param name="type"></param>
        public void ShowFunctionTips(LJFunTypeEnum type)
        {
            LJDtFunctionTips.OPFunctionTips arg = new LJDtFunctionTips.OPFunctionTips();
            arg.type = type;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(194, arg));
        }

        /// <summary>
        /// Truncates toward negative infinity to d decimals: 3.14159 with d 2 gives 314.159,
        /// floored to 314, so 3.14. -1.234 with d 1 floors -12.34 to -13, giving -1.3. The final
        /// Math.Round trims float-to-double noise.
        /// </summary>
        public static double Truncation(float fvalue, int d)
        {
            float tmp = fvalue * Mathf.Pow(10, d);
            int tmp2 = Mathf.FloorToInt(tmp);
            double resultTmp = tmp2 / Mathf.Pow(10, d);
            return Math.Round(resultTmp, d);
        }
        #endregion
        /// <summary>
        /// UI背景全图
        /// </summary>
        /// <param name="backImage"></param>
        public void MakeFullBackImage(LJUIImage backImage)
        {
            // Scales the image so it covers the whole screen. Two fill factors are compared, and
            // the larger one is kept plus 15 units on each side. The image's current size is
            // truncated to int first.
            int width = (int)backImage.GetSize().x;
            int height = (int)backImage.GetSize().y;

            // rWidth is the standard width-to-height ratio and curWidth the screen's ratio; a
            // screen narrower than standard raises size by rWidth / curWidth.
            float rWidth = UICameraAdjustor.StanderWidth / UICameraAdjustor.StanderHeith;
            float curWidth = (float)Screen.width / (float)Screen.height;
            float size = 1;
            float curShowSize = 1;
            float sizeValue = 1;
            // Standard height times screen ratio is the screen width in UI units at standard
            // height. Dividing it by the image width gives the factor that fills the width, and
            // standard height over image height gives the one that fills the height.
            float curHeigth = UICameraAdjustor.StanderHeith * curWidth;
            if (curWidth < rWidth)
            {
                size = rWidth / curWidth;
            }
            curHeigth *= size;
            curShowSize = curHeigth / width;
            sizeValue = UICameraAdjustor.StanderHeith * size / height;
            // A 1000x500 image, standard height 600 and screen ratio 2 (with a standard ratio not
            // above 2) give size 1 and width 1200. Both factors are then 1.2, so the new size is
            // 1215 by 615.
            if (curShowSize > sizeValue)
            {
                backImage.SetSize(new Vector2(width * curShowSize + 15, height * curShowSize + 15));
            }
            else
            {
                backImage.SetSize(new Vector2(width * sizeValue + 15, height * sizeValue + 15));
            }
        }

        /// <summary>
        /// 根据当前经验获取附魔星级信息
        /// </summary>
        /// <param name="quality">品质</param>
        /// <param name="curExp">当前经验</param>
        /// <param name="curLeftExp">当前星级剩余经验</param>
        /// <param name="curStar">当前星级</param>
        /// <param name="curStarProPercent">当前星级属性百分比</param>
        /// <param name="curStarTotalExp">当前星级总经验</param>
        /// <returns>未满级返回true</returns>
        public bool GetAttachMagicInfoByCurExp(byte quality, int curExp, out int curLeftExp, out byte curStar, out float curStarProPercent, out int curStarTotalExp)
        {
            // Walks the EnhanceExp rows of the number-table row keyed by quality and adds up their
            // spans; the first star whose running total reaches curExp is the current star. It
            // reads numCfg directly rather than MagicTabInfo, so any quality with a row works.
            int tmpData = 0;
            byte star = 0;
            int lastTotalExp = 0;
            float lastPercent = 0f;
            if (numCfg != null)
            {
                LJDtPNumberSettingTab tab = numCfg.GetTab(quality) as LJDtPNumberSettingTab;
                if (tab != null)
                {
                    Dictionary<int, List<float>> dic = tab.EnhanceExp;
                    foreach (KeyValuePair<int, List<float>> item in dic)
                    {
                        List<float> list = item.Value;
                        // Rows 100/5 and 200/8 with curExp 150: star 1 totals 100, below 150; star
                        // 2 totals 300, enough. The result is star 2, 150 left, percent 8, span
                        // 200, returning true. curExp 0 stops at star 1 with 100 left.
                        star++;
                        tmpData += (int)list[0];
                        if (curExp <= tmpData)
                        {
                            curLeftExp = tmpData - curExp;
                            curStar = star;
                            curStarProPercent = list[1];
                            curStarTotalExp = (int)list[0];
                            // Landing exactly on the last star's total counts as maxed: curExp 300
                            // in the example gives star 2, 0 left, and false.
                            if (star == dic.Count && curLeftExp == 0)
                            {
                                return false;
                            }
                            return true;
                        }
                        lastTotalExp = (int)list[0];
                        lastPercent = list[1];
                    }
                    // curExp above the grand total reports the last star with the last row's span
                    // and percent, and returns false like the maxed case.
                    curLeftExp = 0;
                    curStar = star;
                    curStarTotalExp = lastTotalExp;
                    curStarProPercent = lastPercent;
                    return false;
                }
            }
            // With no number table or no row for the quality, star is 0 and percent is 1 rather
            // than 0, and the result is false.
            curLeftExp = 0;
            curStar = 0;
            curStarTotalExp = 0;
            curStarProPercent = 1f;
            return false;
        }

        /// <summary>
        /// 获取单个星级下属性值加成
        /// </summary>
        /// <param name="quality"></param>
        /// <param name="curExp"></param>
        /// <returns></returns>
        public float GetAttachMagicStar(byte quality, int curExp)
        {
            // Counts full stars reached, then adds half a star when curExp sits inside the
            // next star's range. Rows 100, 200 with curExp 150 give 1 + 0.5 = 1.5; curExp 300
            // gives 2.
            float curStar = 0f;
            EquipMagicInfo tabInfo = null;
            int tmpData = 0;
            // MagicTabInfo is null until the number table has arrived. A quality without an entry,
            // anything outside 2 to 5, gives 0 stars.
            if (MagicTabInfo.TryGetValue(quality, out tabInfo))
            {
                foreach (var item in tabInfo.TabInfo)
                {
                    tmpData += item.TotalExp;
                    if (curExp >= tmpData)
                    {
                        curStar++;
                    }
                    else
                    {
                        //判断计算半星
                        if (tmpData - item.TotalExp < curExp)
                        {
                            // The half star needs at least 1 point inside the next span: curExp 0
                            // with a first span of 100 gives 0, while curExp 1 gives 0.5.
                            curStar += 0.5f;
                        }
                        break;
                    }
                }
            }
            return curStar;
        }

        /// <summary>
        /// 获取单星级百分比数值
        /// </summary>
        /// <param name="quality"></param>
        /// <param name="star"></param>
        /// <returns></returns>
        public float GetAttachMagicPercent(byte quality, byte star)
        {
            EquipMagicInfo tabInfo = null;
            if (MagicTabInfo.TryGetValue(quality, out tabInfo))
            {
                // star is 1-based, so star 1 reads index 0. Star 0 or a star past the row count
                // throws ArgumentOutOfRangeException.
                return tabInfo.TabInfo[star - 1].Percent;
            }
            return 0f;
        }

        /// <summary>
        /// 计算魔力增加后属性
        /// </summary>
        /// <param name="quality"></param>
        /// <param name="curExp"></param>
        /// <param name="totalAddAttr"></param>
        /// <returns></returns>
        public float CalculateMagicAttrAdd(byte quality, int curExp, float totalAddAttr)
        {
            // Qualities 0 and 1 have no enchantment stars and get the full totalAddAttr. Higher
            // qualities get a sum: each completed star adds its percent of totalAddAttr, and the
            // current star adds its percent scaled by progress through its span.
            float result = 0f;
            if (quality > 1)
            {
                int leftCurExp = 0;
                byte starCur = 0;
                float starCurProPercent = 0;
                int starTotalExp = 0;
                bool isLevel = GetAttachMagicInfoByCurExp(quality, curExp, out leftCurExp, out starCur, out starCurProPercent, out starTotalExp);
                // A false result covers maxed, beyond-max and missing-table cases; all of them
                // return the full totalAddAttr unchanged.
                if (!isLevel)
                {
                    return totalAddAttr;
                }

                if (starCur > 1)
                {
                    // Completed-star percents come from MagicTabInfo, while the current star's
                    // percent comes from the number table through GetAttachMagicInfoByCurExp.
                    for (byte i = 1; i < starCur; i++)
                    {
                        float val = GetAttachMagicPercent(quality, i);
                        result += totalAddAttr * val / 100;
                    }
                }
                // With rows 100/5 and 200/8, curExp 150 and total 1000: star 1 adds 1000*5/100 =
                // 50. Star 2 is (200-150)/200 = 0.25 done, adding 1000*8*0.25/100 = 20, so the
                // result is 70.
                result += (totalAddAttr * starCurProPercent * ((starTotalExp - leftCurExp) / (float)starTotalExp)) / 100;
            }
            else
            {
                result = totalAddAttr;
            }
            return result;
        }

        /// <summary>
        /// 第一次截图用到的Quality
        /// </summary>
        /// <returns></returns>
        public List<int> GetMazeFirstQualityId()
        {
            // The scan only runs while the cached list is empty, so a table with only quality-1
            // rows is scanned again on every call. Ids are assumed to run from 1 to GetTabCount(),
            // and missing ids are skipped.
            if (MazeMissionFirstQualityId.Count == 0)
            {
                List<int> list = new List<int>();
                for (int i = 1; i <= mysticCastleCfg.GetTabCount(); i++)
                {
                    LJDtMysticCastleTab tabInfo = mysticCastleCfg.GetTab(i) as LJDtMysticCastleTab;
                    // The first row found for each quality other than 1 is kept: qualities 1, 2,
                    // 2, 3 at ids 1 to 4 give ids [2, 4].
                    if (tabInfo != null && !list.Contains(tabInfo.Quality) && tabInfo.Quality != 1)
                    {
                        list.Add(tabInfo.Quality);
                        MazeMissionFirstQualityId.Add((int)tabInfo.Id);
                    }
                }
                list.Clear();
                list = null;
            }
            return MazeMissionFirstQualityId;
        }

        /// <summary>
        /// 获取掉落提示
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetSpecialItemDropLocation(byte id)
        {
            // Returns a language key, not display text; 11, 12 and every other unlisted id give an
            // empty string.
            string str = string.Empty;
            switch (id)//平台商城界面 积分商店
            {
                case 1:
                    str = "CaseBuy";
                    break;
                case 2:
                    str = "ArenaGain";
                    break;
                case 3:
                    str = "ExpeditionGain";
                    break;
                case 4:
                    str = "ShopGain";
                    break;
                case 5:
                    str = "PassCaseAward";
                    break;
                case 6:
                    str = "SpecialShopGain";
                    break;
                case 7:
                    str = "ActivityGain";
                    break;
                case 8:
                    str = "PveGain";
                    break;
                case 9:
                    str = "MasterTaskGain";
                    break;
                case 10:
                    str = "OperateActivity";
                    break;
                case 13:
                    str = "SignAward";
                    break;
            }
            return str;
        }
        // 获取设备 Mac地址
        private static string phyAddress = string.Empty;
        public string getPhyAddress()
        {
            // A non-empty stored value is returned at once, so the interfaces are scanned only
            // while nothing usable is stored. The static field is rewritten on every call.
            phyAddress = string.Empty;
            phyAddress = PlayerPrefs.GetString(phyAddressPres);
            if (!string.IsNullOrEmpty(phyAddress))
                return phyAddress;

            // The first interface whose physical address has a non-empty string form is used,
            // following the order GetAllNetworkInterfaces returns.
            NetworkInterface[] nir = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nir)
            {
                System.Net.NetworkInformation.PhysicalAddress pa = adapter.GetPhysicalAddress();
                if (pa != null && !string.IsNullOrEmpty(pa.ToString()))
                {
                    phyAddress = pa.ToString();
                    break; //读到设备物理地址，跳出循环  
                }
            }
            // The value is stored even when empty; the next call then sees an empty string and
            // scans again.
            PlayerPrefs.SetString(phyAddressPres, phyAddress);
            return phyAddress;
        }

        #region 运营活动代码
        private string ReplaceTimeWithUtc(string raw)
        {
            // Each pass replaces the first "Time#hh:mm#" marker with a device-local clock time.
            // The loop ends once no "Time#" remains, since each replacement removes one marker.
            while (raw.Contains("Time#"))
            {
                int startIndex = raw.IndexOf("Time#");
                // The marker must be closed by a second '#'. Without it IndexOf returns -1,
                // Substring gets a negative length and throws. Text that DateTime.Parse cannot
                // read throws FormatException.
                int endIndex = raw.IndexOf('#', startIndex + 5);
                string hhMM = raw.Substring(startIndex + 5, endIndex - startIndex - 5);
                DateTime time = DateTime.Parse(hhMM);
                // offset is the device's current UTC offset. serverTime is the current UTC time
                // shifted by SERVER_TIME_ZONE hours, and its date is combined with the marker's
                // clock time.
                TimeSpan offset = DateTime.Now - DateTime.UtcNow;
                DateTime serverTime = DateTime.UtcNow.AddHours(SERVER_TIME_ZONE);
                DateTime newDT = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, time.Hour, time.Minute, time.Second);
                if (serverTime.Hour > time.Hour)
                {
                    newDT.AddDays(1);
                }

                // Subtracting SERVER_TIME_ZONE turns the server clock time into UTC, and adding
                // offset turns that into device time. With zone 1 on a UTC+8 device, "Time#20:00#"
                // gives 03:00.
                DateTime realSever = newDT - new TimeSpan(SERVER_TIME_ZONE, 0, 0) + offset;

                // Minutes above 50 round up to the next full hour, so 14:55 prints as "15:00".
                // Other times keep hour and minute as they are.
                string newTime = string.Format("{0:D2}:{1:D2}", realSever.Minute> 50 ? realSever.Hour + 1: realSever.Hour,realSever.Minute > 50 ? 0: realSever.Minute);
                raw = raw.Substring(0, startIndex) + newTime + raw.Substring(endIndex + 1);
            }
            return raw;
        }

        /// <summary>
        /// 填充label 语言表key  组文本字符串
        /// </summary>
        /// <param name="label"></param>
        /// <param name="keyWord"></param>
        /// <param name="appendStr"></param>
        public void FillLabelStyle(UILabel label, string keyWord, string appendStr = "", string rgbStr = "")
        {

            // A null label is left alone. An unknown key shows the raw key followed by appendStr,
            // with no formatting, Time# conversion or colour.
            if (label != null)
            {
                LJDtCLanguageCnTab lanTab = LJUIUtils.Instance.GetLanTab(keyWord);
                if (lanTab != null)
                {
                    // Style-configured labels take font, effect, spacing and size from the font
                    // row named by the language row's ExampleID. Other labels keep their own style
                    // and only get text.
                    if (label.isConfigStyle)
                    {

                        LJDtCFontsSettingTab settingTab = LJUIUtils.Instance.GetFontSetting(lanTab.ExampleID);
                        if (settingTab != null)
                        {
                            label.trueTypeFont = LJLanguageSetting.Instance.GetFontLibById(settingTab.FontID);
                            Vector2 outlineInfo = new Vector2(settingTab.OutlineInfo[0], settingTab.OutlineInfo[1]);
                            Vector2 shadowInfo = new Vector2(settingTab.ShadowInfo[0], settingTab.ShadowInfo[1]);
                            Vector2 fontSpacing = new Vector2(settingTab.FontSpacing[0], settingTab.FontSpacing[1]);
                            float fontSize = settingTab.FontSize;
                            // Outline wins when both outline and shadow are set. When both are
                            // zero the label's existing effect style is left unchanged.
                            if (outlineInfo != Vector2.zero) { label.effectStyle = UILabel.Effect.Outline; }
                            else if (shadowInfo != Vector2.zero) { label.effectStyle = UILabel.Effect.Shadow; }
                            label.spacingX = (int)fontSpacing.x;
                            label.spacingY = (int)fontSpacing.y;
                            label.fontSize = (int)fontSize;
                            string str = lanTab.KeyShow;
                            if (!string.IsNullOrEmpty(appendStr))
                            {
                                string[] appendStrings = appendStr.Split(',');
                                // This branch formats whenever "{0}" appears, without comparing
                                // the placeholder count to the parts. Text that also uses {1} with
                                // only one comma part throws FormatException.
                                if (lanTab.KeyShow.Contains("{0}"))
                                {
                                    str = string.Format(lanTab.KeyShow, appendStrings);
                                }
                                else
                                {
                                    // When the text has no placeholder, the comma parts are joined
                                    // with nothing between them and appended, so "a,b" becomes
                                    // "ab".
                                    appendStr = string.Concat(appendStrings);//使用欧时钟方法直接离开拼接
                                    str = lanTab.KeyShow + appendStr;
                                }
                            }
                            else
                            {
                                str = lanTab.KeyShow;
                            }
                            str = ReplaceTimeWithUtc(str);
                            if (string.IsNullOrEmpty(rgbStr))
                            {
                                label.text = str;
                            }
                            else
                            {
                                // The colour wraps the text after Time# conversion, so the markers
                                // are already replaced inside the coloured string.
                                label.text = UIUtils.MakeEncodeColorString(rgbStr, str);
                            }
                        }
                        else
                        {
                            // With no font row for ExampleID, the bare KeyShow is shown:
                            // appendStr, Time# conversion and rgbStr are all ignored.
                            label.text = lanTab.KeyShow;
                        }
                    }
                    else
                    {
                        string str = lanTab.KeyShow;
                        if (str.Contains("{0}"))
                        {
                            // Splitting on '{' counts placeholders: "A {0} B {1}" gives 3 parts,
                            // so 2 are expected. Formatting runs only when appendStr has exactly
                            // that many comma parts; otherwise the parts are joined and appended.
                            int formNumber = str.Split('{').Length;
                            string[] appendStrings = appendStr.Split(',');
                            if (formNumber - 1 != appendStrings.Length)
                            {
                                str += string.Concat(appendStrings);//使用欧时钟方法直接离开拼接
                            }
                            else
                                str = string.Format(str, appendStrings);
                        }
                        else
                        {
                            str += appendStr;
                        }

                        str = ReplaceTimeWithUtc(str);
                        if (!string.IsNullOrEmpty(rgbStr))
                        {
                            str = UIUtils.MakeEncodeColorString(rgbStr, str);
                        }
                        label.text = str;
                    }
                }
                else
                {
                    // Unknown keys fall back to showing the key text itself with appendStr
                    // attached.
                    label.text = keyWord + appendStr;
                }
            }
        }

        #endregion
        #region 新手引导
        public LJDtMissionTab GetMissionTab(int missionId)
        {
            // Returns null while the mission table has not arrived or when the id has no row.
            if (missionCfg != null)
            {
                return missionCfg.GetTab(missionId) as LJDtMissionTab;
            }
            return null;
        }
        #endregion


        /// <summary>
        /// 获取怪物组配置
        /// </summary>
        /// <param name="groupId">怪物组ID</param>
        /// <returns></returns>
        public LJDtMonsterTeamTab GetMonsterTeamTab(int groupId)
        {
            // This and GetMonsterTab return null before their table arrives or for unknown ids.
            if (monsterTeamCfg != null)
            {
                return monsterTeamCfg.GetTab(groupId) as LJDtMonsterTeamTab;
            }
            return null;
        }
        /// <summary>
        /// 获取怪物配置
        /// </summary>
        /// <param name="tabId"></param>
        /// <returns></returns>
        public LJDtMonsterTab GetMonsterTab(int tabId)
        {
            if (monsterCfg != null)
            {
                return monsterCfg.GetTab(tabId) as LJDtMonsterTab;
            }
            return null;
        }

        /// <summary>
        /// 转义符
        /// </summary>
        /// <param name="org"></param>
        /// <returns></returns>
        public string ConvertSpecialChar(string org)
        {
            // Turns the two-character sequences backslash-n, backslash-r and backslash-t into real
            // control characters; other backslash sequences stay as they are, and a null string
            // throws.
            return org.Replace(@"\n", "\n").Replace(@"\r", "\r").Replace(@"\t", "\t");
        }

        /// <summary>
        /// 每日首次显示运营活动界面
        /// </summary>
        public void CheckShowFirstTimeActivity()
        {
            // The panel opens once per calendar day of the year. The last-shown time is stored as
            // DateTime.Now.ToString() and read back with DateTime.Parse.
            bool isFirst = false;

            if (PlayerPrefs.HasKey("FirstShowActivity"))
            {
                string date = PlayerPrefs.GetString("FirstShowActivity");
                try
                {
                    // Only DayOfYear is compared, so any stored time from an earlier day opens the
                    // panel again.
                    DateTime oldTime = DateTime.Parse(date);
                    if (oldTime.DayOfYear != DateTime.Now.DayOfYear)
                    {
                        isFirst = true;
                    }
                }
                catch (Exception)
                {
                    // If the stored text cannot be parsed, the panel is not shown and the stored
                    // value stays, because it is only rewritten when isFirst is true.
                    isFirst = false;
                }
            }
            else
            {
                isFirst = true;
            }

            if (isFirst)
            {
                // The time is saved before the show message is sent, so a second call on the same
                // day does nothing. Panel 186 opens modal with a blurred background.
                PlayerPrefs.SetString("FirstShowActivity", DateTime.Now.ToString());
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                arg.IsShowBlurBg = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(186, arg));
            }
        }
    }
}
