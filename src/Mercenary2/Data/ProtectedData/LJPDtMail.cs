using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// Builds a mail from the server's mail item. The attachment text lists "type|id|count"
    /// entries separated by ','.
    /// </summary>
    public class LJPDtMail : LJDtMail
    {
        public LJPDtMail()
        {
        }

        public bool Prepared { get; protected set; }

        /// <summary>
        /// Everything needed comes with the message, so the handler runs within this call.
        /// </summary>
        public void Prepare(LJMailItemProtocol info, DataPreparedHandler handler)
        {
            Id = info.Id;
            TabId = info.ConfigId;
            Type = (MailTypeEnum)(int)info.TypeEnum;
            SenderCharName = info.SendCharName;
            IsReaded = info.IsRead;
            Title = info.Title;
            Content = info.Content;
            CreateTime = info.CreateTime;
            EndTime = info.EndTime;
            SourceType = info.SourceType;
            MailProgress = info.MailProgress;

            AttachmentDesc = new List<AccItem>();
            foreach (List<int> entry in LJStringConverter.StringToListList<int>(info.AttachmentDesc))
            {
                if (entry.Count < 3)
                {
                    continue;
                }
                AccItem item = new AccItem();
                item.ItemType = entry[0];
                item.ItemId = entry[1];
                item.ItemCount = entry[2];
                AttachmentDesc.Add(item);
            }

            Prepared = true;
            if (handler != null)
            {
                handler();
            }
        }

        public void SetRead()
        {
            IsReaded = true;
        }
    }
}
