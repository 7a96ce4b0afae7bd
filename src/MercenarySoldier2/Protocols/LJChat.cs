/*
 * Holds chat data. ChatCharInfo is a compact sender profile, and LJChatInfoResultProtocol returns
 * the block list as a list of such profiles, together with the world channel's use count and
 * cooldown end.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// Caching only succeeds if every member type is serializable too; the current members are
    /// strings, numbers and LJVipRankEnum.
    /// </summary>
    [Serializable] //被cache，需要序列化
    public class ChatCharInfo
    {
        public ChatCharInfo()
        {
        }

        public string CharId
        {
            get;
            set;
        }

        public string CharName
        {
            get;
            set;
        }

        public int LogoId
        {
            get;
            set;
        }

        public LJVipRankEnum VipRank
        {
            get;
            set;
        }

        public Int16 Level
        {
            get;
            set;
        }
        //工会名称
        public string Alliance
        {
            get;
            set;
        }
    }
    //角色聊天记录 和黑名单
    public class LJChatInfoResultProtocol : LJClientReicveProtocolBase
    {
        public LJChatInfoResultProtocol()
        {
        }
        //全部角色叫Id
        public List<ChatCharInfo> BlackList
        {
            get;
            set;
        }
        //世界频道
        public int WorldUsedTimes
        {
            get;
            set;
        }

        public DateTime WorldCoolDownTime
        {
            get;
            set;
        }
    }

}
