/*
 * Holds the chat screens' shared state in one lazily created instance: per-channel message lists,
 * the active tab, blacklist and chat-target details, and world-chat cost settings. It also packs a
 * chat or war-report entry into one newline-separated string and parses it back into this object's
 * fields. GetHistoryTime reads the list selected by tabIndex.
 */
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataChat : LJUIData
    {
        /// <summary>
        /// Values start at 1, so chat is 1 and warReport is 2; these numbers are what SetChatMsg
        /// writes and GetChatMsg parses.
        /// </summary>
        public enum ChatType
        {
            chat = 1,
            warReport
        }
        public byte tabIndex;
        public byte oldTabIndex = 4;
        public byte maxNum;
        public int worldChatUseNum;
        public byte wordChatCost;
        public byte worldChatCd;
        public byte worldChatLevel;
        public byte blacklistNumber;
        public byte OtherChannelCD;
        public LJChatChannelTypeEnum Channel;
        public string userId;
        public int allianceId;
        public int listCount;
        public bool inMaze;
        public bool blackListPanelInit;
        public bool blackListPanelShow;
        public LJUIData.UICallBack chatMainPanelChangeTabCallBack;
        public bool inPrivaceChannel;

        //每一个聊天内容 的 参数列表  以\n分隔
        public string UserNameAttack;
        /// <summary>
        /// Filled by GetChatMsg from fields 2 to 4 of a parsed message.
        /// </summary>
        public string UserNameDefense;
        public string ChatContent;
        /// <summary>
        /// Set by GetChatMsg only for war reports; other messages leave the previous value in
        /// place.
        /// </summary>
        public string WarId;
        public string WarIdToShow;
        public List<LJChatSendMessageNotifyProtocol> worldChatList = new List<LJChatSendMessageNotifyProtocol>();

        public List<LJChatSendMessageNotifyProtocol> allianceChatList = new List<LJChatSendMessageNotifyProtocol>();

        public List<LJChatSendMessageNotifyProtocol> privateChatList = new List<LJChatSendMessageNotifyProtocol>();
        public int worldChatFreeNum = -1;
        public LJMoneyTypeEnum worldChatCostType = LJMoneyTypeEnum.Diamond;
        public DateTime oldWorldTime = new DateTime(1990, 10, 14);
        public int VipLevelChatNum = -1;
        private static LJUIDataChat handler = null;
        public bool canClickRemoveBtn = true;
        public int changedTab = -1;

        public LJUIDataChat()
        {
        }

        /// <summary>
        /// If the held instance reports IsDispose, it is dropped and a new one is built, so callers
        /// after disposal get fresh defaults and empty lists rather than stale state.
        /// </summary>
        public static LJUIDataChat Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataChat();
                }
                return handler;
            }
        }

        public ushort userLevel { get; set; }//用户等级

        public string allianceName { get; set; }//联盟名称

        public ChatCharInfo touchTargetInfo { get; set; }//触摸到的目标

        public List<ChatCharInfo> BlackList { get; set; }//黑名单列表

        public int blackListTouchIndex { get; set; }//点击的黑名单序列号

        public string chatTarget { get; set; }//将要聊天的对象

        public ChatCharInfo chatTargetInfo { get; set; }//当前聊天对象

        public string PrivacyCharId = string.Empty;
        public string PrivacyCharName = string.Empty;
        public string Content = string.Empty;
        public ChatType chatType = ChatType.chat;
        /// <summary>
        /// For chat, "Ann", "Bo", "hi" gives "null\n1\nAnn\nBo\nhi"; for warReport it gives
        /// "\n2\nAnn\nBo\nhi", an empty first field. Any other type returns an empty string.
        /// </summary>
        public string SetChatMsg(ChatType type, string UserNameAttack, string UserNameDefense, string ChatContent)
        {
            string strChatMsg = string.Empty;
            if (type == ChatType.chat)
            {
                // GetHashCode on this int-backed enum yields its numeric value, which GetChatMsg
                // reads back with int.Parse.
                strChatMsg = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", "null", type.GetHashCode(), UserNameAttack, UserNameDefense, ChatContent);
            }
            else if (type == ChatType.warReport)
            {
                strChatMsg = string.Format("\n{0}\n{1}\n{2}\n{3}", type.GetHashCode(), UserNameAttack, UserNameDefense, ChatContent);
            }
            return strChatMsg;
        }

        public bool GetChatMsg(string chatMsg)
        {
            if (string.IsNullOrEmpty(chatMsg))
            {
                return false;
            }
            // Splitting into at most five parts keeps newlines inside the content:
            // "null\n1\nA\nB\nx\ny" yields content "x\ny".
            string[] arrayData = chatMsg.Split(new char[] { '\n' }, 5);
            if (arrayData.Length < 5)
            {
                return false;
            }
            // int.Parse throws if field 1 is not a number, so the method returns false only for
            // empty input or fewer than five fields.
            chatType = (ChatType)int.Parse(arrayData[1]);
            UserNameAttack = arrayData[2];
            UserNameDefense = arrayData[3];
            ChatContent = arrayData[4];
            if (chatType == ChatType.warReport)
            {
                WarId = arrayData[0];
            }
            return true;
        }

        //得到消息列表中最新的一条消息的时间
        public long GetHistoryTime()
        {
            // Tab 0 is world, 1 alliance and 2 private; the last list entry is taken as the
            // newest.
            if (tabIndex == 0 && worldChatList != null &&
                worldChatList.Count != 0)
            {
                return worldChatList[worldChatList.Count - 1].SendTime;
            }
            else if (tabIndex == 1 && allianceChatList != null &&
                       allianceChatList.Count != 0)
            {
                return allianceChatList[allianceChatList.Count - 1].SendTime;
            }
            else if (tabIndex == 2 && privateChatList != null &&
                    privateChatList.Count != 0)
            {
                return privateChatList[privateChatList.Count - 1].SendTime;
            }
            // Returned when the tab is not 0 to 2 or the chosen list is null or empty.
            return DateTime.MinValue.Ticks;
        }
    }
}
