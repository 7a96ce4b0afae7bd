/*
 * Alliance war requests: reporting the end of a fight in a chapter, and fetching fight info by
 * chapter, mission and ranking.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 联盟战里的战斗结束协议
    /// </summary>
    public class LJAllianceFightEndProtocol : LJFighteEndBase
    {
        /// <summary>
        /// The chapter, added on top of the shared fight-end fields.
        /// </summary>
        public int ChapterId { get; set; }
    }

    /// <summary>
    /// 联盟战战斗信息
    /// </summary>
    public class LJAllianceFightInfoProtocol : LJClientSendProtocolBase
    {
        public int ChapterId { get; set; }
        
        public int MissionId { get; set; }

        public int Ranking { get; set; }        
    }

}
