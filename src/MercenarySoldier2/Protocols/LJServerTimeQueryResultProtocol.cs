/*
 * Holds the server's reply to a time query: the server time as a 64-bit number, next to the base
 * class's members.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 服务器时间查询结果
    /// </summary>
    public class LJServerTimeQueryResultProtocol : LJClientReicveProtocolBase
    {
        public LJServerTimeQueryResultProtocol()
        {
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public long ServerTime { get; set; }
    }
}
