/*
 * Defines character results. LJCharInfoResultProtocol is a full snapshot of one character, and
 * each smaller result reports the outcome of a single action, such as renaming, changing the icon
 * or language, signing in, exchanging money, buying skill points, finishing guides or story steps,
 * picking city boxes or drawing a gift. LJPayProduction, LJExchangeInfo and LJOperate are records
 * nested inside those results. Several smaller results repeat snapshot values under the same
 * names, such as ChangeNameTime, the sign-in fields and the skill point fields, so each can stand
 * in for its counterpart in the snapshot.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //角色信息返回结果
    public class LJCharInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// The constructor sets nothing, so every reference member starts null, every number 0,
        /// every flag false and every DateTime at DateTime.MinValue until it is filled.
        /// </summary>
        public LJCharInfoResultProtocol()
        {
        }

        public string CharId
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string HeadIcon
        {
            get;
            set;
        }

        /// <summary>
        /// This is unsigned 16-bit, 0 to 65535, while LJCharChangeInfo sends Level as a signed int,
        /// so a value from there needs a range check before it fits here.
        /// </summary>
        public ushort Level
        {
            get;
            set;
        }

        /// <summary>
        /// This is unsigned 32-bit, while LJCharChangeInfo.Exp is a signed int, so casting a
        /// negative int here wraps; for example, -1 becomes 4294967295.
        /// </summary>
        public uint Exp
        {
            get;
            set;
        }

        public int AllianceId
        {
            get;
            set;
        }

        public string AllianceName
        {
            get;
            set;
        }

        public int Diamond
        {
            get;
            set;
        }

        public int Gold
        {
            get;
            set;
        }

        public int CurStrength
        {
            get;
            set;
        }

        /// <summary>
        /// VipLevel and VipExp here line up by type with VipRank and VipTotalExp in
        /// LJCharVipChangeInfo, although the names differ.
        /// </summary>
        public LJVipRankEnum VipLevel
        {
            get;
            set;
        }

        public int VipExp
        {
            get;
            set;
        }

        public int DragonCoin
        {
            get;
            set;
        }

        public int RacePoint
        {
            get;
            set;
        }

        public int MysticCastleCoin
        {
            get;
            set;
        }

        public int AllianceCoin
        {
            get;
            set;
        }

        public int Contribution
        {
            get;
            set;
        }

        public int ContributionSum
        {
            get;
            set;
        }

        public int StaminaPoint
        {
            get;
            set;
        }

        public DateTime DefendEndTime
        {
            get;
            set;
        }

        /// <summary>
        /// LJCharRenameResultProtocol returns this same ChangeNameTime, alongside NewName, after a
        /// rename.
        /// </summary>
        public DateTime ChangeNameTime
        {
            get;
            set;
        }

        /// <summary>
        /// LastSigninTime, SigninTimes and SigninDouble are the three values
        /// LJCharSigninResultProtocol sends back after a sign-in.
        /// </summary>
        public DateTime LastSigninTime
        {
            get;
            set;
        }

        public int SigninTimes
        {
            get;
            set;
        }

        public int SigninDouble
        {
            get;
            set;
        }

        /// <summary>
        /// 兑换信息，Json字符串格式
        /// </summary>
        public string ExchangeMoney
        {
            // The value is kept as raw text, so its fields are only available after parsing,
            // whereas LJCharExchangeMoneyResultProtocol sends exchange counts and LJExchangeInfo
            // items as typed members.
            get;
            set;
        }

        public int SkillPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so null stays distinct from any real time. SkillPoint, this time and
        /// BuySkillPointTimes come back together in LJCharBuySkillPointResultProtocol.
        /// </summary>
        public DateTime? SkillPointRecoveryTime
        {
            get;
            set;
        }

        public int BuySkillPointTimes
        {
            get;
            set;
        }

        /// <summary>
        /// 0 - 1 包月遥令时装Buff状态
        /// </summary>
        public int MonthCards
        {
            get;
            set;
        }
        /// <summary>
        /// 已经扫荡次数
        /// </summary>
        public int AlreadySweepNum
        {
            get;
            set;
        }

        /// <summary>
        /// 每天0点更新
        /// </summary>
        public DateTime NextResetTime
        {
            get;
            set;
        }

        /// <summary>
        /// 新手指导
        /// </summary>
        public string GuideFinishList
        {
            // The list is kept as a single string, as GuideIds is in
            // LJCharGuideFinishResultProtocol, and neither class fixes how the ids inside are
            // separated.
            get;
            set;
        }

        /// <summary>
        /// 剧情
        /// </summary>
        public string StoryFinishList
        {
            // This is a string here, but LJCharStoryFinishResultProtocol reports one StoryId as an
            // int, so moving a value between the two needs a conversion.
            get;
            set;
        }

        public Dictionary<string, LJPayProduction> PayTimes
        {
            // Keyed by string; each LJPayProduction value also carries its own ProductId, purchase
            // count and first purchase time.
            get;
            set;
        }

        /// <summary>
        /// 打开引导
        /// </summary>
        public bool IsOpenGuide
        {
            get;
            set;
        }

        /// <summary>
        /// These flags default to false, so a flag left unset reads the same as off.
        /// </summary>
        public bool IsOpenBogusWar
        {
            get;
            set;
        }
        public bool IsCollectError
        {
            get;
            set;
        }


        public bool IsOpenTalkingData
        {
            get;
            set;
        }

        /// <summary>
        /// 转服提示
        /// </summary>
        public List<LJOperate> OperateList
        {
            get;
            set;
        }

        /// <summary>
        /// 还有几个（系统每12小时生成限时宝箱，离线是没生成的）
        /// </summary>
        public int CityBoxCount
        {
            get;
            set;
        }

        /// <summary>
        /// 使用了多少限时宝箱
        /// </summary>
        public int UseBoxCount
        {
            // CityBoxCount, UseBoxCount and UseBoxSum are separate ints, and nothing here keeps
            // them in step with each other.
            get;
            set;
        }

        /// <summary>
        /// 总共开了多少限时宝箱
        /// </summary>
        public int UseBoxSum
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// 用于计算次数的
        /// </summary>
        public bool IsDownSource
        {
            get;
            set;
        }

        public LJCaldalioCharInfo CaldalioInfo
        {
            get;
            set;
        }

        public int UtcOffset
        {
            get;
            set;
        }

        public int Language
        {
            get;
            set;
        }

        public LJMaintenanceTime MaintenanceTime
        {
            get;
            set;
        }

        /// <summary>
        /// 出包只发1次,后来发生了改变，游戏仅启动一次才发，否则不下发,游戏资源更新结果（如果不相同可以再触发一次包体更新流程,初始是0 默认不更新）
        /// </summary>
        public string UpdateFileState
        {
            get;
            set;
        }

        public List<LJOperatingActivity> OperatingActivities
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds one purchase record per product: the product id, how many times it was paid for and
    /// when the first payment happened.
    /// </summary>
    public class LJPayProduction
    {
        public LJPayProduction()
        {
        }

        public string ProductId
        {
            get;
            set;
        }

        public int PayNum
        {
            get;
            set;
        }

        public DateTime FirstPayTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 改名返回
    /// </summary>
    public class LJCharRenameResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharRenameResultProtocol()
        {
        }

        public string NewName
        {
            get;
            set;
        }

        /// <summary>
        /// 改名成功后的修改时间
        /// </summary>
        public DateTime ChangeNameTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 更换头像结果
    /// </summary>
    public class LJCharChangeIconResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharChangeIconResultProtocol()
        {
        }

        /// <summary>
        /// This is an int, while LJCharInfoResultProtocol.HeadIcon is a string, so applying it to a
        /// snapshot means converting it to text.
        /// </summary>
        public int NewIconId
        {
            get;
            set;
        }
    }

    public class LJCharChangeLanguageResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharChangeLanguageResultProtocol()
        {
        }

        /// <summary>
        /// It has the same int type as LJCharInfoResultProtocol.Language, so it can replace that
        /// value directly.
        /// </summary>
        public int NewLanguage
        {
            get;
            set;
        }
    }

    public class LJCharSigninResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharSigninResultProtocol()
        {
        }

        /// <summary>
        /// 签到的时间
        /// </summary>
        public DateTime LastSigninTime
        {
            get;
            set;
        }

        /// <summary>
        /// 签到次数
        /// </summary>
        public int SigninTimes
        {
            get;
            set;
        }

        /// <summary>
        /// >=0 签到的奖励加倍,没改掉
        /// </summary>
        public int SigninDouble
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Records one exchange outcome, money paid against money gained;
    /// LJCharExchangeMoneyResultProtocol holds a list of these in ExchangeInfos.
    /// </summary>
    public class LJExchangeInfo
    {
        public LJExchangeInfo()
        {
        }

        public int PayMoney
        {
            get;
            set;
        }

        public int GainMoney
        {
            get;
            set;
        }

        /// <summary>
        /// 1 = 暴击
        /// </summary>
        public int Critical
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 兑换货币的结果
    /// </summary>
    public class LJCharExchangeMoneyResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharExchangeMoneyResultProtocol()
        {
        }

        /// <summary>
        /// 今日兑换次数
        /// </summary>
        public int ExchangeTimes
        {
            get;
            set;
        }

        /// <summary>
        /// 上次兑换的时间
        /// </summary>
        public DateTime LastExchangeTime
        {
            get;
            set;
        }

        /// <summary>
        /// It is named in lower case, unlike its siblings, so anything that reads members by name
        /// must use type.
        /// </summary>
        public LJExchangeMoneyTypeEnum type
        {
            get;
            set;
        }

        public List<LJExchangeInfo> ExchangeInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 购买技能点结果
    /// </summary>
    public class LJCharBuySkillPointResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharBuySkillPointResultProtocol()
        {

        }

        public int SkillPoint
        {
            get;
            set;
        }

        public DateTime? SkillPointRecoveryTime
        {
            get;
            set;
        }

        public int BuySkillPointTimes
        {
            get;
            set;
        }

    }

    /// <summary>
    /// 完成新手引导结果
    /// </summary>
    public class LJCharGuideFinishResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharGuideFinishResultProtocol()
        {
        }

        public string GuideIds
        {
            get;
            set;
        }

    }

    /// <summary>
    /// 完成引导站位结果
    /// </summary>
    public class LJCharStoryFinishResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharStoryFinishResultProtocol()
        {
        }

        public int StoryId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A timed notice: BeginTime and EndTime bound when it applies, Contents is a lookup key rather
    /// than display text, and Rate supplies the number placed into that text.
    /// </summary>
    public class LJOperate
    {
        public LJOperate()
        {

        }
        /// <summary>
        /// 活动开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get;
            set;
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get;
            set;
        }
        /// <summary>
        /// 活动类型
        /// </summary>
        public LJOptTypeEnum OptType
        {
            get;
            set;
        }
        /// <summary>
        /// 语言表的key
        /// </summary>
        public string Contents
        {
            get;
            set;
        }
        /// <summary>
        /// 活动概率，替换字段{Rate}
        /// </summary>
        public float Rate
        {
            // As a float, a value such as 0.1 is held only approximately and may need rounding
            // when shown.
            get;
            set;
        }
    }

    /// <summary>
    /// 领取时效宝箱结果
    /// </summary>
    public class LJCharPickCityBoxResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharPickCityBoxResultProtocol()
        {

        }

        public List<LJGoodsInfo> CityBoxes
        {
            get;
            set;
        }
    }

    public class LJCharDrawGiftResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharDrawGiftResultProtocol()
        {

        }

        /// <summary>
        /// It is a list despite the singular name, holding each LJGoodsInfo the gift yields, in the
        /// same shape as CityBoxes in the pick result.
        /// </summary>
        public List<LJGoodsInfo> GoodsInfo
        {
            get;
            set;
        }
    }
}
