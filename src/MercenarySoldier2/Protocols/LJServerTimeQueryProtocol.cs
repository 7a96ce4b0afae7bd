/*
 * Asks for the server time and carries the client's own send time as a long rather than a
 * DateTime.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 客户端获取服务器时间
    /// </summary>
    public class LJServerTimeQueryProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 发送时的时间
        /// </summary>
        public long ClientTime
        {
            get;
            set;
        }
    }
}
