/*
 * Bundles a character's changed values into one result, LJCharChangeResultProtocol, with a member
 * for each area: arena, heroes, bag slots, money, level and experience, VIP, tasks, mail, resets,
 * operating activities, fragments and materials. Its dictionaries are keyed by strings, so a hero
 * id or bag position has to be turned into text before lookup. The nested LJCharChangeInfo and
 * LJCharVipChangeInfo carry the level, experience and VIP parts, and a member left null carries
 * nothing for its area.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /*
     * 字段变动的结果通知协议
     * 宣誓主权不需要接受过结果返回协议，完成即可
    */


    /// <summary>
    /// 角色数值字段变动的结果
    /// </summary>
    public class LJCharChangeResultProtocol : LJClientReicveProtocolBase
    {
        //竞技场的排名
        public List<LJArenaRecordInfo> ArenaRecordInfos;

        /// <summary>
        /// This is a value-type field, so an unset rank reads as 0 rather than null, unlike the
        /// reference members around it.
        /// </summary>
        public int ArenaRank;

        //Key为HeroId
        public Dictionary<string, LJHeroInfoBase> HeroInfos
        {
            get;
            set;
        }

        //Key为HeroId
        public Dictionary<string, LJHeroInfo> HeroAllInfos
        {
            // HeroInfos and HeroAllInfos use the same kind of string key but hold LJHeroInfoBase
            // and LJHeroInfo values, so one hero may be present in either map or in both.
            get;
            set;
        }


        //修改的背包物品，Key为位置
        public Dictionary<string, LJBagItemDetailResult> ChangeBags
        {
            get;
            set;
        }

        //变动的金钱类型
        public Dictionary<string, int> Moneys
        {
            get;
            set;
        }

        public LJCharChangeInfo Char
        {
            get;
            set;
        }

        public LJCharVipChangeInfo CharVipChange
        {
            get;
            set;
        }


        //主职业任务变动信息,不传任务完成的callback
        public Dictionary<string, LJTaskInfo> MasterTaskChanges
        {
            get;
            set;
        }

        //日常任务变动信息,不传任务完成的callback
        public Dictionary<string, LJTaskInfo> DailyTaskChanges
        {
            get;
            set;
        }

        public List<LJMailItemProtocol> Mails
        {
            get;
            set;
        }

        /// <summary>
        /// Holds mail identifiers as strings, while Mails carries whole LJMailItemProtocol entries,
        /// so one result can hold both kinds of mail change.
        /// </summary>
        public List<string> DeleteMails
        {
            get;
            set;
        }

        /// <summary>
        /// 副本重置时间
        /// </summary>
        public DateTime? NextResetTime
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
        /// 由于限时宝箱被创建了，生成了几个限时宝箱
        /// </summary>
        public int CityBoxCount
        {
            get;
            set;
        }

        //新的好友请求 
        public bool IsNewFriendRequest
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
        /// 累积签到天数
        /// </summary>
        public int SigninTimes
        {
            get;
            set;
        }


        public LJOperatingActivityChange OperatingActivity
        {
            get;
            set;
        }

        public LJOperatingActivity LevelOperatingActivity
        {
            get;
            set;
        }

        public List<LJGoodsInfo> LevelOperatingActivityReward
        {
            get;
            set;
        }

        /// <summary>
        /// 0 - 4 时装碎片变动信息 ，从NextFragment属性类型开始
        /// </summary>
        public List<int> HeroFragIdInfos;

        /// <summary>
        /// 用Id做key
        /// </summary>
        public Dictionary<string, LJMaterialDetail> MaterialDetail
        {
            get;
            set;
        }
    }
    #region 子项


    //角色信息
    public class LJCharChangeInfo
    {
        /// <summary>
        /// Both fields default to 0, so a receiver cannot tell an unsent Level or Exp from a real 0
        /// by the value alone.
        /// </summary>
        public LJCharChangeInfo()
        {
        }

        /// <summary>
        /// 等级变动了的话传值
        /// </summary>
        public int Level
        {
            get;
            set;
        }

        /// <summary>
        /// 经验变动了就传值
        /// </summary>
        public int Exp
        {
            get;
            set;
        }
    }

    //角色VIP的信息
    public class LJCharVipChangeInfo
    {
        /// <summary>
        /// VipRank and VipTotalExp travel as one object, so a receiver gets both values together,
        /// or neither when CharVipChange is null.
        /// </summary>
        public LJCharVipChangeInfo()
        {
        }

        public LJVipRankEnum VipRank
        {
            get;
            set;
        }

        public int VipTotalExp
        {
            get;
            set;
        }
    }

    #endregion

}
