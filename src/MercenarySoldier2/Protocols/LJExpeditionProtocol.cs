/*
 * Holds results for the expedition mode. The info result gives the reset count, the current
 * mission, the player's hero states as LJFighterInfo, LansquenetCharInfo and LansquenetOwnerInfo
 * as strings, and the current enemy's icon and VIP rank with enemy lists as strings. The fight-end
 * result carries CurrentMission and the enemy fields onward and returns both sides' fighter states
 * plus any drops. The reset result adds no fields of its own, and the relive result holds a flag
 * and an optional hero state.
 */
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 查询运送结果
    /// </summary>
    public class LJExpeditionInfoResultProtocol : LJClientReicveProtocolBase
    {
        public LJExpeditionInfoResultProtocol()
        {
        }

        public int ResetTimes
        {
            get;
            set;
        }

        public int CurrentMission
        {
            get;
            set;
        }

        /// <summary>
        /// 远征开始的时候读，但是战斗过程中不改变
        /// </summary>
        public List<LJFighterInfo> HeroInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Both Lansquenet fields are opaque strings, so their format is set by whatever fills and
        /// reads them, not by this class.
        /// </summary>
        public string LansquenetCharInfo
        {
            get;
            set;
        }

        public string LansquenetOwnerInfo
        {
            get;
            set;
        }

      

        public int CurEnemyIcon
        {
            get;
            set;
        }

        public LJVipRankEnum CurEnemyVip
        {
            get;
            set;
        }

        /// <summary>
        /// 随机生成的敌人的基础信息
        /// </summary>
        public List<string> EnemyBaseInfos
        {
            // Nothing here ties the lengths or the order of EnemyBaseInfos and EnemyCharInfos
            // together.
            get;
            set;
        }

        /// <summary>
        /// 不在线的时候取的是Char数据库中的信息，然后转化成英雄的战斗信息
        /// </summary>
        public List<string> EnemyCharInfos
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 远征战斗返回结果
    /// </summary>
    public class LJExpeditionFightPrepareResultProtocol : LJFightePrepareResultBaseProtocol
    {
        /// <summary>
        /// It adds no members, so its content is entirely that of
        /// LJFightePrepareResultBaseProtocol.
        /// </summary>
        public LJExpeditionFightPrepareResultProtocol()
        {
        }
    }

    public class LJExpeditionFighteEndResultProtocol : LJFightEndResultBaseProtocol
    {
        public LJExpeditionFighteEndResultProtocol()
        {
        }

        //当前任务ID
        public int CurrentMission
        {
            get;
            set;
        }

        /// <summary>
        /// 当前对手的英雄详细信息,在线英雄是LJFighterInfo,不在线的英雄是剩下的血量，能量满的，这样做是为了不再客服端来回枚举，直接计算
        /// </summary>
        public string CurEnemyCharInfo
        {
            get;
            set;
        }

        public int CurEnemyIcon
        {
            get;
            set;
        }

        public LJVipRankEnum CurEnemyVip
        {
            get;
            set;
        }

        /// <summary>
        /// 打赢了才有的掉落
        /// </summary>
        public List<LJGoodsInfo> DrownItems
        {
            get;
            set;
        }

        /// <summary>
        /// Challenger and Accepter have the same names and LJFighterInfo list type as in
        /// LJFighteEndBase, so the end state comes back in the same shape as the fight-end input.
        /// </summary>
        public List<LJFighterInfo> Challenger
        {
            get;
            set;
        }

        public List<LJFighterInfo> Accepter
        {
            get;
            set;
        }
    }

    public class LJExpeditionResetResultProtocol : LJClientReicveProtocolBase
    {
        public LJExpeditionResetResultProtocol()
        {
        }
    }

    public class LJExpeditionReliveResultProtocol : LJClientReicveProtocolBase
    {
        public LJExpeditionReliveResultProtocol()
        {
        }

        /// <summary>
        /// 是否是援军
        /// </summary>
        public bool IsLansquenet
        {
            get;
            set;
        }

        /// <summary>
        /// 如果最后一个复活，也需要把信息broadcast出去用的，其他的时候是空的
        /// </summary>
        public LJFighterInfo HeroInfo
        {
            get;
            set;
        }
    }
}
