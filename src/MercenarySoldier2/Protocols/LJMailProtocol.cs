using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// A mail item derives from the receive-protocol base even though it also appears as an element
    /// of LJMailListResultProtocol.List.
    /// </summary>
    public class LJMailItemProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 邮件类型
        /// </summary>
        public LJMailTypeEnum TypeEnum { get; set; }

        /// <summary>
        /// 发送者角码色ID
        /// </summary>
        public string SendCharId { get; set; }

        /// <summary>
        /// 发送者的角色名
        /// </summary>
        public string SendCharName { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// 是否已领取
        /// </summary>
        public bool IsRecive { get; set; }

        /// <summary>
        /// 对应的系统公告表中的ID
        /// </summary>
        public int ConfigId { get; set; }

        /// <summary>
        /// 是否动态更新
        /// </summary>
        public bool IsDynUpdate { get; set; }

        /// <summary>
        /// 公告标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 邮件内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 附件说明
        /// </summary>
        public string AttachmentDesc { get; set; }

        /// <summary>
        /// 邮件创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 邮件截止时间（为空代表无限）
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// This is the source of the mail, as an LJOptTypeEnum value. It is stored alongside
        /// ConfigId and is not derived from it.
        /// </summary>
        public LJOptTypeEnum SourceType { get; set; }

        /// <summary>
        /// 活动进度信息
        /// </summary>
        public string MailProgress { get; set; }
    }

    /// <summary>
    /// List replaces the mailbox contents. An entry's EndTime of null means it never expires, so
    /// sorting or filtering by expiry must handle null.
    /// </summary>
    public class LJMailListResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 邮件列表
        /// </summary>
        public List<LJMailItemProtocol> List { get; set; }
    }
}
