// Stand-in for the game's server: a player's friends, friend requests, stamina presents and chat
// state (black list, subscribed channel, world messages used), and the reward mail a new
// character gets.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        public List<string> FriendIds = new List<string>();
        // the remark names this player gave its friends, by friend
        public Dictionary<string, string> FriendRemarks = new Dictionary<string, string>();
        // requests to become this player's friend: the asker and its message
        public List<KeyValuePair<string, string>> FriendRequests = new List<KeyValuePair<string, string>>();
        // the friends this player presented stamina to today
        public List<string> PresentedToday = new List<string>();
        public DateTime PresentDay = DateTime.MinValue;
        // stamina presents waiting to be taken, and how many were taken today
        public List<LJFriendAwardInfo> FriendAwards = new List<LJFriendAwardInfo>();
        public int AwardsTakenToday;
        public DateTime AwardDay = DateTime.MinValue;

        public List<string> BlackList = new List<string>();
        public LJChatChannelTypeEnum ChatChannel = LJChatChannelTypeEnum.None;
        public int WorldChatUsedTimes;

        /// <summary>
        /// The mails of the mail table marked for new characters, with their attachments
        /// ("type|id|count" entries as the client reads them).
        /// </summary>
        public void AddCreateMails()
        {
            foreach (ConfigRow row in ConfigTable.Get("Mail").Rows)
            {
                if (row.Int("CharCreateCheck") != 1)
                {
                    continue;
                }
                LJMailItemProtocol mail = new LJMailItemProtocol();
                mail.Id = row.Text("Id");
                mail.ConfigId = row.Int("Id");
                mail.TypeEnum = LJMailTypeEnum.System;
                mail.SendCharId = "0";
                mail.SendCharName = row.Text("From");
                mail.Title = row.Text("Title");
                mail.Content = row.Text("Desc");
                mail.AttachmentDesc = row.Text("DropList");
                mail.CreateTime = DateTime.Now;
                Mails.Add(mail);
            }
        }
    }
}
