namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 阅读邮件的协议
    /// </summary>
    public class LJMailReadProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 邮件的id
        /// </summary>
        public string MailId { get; set; }
    }

    /// <summary>
    /// 领取邮件的协议
    /// </summary>
    public class LJMailReciveProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 邮件的id
        /// </summary>
        public string MailId { get; set; }
    }

}
