/*
 * A request that sends mail to an alliance while naming only a ChapterId, with no alliance id or
 * mail content.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 给工会发送邮件
    /// </summary>
    public class LJTestSendAllianceMailProtocol : LJClientSendProtocolBase
    {
        public LJTestSendAllianceMailProtocol()
        {
        }

        public int ChapterId
        {
            get;
            set;
        }

       
    }
}
