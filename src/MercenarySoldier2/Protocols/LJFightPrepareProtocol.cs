/*
 * Describes the input that sets up a fight. LJFightPrepareBase lists the lineup hero ids, the
 * substitute ids, the helping friends and two potion slot config ids, and
 * LJPVEFightePrepareProtocol adds the map and the mission. LJPveFriend picks a friend's hero by
 * character id and hero id, and LJPveFriendHeroInfo is the cacheable profile of such a friend and
 * hero.
 */
using System;
using System.Collections.Generic;


namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 战斗准备
    /// </summary>
    public class LJFightPrepareBase : LJClientSendProtocolBase
    {
        
        /// <summary>
        /// These are plain int ids, while LJFighterInfo.Id holds a hero id for a lineup slot and a
        /// config id for a substitute.
        /// </summary>
        public List<int> LineupHeroIds
        {
            get;
            set;
        }

        public List<int> SubstituteIds
        {
            get;
            set;
        }

        public List<LJPveFriend> Friends
        {
            get;
            set;
        }

        /// <summary>
        /// 第一个指定吃药格子
        /// </summary>
        public int Pos1ConfigId
        {
            get;
            set;
        }

        /// <summary>
        /// This is the second potion slot; LJFighteEndBase.UsePos1 and UsePos2 record whether each
        /// slot was used.
        /// </summary>
        public int Pos2ConfigId
        {
            get;
            set;
        }
    }

    public class LJPVEFightePrepareProtocol : LJFightPrepareBase
    {
        public LJPVEFightePrepareProtocol()
        {
        }

        public int MapId
        {
            get;
            set;
        }

        public int MissionId
        {
            get;
            set;
        }
    }

    public class LJPveFriend
    {
        public LJPveFriend()
        {

        }

        public string CharId
        {
            get;
            set;
        }

        public int HeroId
        {
            get;
            set;
        }

        public short Type
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Every member is a string, number, bool or LJ enum-named type, so binary caching works as
    /// long as those types are serializable.
    /// </summary>
    [Serializable] //被cache，需要序列化
    public class LJPveFriendHeroInfo
    {
        public string CharId
        {
            get;
            set;
        }

        public string CharName
        {
            get;
            set;
        }

        public short CharLevel
        {
            get;
            set;
        }

        public LJVipRankEnum VipRank
        {
            get;
            set;
        }

        public int CharIconId
        {
            get;
            set;
        }

        public bool IsPlayer
        {
            get;
            set;
        }

        public int HeroId
        {
            get;
            set;
        }

        public short Level
        {
            get;
            set;
        }

        public LJStarEnum Star
        {
            get;
            set;
        }

        public LJQualityEnum Quality
        {
            get;
            set;
        }

        public int FightValue
        {
            get;
            set;
        }
    }
}
