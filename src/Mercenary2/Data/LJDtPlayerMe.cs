/*
 * Holds the signed-in player's own state on top of LJDtPlayer and defines the nested parameter
 * classes that carry its requests, responses and notices. Mails, PVE maps, bag items, daily fights
 * and boxes are stored in protected lists of LJPDt* types. Public properties hand out freshly
 * converted LJDt* lists, and lookup methods scan the stored lists in order. World-chat checks read
 * limits from the game master and VIP tables supplied by LJUIUtils. The notice properties push
 * every change they receive to the LJUIDataMain singleton, so reading them and the UI badge stay
 * in step. The nested classes derive from LJDtQueryParam or LJDtOperationParam and mostly just
 * carry a server result or a few request fields.
 */
using System;
using Cymevel.Mercenary2.Data.ProtectedData;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Only this class and subclasses can assign the members marked protected set, such as
    /// SignTimes, SkillPoint and the chat fields, so outside code can only read them.
    /// </summary>
    public class LJDtPlayerMe : LJDtPlayer
    {
        /// <summary>
        /// Starts at a fixed past default so it has a value before any sign-in data is stored.
        /// </summary>
        public System.DateTime LastSigninTime = new DateTime(1990, 10, 14);
        /// <summary>
        /// This field and SigninDouble start at -1, which sets them apart from any real count of
        /// zero or more until a value is stored.
        /// </summary>
        public int SigninTimes = -1;
        public int SigninDouble = -1;
        public int SignTimes { get; protected set; }
            
        public bool mIsNeedRequestChat = true;//如果需要申请默认收听的聊天频道


        public string GuideFinishList{get;set;}
        public string StoryFinishList{get;set;}
        /// <summary>
        /// Backing store for Mails; it stays null until filled, and every reader below handles null
        /// as "no data".
        /// </summary>
        protected List<LJPDtMail> mails;

        /// <summary>
        /// Each read builds a new list by casting every stored element, so callers never get null,
        /// and adding or removing items on the returned list leaves the stored list unchanged.
        /// </summary>
        public List<LJDtMail> Mails
        {
            get
            {
                return mails == null ? new List<LJDtMail>() : mails.ConvertAll(x => (LJDtMail)x);
            }
        }
        protected List<LJPDtPVEMap> pveMaps;

        public List<LJDtPVEMap> PVEMaps
        {
            get
            {
                return pveMaps == null ? new List<LJDtPVEMap>() : pveMaps.ConvertAll(x => (LJDtPVEMap)x);
            }
        }

        /// <summary>
        /// Scans the maps in order and returns IsPass of the first map whose Id matches; a null
        /// list or an id that is not present gives false.
        /// </summary>
        public bool CheckMapIsPass(int mapId)
        {
            if (pveMaps == null)
            {
                return false;
            }
            // With duplicate map ids, the first entry decides the result and later ones are never
            // checked.
            for (int i = 0; i < pveMaps.Count; i++)
            {

                if (mapId == pveMaps[i].Id)
                {
                    return pveMaps[i].IsPass;
                }
            }
            return false;
        }

        /// <summary>
        /// The readonly modifier fixes only the list reference, so its contents can still change;
        /// CheckMissionIsOpen reports true only for ids that have been added here.
        /// </summary>
        public readonly List<int> PassMission = new List<int>();

        public bool CheckMissionIsOpen(int missionId)
        {
            return PassMission.Contains(missionId);
        }

        /// <summary>
        /// Finds a mission by map id and then by mission id and returns the first match, or null
        /// when the map list is null or nothing matches.
        /// </summary>
        public LJDtMission GetMission(int mapId, int missionId)
        {
            if (pveMaps == null)
            {
                return null;
            }
            for (int i = 0; i < pveMaps.Count; i++)
            {
                if (mapId == pveMaps[i].Id)
                {
                    // If a map has the right id but lacks the mission, the outer loop keeps going,
                    // so a later map entry with the same id can still supply it.
                    for (int j = 0; j < pveMaps[i].Missions.Count; j++)
                    {
                        if (missionId == pveMaps[i].Missions[j].Id)
                        {
                            return pveMaps[i].Missions[j];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first map with a matching Id as an LJDtPVEMap, or null when the list is null
        /// or holds no such map.
        /// </summary>
        public LJDtPVEMap GetMap(int mapId)
        {
            if (pveMaps == null)
            {
                return null;
            }
            for (int i = 0; i < pveMaps.Count; i++)
            {
                if (mapId == pveMaps[i].Id)
                {
                    return pveMaps[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Passes wipeTimes to OnWipe on the first mission that matches both ids. If the list is
        /// null or nothing matches, it does nothing and does not report it.
        /// </summary>
        public void OnMissionWipe(int mapId, int missionId, ushort wipeTimes)
        {
            if (pveMaps == null)
            {
                return;
            }
            for (int i = 0; i < pveMaps.Count; i++)
            {
                if (mapId == pveMaps[i].Id)
                {
                    for (int j = 0; j < pveMaps[i].Missions.Count; j++)
                    {
                        if (missionId == pveMaps[i].Missions[j].Id)
                        {
                            LJDtMission mission = pveMaps[i].Missions[j];
                            mission.OnWipe(wipeTimes);
                            // Returning here ensures that only one mission receives the wipe
                            // count, even when ids are duplicated.
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Backing store for BagItems and GetBagItem, matched by ItemId rather than by position.
        /// </summary>
        protected List<LJPDtBagItem> bagItems;

        public List<LJDtBagItem> BagItems
        {
            get
            {
                return bagItems == null ? new List<LJDtBagItem>() : bagItems.ConvertAll(x => (LJDtBagItem)x);
            }
        }

        /// <summary>
        /// Linear search by ItemId; the first match wins, and a null list or no match returns null.
        /// </summary>
        public LJDtBagItem GetBagItem(int itemId)
        {
            if (bagItems == null)
            {
                return null;
            }
            for (int i = 0; i < bagItems.Count; i++)
            {
                if (bagItems[i].ItemId == itemId)
                {
                    return bagItems[i];
                }
            }
            return null;
        }
        /// <summary>
        /// The MallBox notice turns on only when both item ids are found in the bag. If the first
        /// one is missing, the second is never looked up.
        /// </summary>
        public void CheckMallBoxNotice()
        {
            LJDtBagItem l1001 = this.GetBagItem(21002);
            if (l1001 == null)
            {
                LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.MallBox,false);
                return;
            }
            LJDtBagItem l1002 = this.GetBagItem(21001);
            if (l1002 == null)
            {
                LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.MallBox, false);
                return;
            }
            // Reached only when both lookups returned an item, so a single missing item is enough
            // to clear the notice.
            LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.MallBox,true);
        }
        /// <summary>
        /// This field and boxes below follow the same pattern as mails: a null-tolerant backing
        /// list behind a property that returns a converted copy.
        /// </summary>
        protected List<LJPDtEveryDayFight> everyDayFights;

        public List<LJDtEveryDayFight> EveryDayFights
        {
            get
            {
                return everyDayFights == null ? new List<LJDtEveryDayFight>() : everyDayFights.ConvertAll(x => (LJDtEveryDayFight)x);
            }
        }
        protected List<LJPDtBox> boxes;

        public List<LJDtBox> Boxes
        {
            get
            {
                return boxes == null ? new List<LJDtBox>() : boxes.ConvertAll(x => (LJDtBox)x);
            }
        }

        /// <summary>
        /// Holds the result of the last box draw; these three properties have public setters and no
        /// logic of their own.
        /// </summary>
        public List<LJDtBox.LJGoodsInfo> GoodsInfos { get; set; }
        public LJDtBox.LJBoxTypeEnum DropBoxType { get; set; }
        public List<int> AcquiredGoodsIndex { get; set; }



        public List<LJSweepResult> sweepResults;
        public List<LJGoodsInfo> addItems;
        /// <summary>
        /// Starts out as an empty list, unlike sweepResults and addItems, which stay null until
        /// they are assigned.
        /// </summary>
        public List<LJExchangeItem> exchangeItems = new List<LJExchangeItem>();

        //key = materialID
        public Dictionary<string, LJMaterialDetail> MaterialDetails { get; set; }
        /// <summary>
        /// Starts out as an empty dictionary keyed by string, so lookups work before any pay data
        /// arrives.
        /// </summary>
        public Dictionary<string, LJPayProduction> payTimes = new Dictionary<string, LJPayProduction>();
        public bool guideSwitch = true;
        public bool virtualBattleSwitch = true;

        public List<ChatCharInfo> BlackList { get; protected set; }
        public int WorldChatTimes { get; set; }
        public LJChatChannelTypeEnum Channel { get; protected set; }
        /// <summary>
        /// Public setter, unlike the other chat properties here, which only this class or
        /// subclasses can assign.
        /// </summary>
        public List<LJChatSendMessageNotifyProtocol> HistoryMessage { get; set; }
        public LJChatChannelTypeEnum MessageChannel { get; protected set; }
        public LJChatChannelTypeEnum SendMessageChannel { get; protected set; }
        public ChatCharInfo Sender { get; protected set; }
        public string TargetInfo { get; protected set; }
        public string Content { get; protected set; }
        public long SendTime { get; protected set; }
        /// <summary>
        /// Battle reports keyed by report id; GetReport reads from it, and the readonly modifier
        /// fixes only the dictionary reference.
        /// </summary>
        protected readonly Dictionary<string, LJBattleReportInfo> Reports = new Dictionary<string, LJBattleReportInfo>();
        /// <summary>
        /// Returns the stored report or null if the id is absent. The id must not be null, because
        /// Dictionary.ContainsKey throws ArgumentNullException on a null key.
        /// </summary>
        public LJBattleReportInfo GetReport(string reportId)
        {
            if (Reports.ContainsKey(reportId))
            {
                return Reports[reportId];
            }
            return null;
        }
        /// <summary>
        /// 世界频道喇叭聊天是否在CD中
        /// </summary>
        public bool CheckWorldChatInCD()
        {
            var lLJDtGameMasterTab = LJUIUtils.Instance.GetGameMasterTab();
            // Subtracts oldWorldTime from the server time and compares the elapsed seconds with
            // WorldChatCd, inclusive. With a cooldown of 30, an elapsed time of exactly 30 seconds
            // still counts as in cooldown, and 30.5 does not.
            if ((LJTime.ServerTime - LJUIDataChat.Instance.oldWorldTime).TotalSeconds <= lLJDtGameMasterTab.WorldChatCd)
            {
               return true;
            }
            return false;
        }
        /// <summary>
        /// 世界频道聊天此角色级数是否允许聊天
        /// </summary>
        public bool CheckWorldChatLevel()
        {
            var lLJDtGameMasterTab = LJUIUtils.Instance.GetGameMasterTab();
            // Strictly greater-than: a player whose level equals WorldChatLevel gets false and can
            // chat only from the next level up.
            if (this.Level > lLJDtGameMasterTab.WorldChatLevel)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 世界频道聊天剩余次数
        /// </summary>
        public int CheckWorldChatRemainTime(out int cost)
        {
            // Setting cost first means the out parameter is assigned on every return path,
            // including the early return below.
            cost = 0;
            var lLJDtGameMasterTab = LJUIUtils.Instance.GetGameMasterTab();
            var vlDtVipTab = LJUIUtils.Instance.GetVipTab((int)VipLevel);
            // A negative free count in the VIP row makes the method return 1 with cost 0, no
            // matter how many world chats have been used.
            if (vlDtVipTab.WorldChatFreeNum < 0)
            {
                return 1;
            }
            // For example, 5 free chats with WorldChatTimes at 3 leaves 2, which is returned with
            // cost 0. At 5 or more used, the result is zero or negative and the else branch runs.
            int FreeNum = vlDtVipTab.WorldChatFreeNum - WorldChatTimes;
            if (FreeNum > 0)
            {
                return FreeNum;
            }
            else
            {
                // Once the free chats are used up, the cost is the second '|'-separated field of
                // WorldChatCost parsed as an int; a value of "x|10" gives a cost of 10. The method
                // then reports 0 remaining.
                cost = LJStringConverter.StringToValue<int>(lLJDtGameMasterTab.WorldChatCost.Split('|')[1]);
                return 0;
            }
        }

        public int LanguageType { get; set; }

        public int BuySkillPointTimes { get; set; }

        public byte SkillPoint { get; protected set; }
        /// <summary>
        /// Nullable, so having no recovery time is a separate state from any actual time value.
        /// </summary>
        public DateTime? SkillPointRecoveryTime { get; protected set; }
        public DateTime SkillPointRestTime { get; protected set; }

        public int cityBoxNum { get; protected set; }

        /// <summary>
        /// Both backing fields start false without calling the UI. Assigning a field directly skips
        /// the SetNoticeType call that the property setters make.
        /// </summary>
        bool isEquipNotice = false;//武将装备是否可进阶
        bool isMailNotice = false;//是否有未读邮件

        public bool IsEquipNotice
        {
            get { return isEquipNotice; }
            // Stores the flag and then pushes it to the HeroCanEquip notice, so the UI badge
            // follows each assignment, even one that repeats the current value.
            protected set
            {
                isEquipNotice = value;
                LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanEquip, value);
            }
        }
        public bool IsMailNotice
        {
            get { return isMailNotice; }
            // Same pattern as IsEquipNotice, but it drives the NewEmail notice.
            protected set
            {
                isMailNotice = value;
                LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.NewEmail, value);
            }
        }
        #region 邮件
        #region 查询请求
        /// <summary>
        /// 请求邮件
        /// </summary>
        public class QPMail : LJDtQueryParam
        {

        }
        #endregion

        #region 操作请求

        /// <summary>
        /// 读取邮件成功响应
        /// </summary>
        public class OPMailRes : LJDtOperationParam
        {
            /// <summary>
            /// Wraps the server's mail-list result to be passed on as an operation parameter.
            /// </summary>
            public LJNetResMailList Res { get; set; }
        }

        /// <summary>
        /// 读取邮件
        /// </summary>
        public class OPMailRead : LJDtOperationParam
        {
            /// <summary>
            /// 邮件Id
            /// </summary>
            public string Id { get; set; }
        }

        /// <summary>
        /// 领取附件
        /// </summary>
        public class OPMailReceive : LJDtOperationParam
        {
            /// <summary>
            /// 邮件Id
            /// </summary>
            public string Id { get; set; }
        }

        /// <summary>
        /// 添加邮件通知
        /// </summary>
        public class OPMailAdd : LJDtOperationParam
        {
            /// <summary>
            /// 添加邮件列表
            /// </summary>
            public List<LJMailItemProtocol> MailList { get; set; }
        }
        /// <summary>
        /// 添加邮件通知，UI层使用
        /// </summary>
        public class OPMailAddNotice : LJDtOperationParam
        {

        }
        /// <summary>
        /// 删除邮件
        /// </summary>
        public class OPMailDel : LJDtOperationParam
        {
            /// <summary>
            /// 列表中每一项都为邮件Id
            /// </summary>
            public List<string> Mail { get; set; }
        }
        /// <summary>
        /// 删除邮件，UI层使用
        /// </summary>
        public class OPMailDelNotice : LJDtOperationParam
        {

        }
        #endregion
        #endregion

        #region 签到

        #region 查询请求


        #endregion

        #region 操作请求      
        /// <summary>
        /// Sign-in request that carries only the sign count.
        /// </summary>
        public class OPSign : LJDtOperationParam
        {
            public int SignTimes { get; set; }
        }
        #endregion

        #region 操作响应
        public class OPSignRes : LJDtOperationParam
        {
            /// <summary>
            /// Carries the server's sign-in result.
            /// </summary>
            public LJNetResSign Res { get; set; }
        }
        #endregion
        #endregion

        #region PVE地图信息
        #region 查询请求

        /// <summary>
        /// 请求PVE地图信息
        /// </summary>
        public class QPPVEMap : LJDtQueryParam
        {
        }
        #endregion

        #region 操作响应

        /// <summary>
        /// 请求地图信息成功
        /// </summary>
        public class OPPVEMapRes : LJDtOperationParam
        {
            /// <summary>
            /// Full map list returned by the server after a QPPVEMap query.
            /// </summary>
            public LJNetResPVEMapList Res { get; set; }
        }
        /// <summary>
        /// 更新地图信息
        /// </summary>
        public class OPPVEMapAdd : LJDtOperationParam
        {
            /// <summary>
            /// Identifies one mission in one map with 16-bit ids and carries its new info, for
            /// updating a single mission instead of reloading the whole list.
            /// </summary>
            public UInt16 PVEMapId { get; set; }
            public UInt16 PVEMissionId { get; set; }
            public LJMissionInfo MissionInfo { get; set; }
        }
        #endregion
        #endregion

        #region 背包

        #region 查询请求

        /// <summary>
        /// 请求背包信息
        /// </summary>
        public class QPBag : LJDtQueryParam
        {
        }

        #endregion

        #region 操作请求

        /// <summary>
        /// 请求背包信息成功
        /// </summary>
        public class OPBagRes : LJDtOperationParam
        {
            /// <summary>
            /// Full bag content returned by the server.
            /// </summary>
            public LJNetResBagInfo Res { get; set; }
        }
        /// <summary>
        /// 请求出售物品
        /// </summary>
        public class OPBagSell : LJDtOperationParam
        {
            /// <summary>
            /// 物品Id
            /// </summary>
            public UInt16 ItemId { get; set; }
            /// <summary>
            /// 数量
            /// </summary>
            public UInt16 Count { get; set; }
        }

        /// <summary>
        /// 使用物品
        /// </summary>
        public class OPUseBagItem : LJDtOperationParam
        {
            ///<summary>
            /// 物品Id
            ///</summary>
            public UInt16 ItemId { get; set; }
            ///<summary>
            /// 使用物品数量
            ///</summary>
            public UInt16 Count { get; set; }
            /// <summary>
            /// 使用物品参数
            /// </summary>
            public LJUseItemParam Param { get; set; }
        }


        /// <summary>
        /// 使用物品成功响应
        /// </summary>
        public class OPUseBagItemRes : LJDtOperationParam
        {
            /// <summary>
            /// Server result of using a bag item.
            /// </summary>
            public LJNetResUseBagItem Res { get; set; }
        }


        /// <summary>
        /// 背包物品改变通知
        /// </summary>
        public class OPBagChangeRes : LJDtOperationParam
        {
            /// <summary>
            /// Changed items keyed by string, in server result form; OPBagChangeNotice carries the
            /// same kind of change as LJDtBagItem objects for the UI.
            /// </summary>
            public Dictionary<string, LJBagItemDetailResult> ChangeBags { get; set; }
        }


        /// <summary>
        /// 背包物品改变通知,UI通用
        /// </summary>
        public class OPBagChangeNotice : LJDtOperationParam
        {
            /// <summary>
            /// List of changed bag items in client form.
            /// </summary>
            public List<LJDtBagItem> ChangeBags { get; set; }
        }


        /// <summary>
        /// 合成装备
        /// </summary>
        public class OPComposeEquip : LJDtOperationParam
        {
            /// <summary>
            /// Equipment id to compose.
            /// </summary>
            public int EquipId { get; set; }
        }


        /// <summary>
        /// 升级自己的武将技能
        /// </summary>
        public class OPSkillLevelUp : LJDtOperationParam
        {
            /// <summary>
            /// Request to level up one skill type on one hero.
            /// </summary>
            public int HeroId { get; set; }
            public LJSkillTypeEnum SkillType { get; set; }
        }
        #endregion

        #region 操作响应
        /// <summary>
        /// 武将技能升级成功
        /// </summary>
        public class OPSkillLevelUpRes : LJDtOperationParam
        {
            /// <summary>
            /// Reports the hero's new skill level and id, along with the player's skill points left
            /// and the next recovery time.
            /// </summary>
            public int HeroId { get; set; }
            public SkillTypeEnum SkillType { get; set; }
            public byte SkillLevel { get; set; }
            public int SkillId { get; set; }
            /// <summary>
            /// 升级技能后剩余技能点
            /// </summary>
            public byte SkillPoint { get; set; }
            /// <summary>
            /// Nullable like SkillPointRecoveryTime on the player, so "no recovery time" can be
            /// carried.
            /// </summary>
            public DateTime? RecoveryTime { get; set; }
        }
        #endregion

        #region 服务器主动请求
        /// <summary>
        /// 武将技能升级通知 UI层使用
        /// </summary>
        public class OPSkillLevelUpNotice : LJDtOperationParam
        {
            /// <summary>
            /// Carries both the hero before and after the level-up, so the UI can compare them.
            /// </summary>
            public LJDtHero OldHero { get; set; }
            public LJDtHero NewHero { get; set; }
        }
        /// <summary>
        /// 返回技能点数值
        /// </summary>
        public class OPSkillPointUpNotice : LJDtOperationParam
        {
            /// <summary>
            /// Skill point value in the same byte range as SkillPoint on the player.
            /// </summary>
            public byte NowSkillPoint { get; set; }
        }
        #endregion

        #endregion

        #region 今日讨伐

        #region 查询请求

        /// <summary>
        /// 请求今日讨伐
        /// </summary>
        public class QPGetEveryDayFight : LJDtQueryParam
        {
        }
        #endregion

        #region 操作响应

        /// <summary>
        /// 获取今日讨伐信息成功
        /// </summary>
        public class QPGetEveryDayFightRes : LJDtOperationParam
        {
            /// <summary>
            /// Despite the QP prefix, this derives from LJDtOperationParam and carries the server's
            /// daily fight result.
            /// </summary>
            public LJNetResEveryDayFight Res { get; set; }
        }
        #endregion

        #region 服务器主动请求

        /// <summary>
        /// 今日讨伐开启结束通知
        /// </summary>
        public class OPActivityFightEndRes : LJDtOperationParam
        {
            /// <summary>
            /// Server notice result telling when the daily fight opens or closes.
            /// </summary>
            public LJNetResActivityFightEnd Res { get; set; }
        }
        /// <summary>
        /// 今日讨伐开启结束通知,UI层使用
        /// </summary>
        public class OPActivityFightEndNotice : LJDtOperationParam
        {
        }
        #endregion

        #endregion

        #region 宝箱

        #region 查询请求
        /// <summary>
        /// 请求宝箱信息
        /// </summary>
        public class QPBoxInfo : LJDtQueryParam
        {
        }
        #endregion

        #region 操作响应
        /// <summary>
        /// 请求宝箱信息成功
        /// </summary>
        public class QPBoxInfoRes : LJDtOperationParam
        {
            /// <summary>
            /// Box information returned by the server.
            /// </summary>
            public LJNetResBox Res { get; set; }
        }
        #endregion

        #region 操作请求
        /// <summary>
        /// 打开宝箱
        /// </summary>
        public class OPBoxDraw : LJDtOperationParam
        {
            /// <summary>
            /// The box type to open and a byte count, so at most 255 per request.
            /// </summary>
            public LJDtBox.LJBoxTypeEnum Type { get; set; }
            public byte Count { get; set; }
        }
        #endregion
        #region 操作响应
        /// <summary>
        /// 打开宝箱成功
        /// </summary>
        public class OPBoxDrawRes : LJDtOperationParam
        {
            /// <summary>
            /// Server result of opening a box.
            /// </summary>
            public LJNetResBoxDraw Res { get; set; }
        }
        #endregion

        #region 操作请求,UI层使用
        /// <summary>
        /// 打开宝箱,UI层使用
        /// </summary>
        public class OPBoxDrawNotice : LJDtOperationParam
        {
            /// <summary>
            /// Holds the changed box, the goods drawn, the box type of this draw and the indexes
            /// already taken, in the same shapes as GoodsInfos, DropBoxType and AcquiredGoodsIndex
            /// on the player.
            /// </summary>
            public LJDtBox ChangeBox { get; set; }
            public List<LJDtBox.LJGoodsInfo> Goods { get; set; }
            public LJDtBox.LJBoxTypeEnum LastBoxType { get; set; }
            public List<int> GetGoodIndex { get; set; }
        }
        #endregion

        #region 操作请求
        /// <summary>
        /// 拾取宝箱通知
        /// </summary>
        public class OPBoxPickup : LJDtOperationParam
        {
            /// <summary>
            /// Signed 16-bit index of the item to pick up from the drawn goods.
            /// </summary>
            public short PickUpIndex { get; set; }
        }
        #endregion
        #region 操作响应
        /// <summary>
        /// 拾取宝箱物品成功通知
        /// </summary>
        public class OPBoxPickupSuccessRes : LJDtOperationParam
        {
            /// <summary>
            /// Id reported after a successful pickup.
            /// </summary>
            public int PickupId { get; set; }
        }
        #endregion
        #region UI层使用
        /// <summary>
        /// 拾取宝箱物品成功通知,UI层使用
        /// </summary>
        public class OPBoxPickupSuccessNotice : LJDtOperationParam
        {
        }
        #endregion
        #endregion

        #region 绿钻兑换银两

        #region 操作请求
        /// <summary>
        /// 绿钻兑换银两
        /// </summary>
        public class OPExchangeMoney : LJDtOperationParam
        {
            /// <summary>
            /// The exchange type and how many times to exchange in one request.
            /// </summary>
            public LJExchangeMoneyTypeEnum type { get; set; }
            public int Times { get; set; }
        }
        #endregion

        #region 操作响应
        /// <summary>
        /// 绿钻兑换银两成功
        /// </summary>
        public class OPExchangeMoneyRes : LJDtOperationParam
        {
            public LJNetResExchangeMoney Res { get; set; }
        }
        #endregion
        #endregion

        #region 操作请求
        /// <summary>
        /// VIP等级改变通知
        /// </summary>
        public class OPVipChange : LJDtOperationParam
        {
            /// <summary>
            /// Carries the character-info change result that comes with a VIP change.
            /// </summary>
            public LJNetResCharInfoChange Res { get; set; }
        }

        /// <summary>
        /// 武将召唤
        /// </summary>
        public class OPCallHero : LJDtOperationParam
        {
            /// <summary>
            /// Hero id to summon.
            /// </summary>
            public int HeroId { get; set; }
        }
        #endregion

        #region 操作响应
        /// <summary>
        /// 武将召唤成功
        /// </summary>
        public class OPCallHeroRes : LJDtOperationParam
        {
            /// <summary>
            /// Info of the summoned hero returned by the server.
            /// </summary>
            public LJHeroInfo Hero { get; set; }
        }

        #endregion

        #region 服务器主动请求

        /// <summary>
        /// 武将召唤通知
        /// </summary>
        public class OPCallHeroNotice : LJDtOperationParam
        {

        }
        #endregion
        #region 操作请求
        /// <summary>
        /// 扫荡地图
        /// </summary>
        public class OPWipeOut : LJDtOperationParam
        {
            /// <summary>
            /// Mission to sweep and the sweep mode.
            /// </summary>
            public int MissionId { get; set; }
            public LJSweepType SweepType { get; set; }
        }
        #endregion

        #region 操作响应

        /// <summary>
        /// 扫荡地图成功
        /// </summary>
        public class OPWipeOutRes : LJDtOperationParam
        {
            /// <summary>
            /// Server result of the sweep; it is separate from the sweepResults list on the player.
            /// </summary>
            public LJNetResWipeOut Res { get; set; }
        }
        #endregion
        #region 操作请求
        /// <summary>
        /// 购买技能点
        /// </summary>
        public class OPBuySkillPoint : LJDtOperationParam
        {

        }
        #endregion
        #region 操作响应
        /// <summary>
        /// 购买技能点成功
        /// </summary>
        public class OPBuySkillPointRes : LJDtOperationParam
        {
            /// <summary>
            /// Server result of buying skill points.
            /// </summary>
            public LJNetResBuySkillPoint Res { get; set; }
        }
        #endregion

        #region 服务器主动请求
        /// <summary>
        /// 刷新次数改变通知
        /// </summary>
        public class OPRefreshTimeChangeNotice : LJDtOperationParam
        {
            /// <summary>
            /// Nullable refresh time, so a notice can carry no time at all.
            /// </summary>
            public DateTime? RefreshTime { get; set; }
        }
        #endregion
        #region 聊天
        #region 查询请求

        /// <summary>
        /// 请求聊天
        /// </summary>
        public class QPChatInfo : LJDtQueryParam
        {
        }

        #endregion
        #region 操作响应
        /// <summary>
        /// 请求聊天信息成功
        /// </summary>
        public class OPChatInfoRes : LJDtOperationParam
        {
            /// <summary>
            /// Chat information returned by the server.
            /// </summary>
            public LJNetResChatInfo Res { get; set; }
        }


        #endregion
        #region 操作请求
        /// <summary>
        /// 订阅聊天频道
        /// </summary>
        public class OPSubscribeChannel : LJDtOperationParam
        {
            /// <summary>
            /// The channel to subscribe to and a long history time value sent along with it.
            /// </summary>
            public LJChatChannelTypeEnum Channel { get; set; }
            public long HistoryTime { get; set; }
        }
        #endregion
        #region 操作响应
        /// <summary>
        /// 订阅聊天频道成功
        /// </summary>
        public class OPSubscribeChannelRes : LJDtOperationParam
        {
            /// <summary>
            /// Server result of subscribing to a channel.
            /// </summary>
            public LJNetResChatSubscribeChannel Res { get; set; }
        }
        #endregion

        #region 操作请求
        /// <summary>
        /// 发送聊天消息
        /// </summary>
        public class OPChatSendMessage : LJDtOperationParam
        {
            /// <summary>
            /// A target character id and name plus the message text.
            /// </summary>
            public string PrivacyCharId { get; set; }
            public string PrivacyCharName { get; set; }
            public string Content { get; set; }
        }
        #endregion
        #region 操作响应
        /// <summary>
        /// 发送聊天消息成功通知
        /// </summary>
        public class OPChatSendMessageNotify : LJDtOperationParam
        {
            /// <summary>
            /// Server notice of a sent chat message.
            /// </summary>
            public LJNetResChatSendMessageNotify Res { get; set; }
        }
        #endregion
        #endregion
        /// <summary>
        /// 快捷穿装
        /// </summary>
        public class OPEquipShortCut : LJDtOperationParam
        {
            /// <summary>
            /// Hero to equip in one step.
            /// </summary>
            public int HeroId { get; set; }
        }
        #region 操作响应
        /// <summary>
        /// 快捷穿装成功
        /// </summary>
        public class OPEquipShortCutRes : LJDtOperationParam
        {
            /// <summary>
            /// Server result of quick-equipping.
            /// </summary>
            public LJNetResEquipShortCut res { get; set; }
        }

        #endregion
        #region 客户端通知
        /// <summary>
        /// 快捷穿装成功
        /// </summary>
        public class OPEquipShortCutNotice : LJDtOperationParam
        {
            /// <summary>
            /// The hero before and after equipping, so the UI can show the change.
            /// </summary>
            public LJDtHero OldHero { get; set; }
            public LJDtHero NewHero { get; set; }
        }
        #endregion

        #region 操作请求
        /// <summary>
        /// 添加黑名单
        /// </summary>
        public class OPAddBlackList : LJDtOperationParam
        {
            /// <summary>
            /// Character id to add to the black list.
            /// </summary>
            public string CharId { get; set; }
        }

        #endregion
        #region 操作请求
        /// <summary>
        /// 碎片召唤
        /// </summary>
        public class OPHeroToFrag : LJDtOperationParam
        {
            /// <summary>
            /// List of hero ids, so several heroes go in one request.
            /// </summary>
            public List<int> HeroIds { get; set; }
        }

        /// <summary>
        /// 添加黑名单成功
        /// </summary>
        public class OPAddBlackListRes : LJDtOperationParam
        {

        }
        #endregion

        #region 操作请求
        /// <summary>
        /// 移除黑名单
        /// </summary>
        public class OPRemoveBlackList : LJDtOperationParam
        {
            /// <summary>
            /// Character id to remove from the black list.
            /// </summary>
            public string CharId { get; set; }
        }
        #endregion

        #region 操作响应
        /// <summary>
        /// 移除黑名单成功
        /// </summary>
        public class OPRemoveBlackListRes : LJDtOperationParam
        {

        }
        #endregion

        #region 自动分享战报聊天
        /// <summary>
        /// Request to share a battle report in chat, naming its type, data id, target channel, both
        /// sides' names and the chat text.
        /// </summary>
        public class OPReportShare : LJDtOperationParam
        {
            /// <summary>
            /// Using new on an enum gives its zero value, the same as leaving the field with no
            /// initializer; ReportChannel below works the same way.
            /// </summary>
            public LJBattleReportTypeEnum Type = new LJBattleReportTypeEnum();
            public string DataId = null;
            public LJChatChannelTypeEnum ReportChannel = new LJChatChannelTypeEnum();
            public string UserNameAttack = null;
            public string UserNameDefense = null;
            public string ChatContent = null;
        }
        public class OPReportShareRes : LJDtOperationParam
        {
        }
        #endregion

        #region 获取战报
        /// <summary>
        /// Asks for the report with this id; results can be looked up later through GetReport.
        /// </summary>
        public class OPReportGet : LJDtOperationParam
        {
            public string ReportId = null;
        }

        /// <summary>
        /// Server result of a report request; it starts out null.
        /// </summary>
        public class OPReportGetResult : LJDtOperationParam
        {
            public LJNetResReportGet Res = null;
        }
        #endregion

        #region 英雄数据改变
        public class OPHeroChangeNotice : LJDtOperationParam
        {
            /// <summary>
            /// Changed heroes keyed by string; it starts out null.
            /// </summary>
            public Dictionary<string, LJHeroInfo> Res = null;
        }
        #endregion

        #region 领取星星礼包
        public class OPStarGiftGet : LJDtOperationParam
        {
            /// <summary>
            /// One declaration with two int fields: only MapId has an explicit initializer, and
            /// GiftIndex takes the int default of 0 as well.
            /// </summary>
            public int MapId = 0, GiftIndex;
        }
        /// <summary>
        /// Same fields as the request, for returning which map and gift index were granted.
        /// </summary>
        public class OPStarGiftGetRes : LJDtOperationParam
        {
            public int MapId = 0, GiftIndex;
        }
        #endregion

        #region 重置关卡
        /// <summary>
        /// Mission id to reset.
        /// </summary>
        public class OPResetMission : LJDtOperationParam
        {
            public int MissionId { get; set; }
        }

        /// <summary>
        /// Server result of a mission reset.
        /// </summary>
        public class OPResetMissionRes : LJDtOperationParam
        {
            public LJNetResResetMission Res { get; set; }
        }
        #endregion
        #region 点击藏宝图
        /// <summary>
        /// The same count as the cityBoxNum property on the player.
        /// </summary>
        public class OPCityBoxNumRes : LJDtOperationParam
        {
            public int cityBoxNum { get; set; }
        }
        /// <summary>
        /// Adds no fields, so only its type sets it apart from the other operation parameters.
        /// </summary>
        public class OPGetCityBoxInfo : LJDtOperationParam
        {
        }

        /// <summary>
        /// City box info returned by the server.
        /// </summary>
        public class OPGetCityBoxInfoRes : LJDtOperationParam
        {
            public LJNetResCityBox Res { get; set; }
        }
        #endregion

        /// <summary>
        /// Gift code to redeem.
        /// </summary>
        public class OPDrawGift : LJDtOperationParam
        {
            public string GiftCode { get; set; }
        }
        public class OPDrawGiftRes : LJDtOperationParam
        {
            public LJNetResDrawGift Res { get; set; }

        }

        #region 分享，防止过于频繁分享
        /// <summary>
        /// Adds no fields, so only its type marks a share action.
        /// </summary>
        public class OPCharShare : LJDtOperationParam
        {
        }

        public class OPNewFriendRes : LJDtOperationParam
        {
        }
        #endregion

        #region 检查停服时间
        /// <summary>
        /// Maintenance time returned by the server.
        /// </summary>
        public class OPMaintenanceRes : LJDtOperationParam
        {
            public LJNetMaintenanceTimeResult Res { get; set; }
        }

        /// <summary>
        /// Int value of the month card.
        /// </summary>
        public class OPChangeMonthCardRes : LJDtOperationParam
        {
            public int MonthCard { get; set; }
        }
        #endregion
        #region 签到天数改变通知
        /// <summary>
        /// The new sign-in count, starting at 0, unlike the player's SigninTimes, which starts at
        /// -1.
        /// </summary>
        public class OPSigninTimesChange : LJDtOperationParam
        {
            public int SigninTimes = 0;
        }
        #endregion
        #region 掠夺部分
        #region 请求：掠夺仓库信息
        /// <summary>
        /// Adds no fields, so only its type marks the query.
        /// </summary>
        public class QPPlunderMaterialBag : LJDtQueryParam
        {
        }
        #endregion

        #region 响应：掠夺仓库信息
        /// <summary>
        /// Server result of the material details.
        /// </summary>
        public class OPPlunderMaterialBagRes : LJDtOperationParam
        {
            public LJNetResExclusiveGetMaterialDetailsResult Res { get; set; }
        }
        #endregion

        #region 请求：进阶
        /// <summary>
        /// Hero id, starting at 0.
        /// </summary>
        public class OPExclusiveUpStar : LJDtOperationParam
        {
            public int HeroID = 0;
        }
        #endregion

        #region 响应：进阶
        /// <summary>
        /// Server result of the star-up.
        /// </summary>
        public class OPExclusiveUpStarRes : LJDtOperationParam
        {
            public LJExclusiveUpStarResultProtocol Res { get; set; }
        }
        #endregion

        #region 通知：进阶
        /// <summary>
        /// The updated hero together with its id and a strength rank, both starting at 0.
        /// </summary>
        public class OPExclusiveUpStarNotice : LJDtOperationParam
        {
            /// <summary>
            /// 进阶了武将的新信息
            /// </summary>
            public LJDtHero NewHero { get; set; }
            public int HeroID = 0;

            public int StrengthRank = 0;
        }
        #endregion

        #region 请求：研修
        /// <summary>
        /// Hero id, starting at 0.
        /// </summary>
        public class OPExclusiveImprove : LJDtOperationParam
        {
            public int HeroID = 0;
        }
        #endregion

        #region 响应：研修
        /// <summary>
        /// Server result of the improve step.
        /// </summary>
        public class OPExclusiveImproveRes : LJDtOperationParam
        {
            public LJExclusiveImproveResultProtocol Res { get; set; }
        }
        #endregion

        #region 通知：研修
        public class OPExclusiveImproveNotice : LJDtOperationParam
        {
            /// <summary>
            /// 研修了武将的新信息
            /// </summary>
            public LJDtHero NewHero { get; set; }
            /// <summary>
            /// 武将ID
            /// </summary>
            public int HeroID = 0;

            /// <summary>
            /// 专属装备ID
            /// </summary>
            public int ExclusiveEquipID = 0;
            /// <summary>
            /// 装备Enum
            /// </summary>
            public LJEquipmentEnum EquipEnum = new LJEquipmentEnum();
        }
        #endregion

        #region 响应:武将升级
        /// <summary>
        /// Int level value, starting at 0.
        /// </summary>
        public class OPHeroLevelUpRes : LJDtOperationParam
        {
            public int LevelUp = 0;
        }
        #endregion
        #region 合成请求
        /// <summary>
        /// Material id to compose, starting at 0.
        /// </summary>
        public class OPExclusiveCompose : LJDtOperationParam
        {
            public int MaterialId = 0;
        }
        #endregion

        #region 合成响应
        /// <summary>
        /// Server result of composing.
        /// </summary>
        public class OPExclusiveComposeRes : LJDtOperationParam
        {
            public LJExclusiveComposeResultProtocol Res { get; set; }
        }
        #endregion

        #region 合成通知
        /// <summary>
        /// Carries only a material id, starting at 0.
        /// </summary>
        public class OPExclusiveComposeNotice : LJDtOperationParam
        {
            /// <summary>
            /// 刷新保存列表的材料
            /// </summary>
            public int MaterialId = 0;
        }
        #endregion
        #region 获取专属材料详细信息
        /// <summary>
        /// Material details keyed by string in the same shape as MaterialDetails on the player; it
        /// starts out null.
        /// </summary>
        public class OPExclusiveMaterialDetail : LJDtOperationParam
        {
            /// <summary>
            /// 专属装备材料详细信息
            /// </summary>
            public Dictionary<string, LJMaterialDetail> MaterialDetail = null;
        }
        #endregion
        #region 活动
        /// <summary>
        /// Adds no fields, so only its type marks the query.
        /// </summary>
        public class QPActivityInfo : LJDtQueryParam { }
        /// <summary>
        /// Carries an activity change object as a public field and not as a property.
        /// </summary>
        public class OPActivityInfoChange : LJDtOperationParam
        {
            public LJOperatingActivityChange changes;
        }
        /// <summary>
        /// Activity id as a long and a reward index.
        /// </summary>
        public class OPActivityCollectRewards : LJDtOperationParam
        {
            public long id;
            public int index;
        }
        /// <summary>
        /// Repeats the id and index of the request and adds the goods granted and the resulting
        /// activity change.
        /// </summary>
        public class OPActivitCollectRewardsResult : LJDtOperationParam
        {
            public long id;
            public int index;
            public List<LJGoodsInfo> GoodsInfo;
            public LJOperatingActivityChange Changes;
        }


        /// <summary>
        /// Carries a DateTime end time through an auto property.
        /// </summary>
        public class OPUpdateDefendEndTime : LJDtOperationParam
        {
            public DateTime DefendEndTime
            {
                get;
                set;
            }

        }
        #endregion
        #region 等级活动成就
        /// <summary>
        /// Carries one activity object.
        /// </summary>
        public class OPOperatingActivity : LJDtOperationParam
        {
            public LJOperatingActivity LevelOperatingActivity
            {
                get;
                set;
            }
        }
        /// <summary>
        /// List of reward goods.
        /// </summary>
        public class OPOperatingActivityReward : LJDtOperationParam
        {
            public List<LJGoodsInfo> LevelOperatingActivityReward
            {
                get;
                set;
            }

        }
        #endregion
        #region 刷新材料
        /// <summary>
        /// Material id, starting at 0.
        /// </summary>
        public class OPExclusiveRefresh : LJDtOperationParam
        {
            public int MaterialId = 0;
        }
        #endregion

        #region 刷新回应
        /// <summary>
        /// Server result of the refresh.
        /// </summary>
        public class OPExclusiveRefreshRes : LJDtOperationParam
        {
            public LJExclusiveRefreshResultProtocol Res { get; set; }
        }
        #endregion

        #region 刷新通知
        /// <summary>
        /// A material chip id together with a list of robable entries.
        /// </summary>
        public class OPExclusiveRefreshNotice : LJDtOperationParam
        {
            public int MaterialChipId
            {
                get;
                set;
            }
            public List<LJRobableInfo> RobableInfos
            {
                get;
                set;
            }
        }
        #endregion
        #region 打开护卫请求
        /// <summary>
        /// Adds no fields, so only its type marks the request.
        /// </summary>
        public class OPExclusiveOpenDefend : LJDtOperationParam
        {
        }


        #endregion
        #region 打开护卫回应
        /// <summary>
        /// Server result of opening defense.
        /// </summary>
        public class OPExclusiveOpenDefendRes : LJDtOperationParam
        {
            public LJExclusiveOpenDefendResultProtocol Res { get; set; }
        }
        #endregion
        #region 打开护卫通知
        /// <summary>
        /// Carries a DateTime end time, in the same way as OPUpdateDefendEndTime.
        /// </summary>
        public class OPExclusiveOpenDefendNotice : LJDtOperationParam
        {

            /// <summary>
            /// 护卫到时间
            /// </summary>
            public DateTime DefendEndTime
            {
                get;
                set;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// One exchange record of type, count and last exchange time, stored in the exchangeItems
        /// list on the player.
        /// </summary>
        public class LJExchangeItem
        {
            public LJExchangeMoneyTypeEnum Type;
            public int ExchangeTimes;
            public DateTime LastExchangeTime;
        }


    }
}
