/*
 * Client request payloads for the arena: fetching your own info, saving a lineup, challenging a
 * ranked player and fetching the top ranks.
 */
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 请求个人竞技场信息
    /// </summary>
    public class LJArenaCharInfoProtocol : LJClientSendProtocolBase {}

    /// <summary>
    /// 修改玩家阵型
    /// </summary>
    public class LJArenaChangeLineupProtocol : LJClientSendProtocolBase
    {
        public List<int> LineupHeroIds { get; set; }
    }

    /// <summary>
    /// 战斗协议
    /// </summary>
    public class LJArenaChallengeProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// The challenged player's ID, sent in the same request as that player's Rank and the
        /// attacking lineup.
        /// </summary>
        public string CharId { get; set; }

        public int Rank { get; set; }

        public List<int> LineupHeroIds { get; set; }
    }

    /// <summary>
    /// 请求竞技场排行前列的玩家信息
    /// </summary>
    public class LJArenaTopInfosProtocol : LJClientSendProtocolBase
    {
        public long TopPlayersTime { get; set; }
    }
}
