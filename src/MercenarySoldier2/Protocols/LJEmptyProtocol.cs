namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 没有字段的协议: 只靠协议号区分 (发送和接收都用)
    /// </summary>
    public class LJEmptyProtocol : LJClientSendProtocolBase
    {
        public LJEmptyProtocol()
        {
        }
    }
}
