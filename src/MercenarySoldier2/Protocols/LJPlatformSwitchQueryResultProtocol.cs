/*
 * Data-only response messages that the client receives, each deriving from
 * LJClientReicveProtocolBase with no logic of its own. They cover an account-info query, a bind
 * result with new character info and an error code, a friend-hero fight info list, and a set of
 * labyrinth responses: info, enter, exit, buy step, remove, war end, reset, pass award and flash.
 */
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJPlatformSwitchQueryResultProtocol : LJClientReicveProtocolBase
    {
        public LJAccountInfo AccountInfo { get; set; }
    }

    public class LJCharUpdateFileResultProtocol : LJClientReicveProtocolBase
    {
    }

    public class LJCharBindResultProtocol : LJClientReicveProtocolBase
    {
        public LJCaldalioCharInfo NewInfo { get; set; }

        /// <summary>
        /// 错误码（0为成功）
        /// </summary>
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// RemainFreeStepNum, DiamandStepTotal and TodayBuyNum share names with fields in the buy-step
    /// and remove results below, so those later responses can be matched to these fields one by
    /// one.
    /// </summary>
    public class LJGetCharLabyrinthInfoResultProtocol : LJClientReicveProtocolBase
    {
        public int ConfigId { get; set; }
        public int CurrentPointId { get; set; }
        public List<int> AlreadyPassPoints { get; set; }
        public int AlreadyFoundBoxNum { get; set; }
        public int AlreadyFoundMonsterNum { get; set; }
        public int RemainFreeStepNum { get; set; }
        public int DiamandStepTotal { get; set; }
        public int TodayBuyNum { get; set; }
        public int TodayResetNum { get; set; }
        public List<int> Heres { get; set; }
    }

    public class LJFriendFightInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 信息
        /// </summary>
        public List<LJPveFriendHeroInfo> FriendHeroInfo { get; set; }
    }

    public class LJCharLabyrinthEnterResultProtocol : LJClientReicveProtocolBase
    {
        public int ConfigId { get; set; }
        public int PointId { get; set; }
        /// <summary>
        /// Both hero fields are plain strings here, while LJFriendFightInfoResultProtocol carries a
        /// typed list, so readers must parse these strings themselves.
        /// </summary>
        public string FriendHeroInfo { get; set; }
        public string HeroInfos { get; set; }
    }

    public class LJCharLabyrinthExitResultProtocol : LJClientReicveProtocolBase
    {
    }

    public class LJCharLabyrinthBuyStepResultProtocol : LJClientReicveProtocolBase
    {
        public int DiamandStepTotal { get; set; }
        public int TodayBuyNum { get; set; }
    }

    public class LJCharLabyrinthRemoveResultProtocol : LJClientReicveProtocolBase
    {
        public int RemainFreeStepNum { get; set; }
        public int DiamandStepTotal { get; set; }
        public List<LJGoodsInfo> GoodsInfos { get; set; }

        /// <summary>
        /// Nests a fight-prepare result as a property. LJAllianceFightPrepareResultProtocol derives
        /// from a fight-prepare base instead.
        /// </summary>
        public LJFightePrepareResultProtocol FightePrepareResult { get; set; }
    }

    public class LJCharLabyrinthWarEndResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// Nests the fight-end result as a property rather than deriving from
        /// LJFightEndResultBaseProtocol.
        /// </summary>
        public LJFightEndResultBaseProtocol FightEndResult { get; set; }
    }

    public class LJCharLabyrinthResetResultProtocol : LJClientReicveProtocolBase
    {
        public int ConfigId { get; set; }
        public int TodayResetNum { get; set; }
    }

    public class LJCharLabyrinthGetPassAwardResultProtocol : LJClientReicveProtocolBase
    {
        public List<LJGoodsInfo> GoodsInfos { get; set; }
    }

    public class LJCharLabyrinthFlashResultProtocol : LJClientReicveProtocolBase
    {
        public int CurrentPoint { get; set; }
    }
}
