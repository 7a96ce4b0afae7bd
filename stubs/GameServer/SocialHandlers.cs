// Stand-in for the game's server: friends (search, requests, presents of stamina and their
// awards, remark names) and chat (channels, messages pushed to the other players, black list).
// The other players are the other accounts on this server.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // the money key of stamina in a character change's Moneys (the client's MoneyStrength)
        private const string StrengthMoneyKey = "11";

        // every chat message sent on this server, oldest first
        private static readonly List<LJChatSendMessageNotifyProtocol> chatHistory = new List<LJChatSendMessageNotifyProtocol>();

        partial void RegisterSocial()
        {
            handlers[LJProtocolCode.LJFriendGetCharInfosCmd] = FriendGetCharInfos;
            handlers[LJProtocolCode.LJFriendSearchCmd] = FriendSearch;
            handlers[LJProtocolCode.LJFriendRequestCmd] = FriendRequest;
            handlers[LJProtocolCode.LJFriendGetRequestInfosCmd] = FriendGetRequestInfos;
            handlers[LJProtocolCode.LJFriendRequestOperateCmd] = FriendRequestOperate;
            handlers[LJProtocolCode.LJFriendAllRequestOptCmd] = FriendAllRequestOpt;
            handlers[LJProtocolCode.LJFriendDeleteCmd] = FriendDelete;
            handlers[LJProtocolCode.LJFriendGetStrangersCmd] = FriendGetStrangers;
            handlers[LJProtocolCode.LJFriendPresentXdlCmd] = FriendPresentXdl;
            handlers[LJProtocolCode.LJFriendAllPresentXdlCmd] = FriendAllPresentXdl;
            handlers[LJProtocolCode.LJFriendGetAwardInfosCmd] = FriendGetAwardInfos;
            handlers[LJProtocolCode.LJFriendGetAwardCmd] = FriendGetAward;
            handlers[LJProtocolCode.LJFriendGetAwardMoreCmd] = FriendGetAwardMore;
            handlers[LJProtocolCode.LJFriendChangeNameCmd] = FriendChangeName;
            handlers[LJProtocolCode.LJCharChatInfoCmd] = CharChatInfo;
            handlers[LJProtocolCode.LJChatSubscribeChannelCmd] = ChatSubscribeChannel;
            handlers[LJProtocolCode.LJChatSendMessageCmd] = ChatSendMessage;
            handlers[LJProtocolCode.LJChatAddBlacklistCmd] = ChatAddBlacklist;
            handlers[LJProtocolCode.LJChatRemoveBlacklistCmd] = ChatRemoveBlacklist;
        }

        private static Reply Error(byte errorId)
        {
            return Refusal(errorId);
        }

        private static int Icon(Player p)
        {
            int icon;
            return int.TryParse(p.HeadIcon, out icon) ? icon : 0;
        }

        private static LJStrangersInfo Stranger(Player p)
        {
            LJStrangersInfo info = new LJStrangersInfo();
            info.CharId = p.CharId;
            info.Name = p.Name;
            info.Level = p.Level;
            info.Icon = Icon(p);
            info.VipRank = p.VipLevel;
            return info;
        }

        /// <summary>
        /// The stamina presents a player may take a day: the last "level|limit" pair of the game
        /// master's FriendAwardXdlNum whose level the player has reached.
        /// </summary>
        private static int AwardLimit(Player p)
        {
            int limit = 0;
            foreach (string pair in GameMaster().Text("FriendAwardXdlNum").Split(','))
            {
                string[] parts = pair.Split('|');
                int level;
                int value;
                if (parts.Length == 2 && int.TryParse(parts[0], out level) && int.TryParse(parts[1], out value) && p.Level >= level)
                {
                    limit = value;
                }
            }
            return limit;
        }

        private static void NewDay(Player p)
        {
            if (p.PresentDay != DateTime.Today)
            {
                p.PresentDay = DateTime.Today;
                p.PresentedToday.Clear();
            }
            if (p.AwardDay != DateTime.Today)
            {
                p.AwardDay = DateTime.Today;
                p.AwardsTakenToday = 0;
            }
        }

        /// <summary>
        /// A character change carrying the player's stamina, so the client shows what it gained.
        /// </summary>
        private Reply StrengthChange()
        {
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.Moneys = new Dictionary<string, int>() { { StrengthMoneyKey, player.CurStrength } };
            return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
        }

        #region friends

        private IEnumerable<Reply> FriendGetCharInfos(JsonElement request)
        {
            NewDay(player);
            LJFriendGetCharInfosResultProtocol res = new LJFriendGetCharInfosResultProtocol();
            res.CharFriendInfos = new List<LJCharFriendInfo>();
            foreach (string id in player.FriendIds)
            {
                Player f = store.FindByCharId(id);
                LJCharFriendInfo info = new LJCharFriendInfo();
                info.CharId = f.CharId;
                string remark;
                info.Name = player.FriendRemarks.TryGetValue(id, out remark) ? remark : f.Name;
                info.Level = f.Level;
                info.Icon = Icon(f);
                info.VipRank = f.VipLevel;
                info.OnlineType = f.Session != null ? LJFriendOnlineType.Online : LJFriendOnlineType.Leave;
                info.IsSend = player.PresentedToday.Contains(id);
                res.CharFriendInfos.Add(info);
            }
            yield return new Reply(LJProtocolCode.LJFriendGetCharInfosResultCmd, res);
        }

        /// <summary>
        /// The players that are neither this one nor its friends.
        /// </summary>
        private IEnumerable<Reply> FriendGetStrangers(JsonElement request)
        {
            LJFriendGetStrangersResultProtocol res = new LJFriendGetStrangersResultProtocol();
            res.StrangersInfos = new List<LJStrangersInfo>();
            foreach (Player p in store.All)
            {
                if (p != player && !string.IsNullOrEmpty(p.Name) && !player.FriendIds.Contains(p.CharId))
                {
                    res.StrangersInfos.Add(Stranger(p));
                }
            }
            yield return new Reply(LJProtocolCode.LJFriendGetStrangersResultCmd, res);
        }

        /// <summary>
        /// Finds the other player whose character id (or name) is the one searched.
        /// </summary>
        private IEnumerable<Reply> FriendSearch(JsonElement request)
        {
            string id = GetString(request, "SearchId");
            if (string.IsNullOrEmpty(id))
            {
                yield return Error(ErrInvalid);
                yield break;
            }
            LJFriendSearchResultProtocol res = new LJFriendSearchResultProtocol();
            res.StrangersInfos = new List<LJStrangersInfo>();
            foreach (Player p in store.All)
            {
                if (p != player && (p.CharId == id || p.Name == id))
                {
                    res.StrangersInfos.Add(Stranger(p));
                }
            }
            yield return new Reply(LJProtocolCode.LJFriendSearchResultCmd, res);
        }

        /// <summary>
        /// A request to become friends waits on the other player until it answers it.
        /// </summary>
        private IEnumerable<Reply> FriendRequest(JsonElement request)
        {
            Player target = store.FindByCharId(GetString(request, "RequestId"));
            if (target == null || target == player || player.FriendIds.Contains(target.CharId))
            {
                yield return Error(ErrFriendAsk);
                yield break;
            }
            target.FriendRequests.RemoveAll(r => r.Key == player.CharId);
            target.FriendRequests.Add(new KeyValuePair<string, string>(player.CharId, GetString(request, "Message") ?? string.Empty));
            LJFriendRequestResultProtocol res = new LJFriendRequestResultProtocol();
            res.RequestId = target.CharId;
            yield return new Reply(LJProtocolCode.LJFriendRequestResultCmd, res);
        }

        private IEnumerable<Reply> FriendGetRequestInfos(JsonElement request)
        {
            LJFriendGetRequestInfosResultProtocol res = new LJFriendGetRequestInfosResultProtocol();
            res.RequestInfos = new List<LJFriendRequestInfo>();
            foreach (KeyValuePair<string, string> r in player.FriendRequests)
            {
                Player p = store.FindByCharId(r.Key);
                LJFriendRequestInfo info = new LJFriendRequestInfo();
                info.CharId = p.CharId;
                info.Name = p.Name;
                info.Level = p.Level;
                info.Icon = Icon(p);
                info.VipRank = p.VipLevel;
                info.Message = r.Value;
                res.RequestInfos.Add(info);
            }
            yield return new Reply(LJProtocolCode.LJFriendGetRequestInfosResultCmd, res);
        }

        /// <summary>
        /// Answers one request: accepting makes both players friends (while both have room under
        /// the game master's FriendTopLimit); either answer drops the request.
        /// </summary>
        private bool AnswerRequest(string askerId, LJFriendRequestOpt opt)
        {
            int found = player.FriendRequests.FindIndex(r => r.Key == askerId);
            Player asker = store.FindByCharId(askerId);
            if (found < 0 || asker == null)
            {
                return false;
            }
            if (opt == LJFriendRequestOpt.Accept)
            {
                int limit = GameMaster().Int("FriendTopLimit");
                if (player.FriendIds.Count >= limit || asker.FriendIds.Count >= limit)
                {
                    return false;
                }
                player.FriendIds.Add(askerId);
                asker.FriendIds.Add(player.CharId);
                asker.FriendRequests.RemoveAll(r => r.Key == player.CharId);
            }
            player.FriendRequests.RemoveAt(found);
            return true;
        }

        private IEnumerable<Reply> FriendRequestOperate(JsonElement request)
        {
            string askerId = GetString(request, "RequestId");
            LJFriendRequestOpt opt = (LJFriendRequestOpt)GetInt(request, "RequestOpt");
            if (!AnswerRequest(askerId, opt))
            {
                yield return Error(ErrFriendAnswer);
                yield break;
            }
            LJFriendRequestOperateResultProtocol res = new LJFriendRequestOperateResultProtocol();
            res.RequestId = askerId;
            res.RequestOpt = opt;
            yield return new Reply(LJProtocolCode.LJFriendRequestOperateResultCmd, res);
        }

        private IEnumerable<Reply> FriendAllRequestOpt(JsonElement request)
        {
            LJFriendRequestOpt opt = (LJFriendRequestOpt)GetInt(request, "RequestOpt");
            LJFriendAllRequestOptResultProtocol res = new LJFriendAllRequestOptResultProtocol();
            res.RequestOpt = opt;
            res.AlreadyAccepteList = new List<string>();
            foreach (KeyValuePair<string, string> r in new List<KeyValuePair<string, string>>(player.FriendRequests))
            {
                if (AnswerRequest(r.Key, opt))
                {
                    res.AlreadyAccepteList.Add(r.Key);
                }
            }
            yield return new Reply(LJProtocolCode.LJFriendAllRequestOptResultCmd, res);
        }

        private IEnumerable<Reply> FriendDelete(JsonElement request)
        {
            string id = GetString(request, "FriendId");
            Player friend = store.FindByCharId(id);
            if (friend == null || !player.FriendIds.Remove(id))
            {
                yield return Error(ErrInvalid);
                yield break;
            }
            friend.FriendIds.Remove(player.CharId);
            player.FriendRemarks.Remove(id);
            LJFriendDeleteResultProtocol res = new LJFriendDeleteResultProtocol();
            res.FriendId = id;
            yield return new Reply(LJProtocolCode.LJFriendDeleteResultCmd, res);
        }

        private IEnumerable<Reply> FriendChangeName(JsonElement request)
        {
            string id = GetString(request, "FriendId");
            string name = GetString(request, "Name");
            if (!player.FriendIds.Contains(id) || string.IsNullOrEmpty(name))
            {
                yield return Error(ErrInvalid);
                yield break;
            }
            player.FriendRemarks[id] = name;
            LJFriendChangeNameResultProtocol res = new LJFriendChangeNameResultProtocol();
            res.FriendId = id;
            res.Name = name;
            yield return new Reply(LJProtocolCode.LJFriendChangeNameResultCmd, res);
        }

        /// <summary>
        /// Presents a friend the game master's FriendPresentXdl stamina, once a day: it waits
        /// among the friend's awards.
        /// </summary>
        private bool Present(Player friend)
        {
            NewDay(player);
            if (friend == null || !player.FriendIds.Contains(friend.CharId) || player.PresentedToday.Contains(friend.CharId))
            {
                return false;
            }
            player.PresentedToday.Add(friend.CharId);
            LJFriendAwardInfo award = new LJFriendAwardInfo();
            award.CharId = player.CharId;
            award.Name = player.Name;
            award.Level = player.Level;
            award.Icon = Icon(player);
            award.VipRank = player.VipLevel;
            award.MoneyType = LJMoneyTypeEnum.XDL;
            award.MoneyNum = GameMaster().Int("FriendPresentXdl");
            friend.FriendAwards.Add(award);
            return true;
        }

        private IEnumerable<Reply> FriendPresentXdl(JsonElement request)
        {
            string id = GetString(request, "FriendId");
            if (!Present(store.FindByCharId(id)))
            {
                yield return Error(ErrPresented);
                yield break;
            }
            LJFriendPresentXdlResultProtocol res = new LJFriendPresentXdlResultProtocol();
            res.FriendId = id;
            yield return new Reply(LJProtocolCode.LJFriendPresentXdlResultCmd, res);
        }

        private IEnumerable<Reply> FriendAllPresentXdl(JsonElement request)
        {
            foreach (string id in player.FriendIds)
            {
                Present(store.FindByCharId(id));
            }
            yield return new Reply(LJProtocolCode.LJFriendAllPresentXdlResultCmd, new LJFriendAllPresentXdlResultProtocol());
        }

        private IEnumerable<Reply> FriendGetAwardInfos(JsonElement request)
        {
            NewDay(player);
            LJFriendGetAwardInfosResultProtocol res = new LJFriendGetAwardInfosResultProtocol();
            res.RemainAwardXdlNum = Math.Max(0, AwardLimit(player) - player.AwardsTakenToday);
            res.AwardInfos = player.FriendAwards;
            yield return new Reply(LJProtocolCode.LJFriendGetAwardInfosResultCmd, res);
        }

        /// <summary>
        /// Takes a waiting award while the day's limit allows: its stamina goes to the player.
        /// </summary>
        private bool TakeAward(LJFriendAwardInfo award)
        {
            NewDay(player);
            if (award == null || player.AwardsTakenToday >= AwardLimit(player))
            {
                return false;
            }
            player.FriendAwards.Remove(award);
            player.AwardsTakenToday++;
            player.CurStrength += award.MoneyNum;
            return true;
        }

        private IEnumerable<Reply> FriendGetAward(JsonElement request)
        {
            string id = GetString(request, "FriendId");
            LJMoneyTypeEnum type = (LJMoneyTypeEnum)GetInt(request, "MoneyType");
            if (!TakeAward(player.FriendAwards.Find(a => a.CharId == id && a.MoneyType == type)))
            {
                yield return Error(ErrNoStamina);
                yield break;
            }
            LJFriendGetAwardResultProtocol res = new LJFriendGetAwardResultProtocol();
            res.FriendId = id;
            res.MoneyType = type;
            yield return StrengthChange();
            yield return new Reply(LJProtocolCode.LJFriendGetAwardResultCmd, res);
        }

        private IEnumerable<Reply> FriendGetAwardMore(JsonElement request)
        {
            LJFriendGetAwardMoreResultProtocol res = new LJFriendGetAwardMoreResultProtocol();
            res.AlreadyAwards = new List<LJFriendAwardInfo>();
            foreach (LJFriendAwardInfo award in new List<LJFriendAwardInfo>(player.FriendAwards))
            {
                if (TakeAward(award))
                {
                    res.AlreadyAwards.Add(award);
                }
            }
            yield return StrengthChange();
            yield return new Reply(LJProtocolCode.LJFriendGetAwardMoreResultCmd, res);
        }

        #endregion

        #region chat

        private static ChatCharInfo ChatChar(Player p)
        {
            ChatCharInfo info = new ChatCharInfo();
            info.CharId = p.CharId;
            info.CharName = p.Name;
            info.LogoId = Icon(p);
            info.VipRank = p.VipLevel;
            info.Level = (short)p.Level;
            info.Alliance = string.Empty;
            return info;
        }

        private IEnumerable<Reply> CharChatInfo(JsonElement request)
        {
            LJChatInfoResultProtocol res = new LJChatInfoResultProtocol();
            res.BlackList = player.BlackList.ConvertAll(id => ChatChar(store.FindByCharId(id)));
            res.WorldUsedTimes = player.WorldChatUsedTimes;
            yield return new Reply(LJProtocolCode.LJCharChatInfoResultCmd, res);
        }

        /// <summary>
        /// Whether a message reaches this player: on its channel (a private one only between its
        /// two players) and not from a player it black-listed.
        /// </summary>
        private static bool Reaches(LJChatSendMessageNotifyProtocol message, Player p)
        {
            if (p.BlackList.Contains(message.Sender.CharId))
            {
                return false;
            }
            if (message.Channel == LJChatChannelTypeEnum.Privacy)
            {
                return message.TargetInfo == p.CharId || message.Sender.CharId == p.CharId;
            }
            return true;
        }

        /// <summary>
        /// The player listens to one channel; the answer brings that channel's messages sent
        /// after the given time (all of them for none).
        /// </summary>
        private IEnumerable<Reply> ChatSubscribeChannel(JsonElement request)
        {
            player.ChatChannel = (LJChatChannelTypeEnum)GetInt(request, "Channel");
            long since = GetLong(request, "HistoryTime");
            LJChatSubscribeChannelResultProtocol res = new LJChatSubscribeChannelResultProtocol();
            res.Channel = player.ChatChannel;
            res.HistoryMessage = chatHistory.FindAll(m => m.Channel == res.Channel && Reaches(m, player) &&
                (since <= 0 || DateTime.FromBinary(m.SendTime) > DateTime.FromBinary(since)));
            yield return new Reply(LJProtocolCode.LJChatSubscribeChannelResultCmd, res);
        }

        /// <summary>
        /// A private message (one with a target) goes to its target; any other goes on the
        /// sender's channel to every online player listening to it. The sender gets it back as
        /// the others do; a player that black-listed the sender gets nothing. World messages past
        /// the free ones are paid.
        /// </summary>
        private IEnumerable<Reply> ChatSendMessage(JsonElement request)
        {
            string content = GetString(request, "Content");
            string targetId = GetString(request, "PrivacyCharId");
            Player target = string.IsNullOrEmpty(targetId) ? null : store.FindByCharId(targetId);
            LJChatChannelTypeEnum channel = target != null ? LJChatChannelTypeEnum.Privacy : player.ChatChannel;
            if (string.IsNullOrEmpty(content) || (!string.IsNullOrEmpty(targetId) && target == null) ||
                channel == LJChatChannelTypeEnum.None || channel == LJChatChannelTypeEnum.Privacy && target == null)
            {
                yield return Error(ErrNoChatTarget);
                yield break;
            }
            if (channel == LJChatChannelTypeEnum.World)
            {
                // past the VIP level's free world messages (-1: no limit) each costs the game
                // master's WorldMoney ("type|amount"), paid in diamonds
                ConfigRow vip = VipRow();
                if (vip != null && vip.Int("WorldChatFreeNum") >= 0 && player.WorldChatUsedTimes >= vip.Int("WorldChatFreeNum"))
                {
                    int cost = int.Parse(GameMaster().Text("WorldMoney").Split('|')[1]);
                    if (player.Diamond < cost)
                    {
                        yield return Error(ErrDiamondsTooFew);
                        yield break;
                    }
                    player.Diamond -= cost;
                    LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
                    change.Moneys = new Dictionary<string, int>() { { "4", player.Diamond } };
                    yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
                }
                player.WorldChatUsedTimes++;
            }
            LJChatSendMessageNotifyProtocol message = new LJChatSendMessageNotifyProtocol();
            message.Channel = channel;
            message.Sender = ChatChar(player);
            message.TargetInfo = target != null ? target.CharId : string.Empty;
            message.Content = content;
            message.SendTime = DateTime.Now.ToBinary();
            chatHistory.Add(message);
            foreach (Player p in store.All)
            {
                if (p != player && Reaches(message, p) && (channel == LJChatChannelTypeEnum.Privacy || p.ChatChannel == channel))
                {
                    Push(p, new Reply(LJProtocolCode.LJChatSendMessageNotifyCmd, message));
                }
            }
            yield return new Reply(LJProtocolCode.LJChatSendMessageNotifyCmd, message);
        }

        private IEnumerable<Reply> ChatAddBlacklist(JsonElement request)
        {
            string id = GetString(request, "CharId");
            if (store.FindByCharId(id) == null || id == player.CharId || player.BlackList.Contains(id))
            {
                yield return Error(ErrBlacklist);
                yield break;
            }
            player.BlackList.Add(id);
            yield return new Reply(LJProtocolCode.LJChatAddBlacklistResultCmd, new object());
        }

        private IEnumerable<Reply> ChatRemoveBlacklist(JsonElement request)
        {
            if (!player.BlackList.Remove(GetString(request, "CharId")))
            {
                yield return Error(ErrInvalid);
                yield break;
            }
            yield return new Reply(LJProtocolCode.LJChatRemoveBlacklistResultCmd, new object());
        }

        #endregion

        /// <summary>
        /// Gives a mail's attachment ("type|id|count" entries, the client's drop types): gold,
        /// diamonds and stamina to the player, the money changes onto the answer; items to the bag.
        /// </summary>
        private void GiveAttachment(LJMailItemProtocol mail, LJCharChangeResultProtocol res)
        {
            res.Moneys = new Dictionary<string, int>();
            foreach (string entry in (mail.AttachmentDesc ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('|');
                if (parts.Length < 3)
                {
                    continue;
                }
                LJDropDownEnum type = (LJDropDownEnum)int.Parse(parts[0]);
                int count = int.Parse(parts[2]);
                if (type == LJDropDownEnum.Gold)
                {
                    player.Gold += count;
                    res.Moneys["10"] = player.Gold;
                }
                else if (type == LJDropDownEnum.Diamond)
                {
                    player.Diamond += count;
                    res.Moneys["4"] = player.Diamond;
                }
                else if (type == LJDropDownEnum.XDL)
                {
                    player.CurStrength += count;
                    res.Moneys[StrengthMoneyKey] = player.CurStrength;
                }
                else if (type == LJDropDownEnum.Item)
                {
                    player.AddItem(int.Parse(parts[1]), count);
                }
            }
        }
    }
}
