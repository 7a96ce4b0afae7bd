/*
 * A request that mails one user. ConfigId and the Attachment string set what is sent, Title and
 * Content form the mail, UserId picks the recipient and OptType marks the kind of operation.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 发送列表生成的掉落
    /// </summary>
    public class LJTestMailSendCharProtocol : LJClientSendProtocolBase
    {
        public LJTestMailSendCharProtocol()
        {
        }

        public int ConfigId
        {
            get;
            set;
        }

        /// <summary>
        /// 附件
        /// </summary>
        public string Attachment
        {
            get;
            set;
        }

        /// <summary>
        /// 邮件的标题(敏感字、限制长度、web端参数非法字符过滤)
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// 邮件正文(敏感字、限制长度、web端参数非法字符过滤)
        /// </summary>
        public string Content
        {
            get;
            set;
        }
        
        /// <summary>
        /// The recipient is named by a long here, unlike the string CharId that names characters in
        /// other messages.
        /// </summary>
        public long UserId
        {
            get;
            set;
        }

        /// <summary>
        /// 零花还是掉落
        /// </summary>
        public LJOptTypeEnum OptType
        {
            get;
            set;
        }
    }
}
