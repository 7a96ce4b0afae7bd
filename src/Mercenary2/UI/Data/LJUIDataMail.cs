/*
 * Holds the data the mail screens display. Each MailItem is one list entry and can link a MailInfo
 * that carries its text and its attachment ItemInfo lists. LJUIDataMail is a lazily built shared
 * instance that keeps the list of mail entries and the selected position in that list. Its
 * Instance getter replaces a disposed instance with a new one, so callers that read it after
 * disposal get an empty mailList and selMailIndex back at -1.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Data
{
    public class MailItem
    {
        public DateTime createTime;   //邮件创建时间
        public bool isReaded;    //状态2--已读否  (未读为false,已读为true)
        public string title = string.Empty;    //邮件标题
        public string from = string.Empty;    //状态3--来自于
        public string id;        //邮件对应id
        public int TabId;
        public MailTypeEnum type;
        public MailTemplate template;
        public MailInfo mailInfo;
        public LJOptTypeEnum sourceType;
        public string time = string.Empty;    //邮件创建时间
    }
    public class ItemInfo
    {
        public object icon;
        public string name = string.Empty;
        public int Id { get; set; }

        public int Number { get; set; }
        public bool IsFrag { get; set; }
        public LJItemTypeEnum ItemType { get; set; }
        public byte Quality { get; set; }
        public LJDropDownEnum DropType { get; set; }
    }

    public class MailInfo
    {
        public string title = string.Empty;   //邮件标题
        public string from = string.Empty;    //状态1--发件人
        public string to = string.Empty;      //状态2--收件人
        public string content = string.Empty; //状态3--发件内容

        public List<ItemInfo> Money = new List<ItemInfo>(); //状态4--附件(体力)
        public List<ItemInfo> Item = new List<ItemInfo>(); //状态4--附件(物品)
        public LJOptTypeEnum SourceType { set; get; }

        public string MailProgress = string.Empty;
    }

    public class LJUIDataMail : LJUIData
    {
        private static LJUIDataMail handler = null;
        public List<MailItem> mailList = new List<MailItem>();
        /// <summary>
        /// Starts at -1, which is outside every valid index of mailList.
        /// </summary>
        public int selMailIndex = -1;
        public LJUIData.UICallBack UpdataCb;

        public static LJUIDataMail Instance
        {
            get
            {
                // A disposed instance is dropped here, so the next check builds a fresh one
                // instead of handing back the disposed object.
                if (handler != null && handler.IsDispose)
                    handler = null;

                if (handler == null)
                    handler = new LJUIDataMail();

                return handler;
            }
        }
    }
}
