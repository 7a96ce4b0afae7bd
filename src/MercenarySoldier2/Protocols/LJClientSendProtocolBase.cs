namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 客户端发送协议的基类: 协议的公开属性和字段就是消息体
    /// </summary>
    public class LJClientSendProtocolBase
    {
        public LJClientSendProtocolBase()
        {
        }

        /// <summary>
        /// 等待回应的秒数: 发出后这么久没有收到任何消息, 连接算作已断开. 0或负数(-1)不等待.
        /// </summary>
        public float fReConnect;
    }
}
