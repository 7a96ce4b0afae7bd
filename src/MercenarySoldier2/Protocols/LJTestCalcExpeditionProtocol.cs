/*
 * A request with no fields of its own, so its type alone makes up the message.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 生成玩家的Rank信息
    /// </summary>
    public class LJTestCalcExpeditionProtocol : LJClientSendProtocolBase
    {
        public LJTestCalcExpeditionProtocol()
        {
        }
    }
}
