using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One attachment of a mail: drop type, item id and count.
    /// </summary>
    public class AccItem
    {
        public int ItemType;
        public int ItemId;
        public int ItemCount;
    }

    /// <summary>
    /// A mail of the player, as the server sent it.
    /// </summary>
    public class LJDtMail
    {
        public LJDtMail()
        {
            AttachmentDesc = new List<AccItem>();
        }

        public string Id { get; protected set; }
        /// <summary>
        /// Row of the mail table.
        /// </summary>
        public int TabId { get; protected set; }
        public MailTypeEnum Type { get; protected set; }
        public string SenderCharName { get; protected set; }
        public bool IsReaded { get; protected set; }
        public string Title { get; protected set; }
        public string Content { get; protected set; }
        public List<AccItem> AttachmentDesc { get; protected set; }
        public DateTime CreateTime { get; protected set; }
        public DateTime? EndTime { get; protected set; }
        public LJOptTypeEnum SourceType { get; protected set; }
        public string MailProgress { get; protected set; }
    }
}
