// Stand-in for the game's server: answers each request code with the result code and result
// protocol that the client reads, computed from the session's player and the request.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;
using Socket.Client;

namespace GameServer
{
    public class Reply
    {
        public Reply(LJProtocolCode code, object body)
        {
            Code = (int)code;
            Body = body == null ? new byte[0] : JsonBody.Serialize(body);
        }

        public int Code { get; private set; }
        public byte[] Body { get; private set; }
    }

    /// <summary>
    /// One per connection: the player logged in on it and the handlers by request code. A request
    /// with no handler of its own gets an empty result under its result code (request code +
    /// 100000) when that code exists; a purchase is always answered unpaid. Each job area's
    /// handlers stand in a file of their own (a part of this class), registered by its Register
    /// method here.
    /// </summary>
    public partial class RequestHandler
    {
        private const int ResultOffset = 100000;

        private readonly PlayerStore store;
        private readonly Dictionary<LJProtocolCode, Func<JsonElement, IEnumerable<Reply>>> handlers;
        private Player player;
        private ServerSession session;

        public RequestHandler(PlayerStore store)
        {
            this.store = store;
            handlers = new Dictionary<LJProtocolCode, Func<JsonElement, IEnumerable<Reply>>>();
            handlers[LJProtocolCode.LJHeartPackeage] = Heartbeat;
            handlers[LJProtocolCode.LJClientLoginCmd] = Login;
            handlers[LJProtocolCode.LJCaldalioClientLoginCmd] = CaldalioLogin;
            handlers[LJProtocolCode.LJServerTimeQueryCmd] = ServerTime;
            handlers[LJProtocolCode.LJCharInfoCmd] = CharInfo;
            handlers[LJProtocolCode.LJCharRenameCmd] = CharRename;
            handlers[LJProtocolCode.LJCharChangeIconCmd] = CharChangeIcon;
            handlers[LJProtocolCode.LJCharChangeLanguageCmd] = CharChangeLanguage;
            handlers[LJProtocolCode.LJCharGuideFinishCmd] = GuideFinish;
            handlers[LJProtocolCode.LJCharStoryFinishCmd] = StoryFinish;
            handlers[LJProtocolCode.LJHeroInfosCmd] = HeroInfos;
            handlers[LJProtocolCode.LJMapInfosCmd] = MapInfos;
            handlers[LJProtocolCode.LJCharBagInfosCmd] = BagInfos;
            handlers[LJProtocolCode.LJMailListCmd] = MailList;
            handlers[LJProtocolCode.LJMailReadCmd] = MailRead;
            handlers[LJProtocolCode.LJMailReciveCmd] = MailRecive;
            handlers[LJProtocolCode.LJGenerateOrderCmd] = GenerateOrder;
            handlers[LJProtocolCode.LJRechargeVaildCmd] = RechargeVaild;
            handlers[LJProtocolCode.LJPayVaildCmd] = RechargeVaild;
            RegisterCity();
            RegisterPve();
            RegisterEquipment();
            RegisterHeroes();
            RegisterShops();
            RegisterTasks();
            RegisterSocial();
            RegisterArena();
            RegisterDungeons();
            RegisterPlunder();
            RegisterMaze();
            RegisterAlliance();
        }

        partial void RegisterCity();
        partial void RegisterPve();
        partial void RegisterEquipment();
        partial void RegisterHeroes();
        partial void RegisterShops();
        partial void RegisterTasks();
        partial void RegisterSocial();
        partial void RegisterArena();
        partial void RegisterDungeons();
        partial void RegisterPlunder();
        partial void RegisterMaze();
        partial void RegisterAlliance();

        /// <summary>
        /// The connection closed: its player is no longer online on it.
        /// </summary>
        public void Closed(ServerSession closed)
        {
            lock (store.SyncRoot)
            {
                if (player != null && player.Session == closed)
                {
                    player.Session = null;
                }
            }
        }

        /// <summary>
        /// Sends a reply to another player's connection, when that player is online.
        /// </summary>
        protected static void Push(Player target, Reply reply)
        {
            ServerSession session = target.Session;
            if (session != null)
            {
                session.Send(new Message(reply.Code, reply.Body));
            }
        }

        public IEnumerable<Reply> Handle(ServerSession session, int code, byte[] body)
        {
            JsonElement request;
            try
            {
                request = body == null || body.Length == 0
                    ? JsonDocument.Parse("{}").RootElement
                    : JsonDocument.Parse(body).RootElement;
            }
            catch (JsonException e)
            {
                Console.WriteLine("request " + code + ": unreadable body: " + e.Message);
                return new Reply[0];
            }

            this.session = session;
            LJProtocolCode protocol = (LJProtocolCode)code;
            Func<JsonElement, IEnumerable<Reply>> handler;
            if (handlers.TryGetValue(protocol, out handler))
            {
                if (player == null && protocol != LJProtocolCode.LJHeartPackeage &&
                    protocol != LJProtocolCode.LJClientLoginCmd && protocol != LJProtocolCode.LJCaldalioClientLoginCmd &&
                    protocol != LJProtocolCode.LJServerTimeQueryCmd && protocol != LJProtocolCode.LJPlatformSwitchQueryCmd &&
                    protocol != LJProtocolCode.LJPlatformSwitchCmd)
                {
                    Console.WriteLine("request " + protocol + " before login: ignored");
                    return new Reply[0];
                }
                lock (store.SyncRoot)
                {
                    return new List<Reply>(handler(request));
                }
            }

            LJProtocolCode result = (LJProtocolCode)(code + ResultOffset);
            if (code > 0 && Enum.IsDefined(typeof(LJProtocolCode), result))
            {
                Console.WriteLine("request " + protocol + ": empty " + result);
                return new Reply[] { new Reply(result, new object()) };
            }
            Console.WriteLine("request " + code + ": no result code, not answered");
            return new Reply[0];
        }

        #region requests

        private IEnumerable<Reply> Heartbeat(JsonElement request)
        {
            yield return new Reply(LJProtocolCode.LJHeartPackeage, null);
        }

        private IEnumerable<Reply> Login(JsonElement request)
        {
            string account = GetString(request, "Account");
            if (string.IsNullOrEmpty(account))
            {
                account = GetString(request, "LoginKey");
            }
            if (string.IsNullOrEmpty(account))
            {
                yield return Refusal(ErrInvalid);
                yield break;
            }
            player = store.GetOrCreate(account);
            player.Session = session;
            LJClientLoginResultProtocol res = new LJClientLoginResultProtocol();
            res.CharId = player.CharId;
            yield return new Reply(LJProtocolCode.LJClientLoginResultCmd, res);
        }

        /// <summary>
        /// The platform sign-in only acknowledges; the account login that follows picks the player.
        /// </summary>
        private IEnumerable<Reply> CaldalioLogin(JsonElement request)
        {
            if (string.IsNullOrEmpty(GetString(request, "LoginKey")))
            {
                yield return Refusal(ErrInvalid);
                yield break;
            }
            yield return new Reply(LJProtocolCode.LJCaldalioClientLoginResultCmd, new LJCaldalioClientLoginResultProtocol());
        }

        private IEnumerable<Reply> ServerTime(JsonElement request)
        {
            LJServerTimeQueryResultProtocol res = new LJServerTimeQueryResultProtocol();
            res.ServerTime = DateTime.Now.Ticks;
            yield return new Reply(LJProtocolCode.LJServerTimeQueryResultCmd, res);
        }

        private IEnumerable<Reply> CharInfo(JsonElement request)
        {
            LJCharInfoResultProtocol res = new LJCharInfoResultProtocol();
            res.CharId = player.CharId;
            res.Name = player.Name;
            res.HeadIcon = player.HeadIcon;
            res.Level = player.Level;
            res.Exp = player.Exp;
            res.Gold = player.Gold;
            res.Diamond = player.Diamond;
            res.CurStrength = player.CurStrength;
            res.StaminaPoint = player.Stamina();
            res.DefendEndTime = player.DefendEndTime;
            res.VipLevel = player.VipLevel;
            res.VipExp = player.VipExp;
            res.SkillPoint = player.SkillPoint;
            res.BuySkillPointTimes = player.BuySkillPointTimes;
            res.ChangeNameTime = player.ChangeNameTime;
            res.LastSigninTime = player.LastSigninTime;
            res.SigninTimes = player.SigninTimes;
            res.SigninDouble = player.SigninDouble;
            res.GuideFinishList = player.GuideFinishList;
            res.StoryFinishList = player.StoryFinishList;
            res.Language = player.Language;
            res.CityBoxCount = player.CityBoxCount;
            res.AllianceId = player.Alliance == null ? 0 : player.Alliance.Id;
            res.AllianceName = player.Alliance == null ? string.Empty : player.Alliance.Name;
            res.Contribution = player.DayContribution;
            // the virtual first battle, once, for a named level-1 character that has not fought it
            // (guide 10000 not finished): a new character goes to role creation first
            res.IsOpenBogusWar = !string.IsNullOrEmpty(player.Name) && player.Level == 1 &&
                Array.IndexOf(player.GuideFinishList.Split('|'), "10000") < 0;
            // flow: the new-player guide is on
            res.IsOpenGuide = true;
            res.PayTimes = new Dictionary<string, LJPayProduction>();
            res.OperateList = new List<LJOperate>();
            res.OperatingActivities = player.OperatingActivities();
            res.NextResetTime = DateTime.Today.AddDays(1);
            res.ExchangeMoney = player.ExchangeMoneyText();
            res.DragonCoin = player.DragonCoin;
            res.UtcOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
            yield return new Reply(LJProtocolCode.LJCharInfoResultCmd, res);
        }

        private IEnumerable<Reply> CharRename(JsonElement request)
        {
            string name = GetString(request, "Name");
            if (string.IsNullOrEmpty(name))
            {
                yield return Refusal(ErrNameEmpty);
                yield break;
            }
            player.Name = name;
            player.ChangeNameTime = DateTime.Now;
            LJCharRenameResultProtocol res = new LJCharRenameResultProtocol();
            res.NewName = player.Name;
            res.ChangeNameTime = player.ChangeNameTime;
            yield return new Reply(LJProtocolCode.LJCharRenameResultCmd, res);
        }

        /// <summary>
        /// The head icon becomes the icon (Hero table IconResId) of a hero the player owns.
        /// </summary>
        private IEnumerable<Reply> CharChangeIcon(JsonElement request)
        {
            int heroId = (int)GetLong(request, "HeroId");
            ConfigRow hero = ConfigTable.Get("Hero").Row(heroId);
            if (hero == null || !player.Heroes.Exists(h => h.HeroId == heroId))
            {
                yield return Refusal(ErrInvalid);
                yield break;
            }
            player.HeadIcon = hero.Int("IconResId").ToString();
            LJCharChangeIconResultProtocol res = new LJCharChangeIconResultProtocol();
            res.NewIconId = hero.Int("IconResId");
            yield return new Reply(LJProtocolCode.LJCharChangeIconResultCmd, res);
        }

        private IEnumerable<Reply> CharChangeLanguage(JsonElement request)
        {
            player.Language = (int)GetLong(request, "Language");
            LJCharChangeLanguageResultProtocol res = new LJCharChangeLanguageResultProtocol();
            res.NewLanguage = player.Language;
            yield return new Reply(LJProtocolCode.LJCharChangeLanguageResultCmd, res);
        }

        /// <summary>
        /// The finished guides are kept as a list separated by '|', as the client reads it.
        /// </summary>
        private IEnumerable<Reply> GuideFinish(JsonElement request)
        {
            string ids = GetString(request, "GuideIds") ?? string.Empty;
            player.GuideFinishList = AppendIds(player.GuideFinishList, ids);
            LJCharGuideFinishResultProtocol res = new LJCharGuideFinishResultProtocol();
            res.GuideIds = ids;
            yield return new Reply(LJProtocolCode.LJCharGuideFinishResultCmd, res);
        }

        private IEnumerable<Reply> StoryFinish(JsonElement request)
        {
            int storyId = (int)GetLong(request, "StoryId");
            player.StoryFinishList = AppendIds(player.StoryFinishList, storyId.ToString());
            LJCharStoryFinishResultProtocol res = new LJCharStoryFinishResultProtocol();
            res.StoryId = storyId;
            yield return new Reply(LJProtocolCode.LJCharStoryFinishResultCmd, res);
        }

        private IEnumerable<Reply> HeroInfos(JsonElement request)
        {
            LJHeroInfosResultProtocol res = new LJHeroInfosResultProtocol();
            res.HeroInfos = player.Heroes;
            yield return new Reply(LJProtocolCode.LJHeroInfosResultCmd, res);
        }

        private IEnumerable<Reply> MapInfos(JsonElement request)
        {
            LJMapInfosResultProtocol res = new LJMapInfosResultProtocol();
            res.MapInfos = player.Maps;
            yield return new Reply(LJProtocolCode.LJMapInfosResultCmd, res);
        }

        private IEnumerable<Reply> BagInfos(JsonElement request)
        {
            LJCharBagInfosResultProtocol res = new LJCharBagInfosResultProtocol();
            res.Items = player.Bag;
            yield return new Reply(LJProtocolCode.LJCharBagInfosResultCmd, res);
        }

        private IEnumerable<Reply> MailList(JsonElement request)
        {
            LJMailListResultProtocol res = new LJMailListResultProtocol();
            res.List = player.Mails;
            yield return new Reply(LJProtocolCode.LJMailListResultCmd, res);
        }

        /// <summary>
        /// Reading a mail marks it read; the change goes back as a character change notice.
        /// </summary>
        private IEnumerable<Reply> MailRead(JsonElement request)
        {
            LJMailItemProtocol mail = FindMail(GetString(request, "MailId"));
            if (mail == null)
            {
                yield return Refusal(ErrInvalid);
                yield break;
            }
            mail.IsRead = true;
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.Mails = new List<LJMailItemProtocol>() { mail };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, res);
        }

        /// <summary>
        /// Taking a mail's attachment gives it, once: the mail goes.
        /// </summary>
        private IEnumerable<Reply> MailRecive(JsonElement request)
        {
            LJMailItemProtocol mail = FindMail(GetString(request, "MailId"));
            if (mail == null || mail.IsRecive)
            {
                yield return Refusal(ErrNothingToTake);
                yield break;
            }
            mail.IsRead = true;
            mail.IsRecive = true;
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            GiveAttachment(mail, res);
            player.Mails.Remove(mail);
            res.DeleteMails = new List<string>() { mail.Id };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, res);
        }

        /// <summary>
        /// Billing is not rebuilt: no order is made.
        /// </summary>
        private IEnumerable<Reply> GenerateOrder(JsonElement request)
        {
            LJRechargeOrderFailedProtocol res = new LJRechargeOrderFailedProtocol();
            res.OrderId = string.Empty;
            res.ErrorCode = 1;
            res.Other = "billing unavailable";
            yield return new Reply(LJProtocolCode.LJRechargeOrderFailedCmd, res);
        }

        /// <summary>
        /// Billing is not rebuilt: every receipt answers unpaid.
        /// </summary>
        private IEnumerable<Reply> RechargeVaild(JsonElement request)
        {
            LJRechargeVaildResultProtocol res = new LJRechargeVaildResultProtocol();
            res.Data = GetString(request, "Data") ?? string.Empty;
            // 1 would be paid; 0 is unpaid.
            res.Result = 0;
            yield return new Reply(LJProtocolCode.LJRechargeVaildResultCmd, res);
        }

        #endregion

        // shared by the job areas' handlers: money types (LJMoneyTypeEnum) as the prices and the change
        // notice name them
        private const int MoneyDiamond = 1;
        private const int MoneyDiamondTotal = 4;
        private const int MoneyGold = 10;
        private const int MoneyStrength = 11;

        // the draws (prizes by weight, opponents, spins) of every area, under the store's lock
        private static readonly Random random = new Random();

        private ConfigRow VipRow()
        {
            return ConfigTable.Get("Vip").Rows.Find(r => r.Int("VipLevel") == (int)player.VipLevel);
        }

        private static ConfigRow NumberRow(int num)
        {
            return ConfigTable.Get("NumberSetting").Rows.Find(r => r.Int("Num") == num);
        }

        private static ConfigRow GameMaster()
        {
            return ConfigTable.Get("GameMaster").Rows[0];
        }

        /// <summary>
        /// The "a|b|c" numbers of a cell; empty when the cell is.
        /// </summary>
        private static int[] Numbers(string cell)
        {
            return string.IsNullOrEmpty(cell) ? new int[0] : Array.ConvertAll(cell.Split('|', ','), int.Parse);
        }

        private static string AppendIds(string list, string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return list;
            }
            return string.IsNullOrEmpty(list) ? ids : list + "|" + ids;
        }

        private LJMailItemProtocol FindMail(string id)
        {
            foreach (LJMailItemProtocol mail in player.Mails)
            {
                if (mail.Id == id)
                {
                    return mail;
                }
            }
            return null;
        }

        private static string GetString(JsonElement request, string name)
        {
            JsonElement value;
            if (request.ValueKind == JsonValueKind.Object && request.TryGetProperty(name, out value))
            {
                if (value.ValueKind == JsonValueKind.String)
                {
                    return value.GetString();
                }
                if (value.ValueKind == JsonValueKind.Number)
                {
                    return value.GetRawText();
                }
            }
            return null;
        }

        private static int GetInt(JsonElement request, string name)
        {
            return (int)GetLong(request, name);
        }

        private static long GetLong(JsonElement request, string name)
        {
            JsonElement value;
            long result;
            if (request.ValueKind == JsonValueKind.Object && request.TryGetProperty(name, out value) &&
                value.ValueKind == JsonValueKind.Number && value.TryGetInt64(out result))
            {
                return result;
            }
            return 0;
        }
    }
}
