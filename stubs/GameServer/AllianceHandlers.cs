// Stand-in for the game's server: alliances. A player creates one for the AllianceMaster table's
// price, others find it in the list or by its number and join it at once or ask to (as its join
// setting says), and its chairman and elders answer the asks, set its notice and settings, name
// and dismiss elders and kick members; the chairman hands it over or disbands it, a member leaves
// it. A member worships a fellow member once a day: the worshipper gives the alliance
// contribution, the worshipped gets a reward to take, both as the table's WorshipResult says.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // money type of the player's contribution today in the change notice
        private const int MoneyContribution = 17;

        partial void RegisterAlliance()
        {
            handlers[LJProtocolCode.LJAllianceGetInfosCmd] = AllianceGetInfos;
            handlers[LJProtocolCode.LJAllianceCreateCmd] = AllianceCreate;
            handlers[LJProtocolCode.LJAllianceSearchCmd] = AllianceSearch;
            handlers[LJProtocolCode.LJAllianceJoinCmd] = AllianceJoin;
            handlers[LJProtocolCode.LJAllianceGetDataCmd] = AllianceGetData;
            handlers[LJProtocolCode.LJAllicanceGetRequestListCmd] = AllianceGetRequestList;
            handlers[LJProtocolCode.LJAllianceRequestOperateCmd] = AllianceRequestOperate;
            handlers[LJProtocolCode.LJAllianceManifestoReworkCmd] = AllianceManifestoRework;
            handlers[LJProtocolCode.LJAllianceSettingCmd] = AllianceSetting;
            handlers[LJProtocolCode.LJAlliancePresbyterOptCmd] = AlliancePresbyterOpt;
            handlers[LJProtocolCode.LJAllianceHandOverCmd] = AllianceHandOver;
            handlers[LJProtocolCode.LJAllianceKickCmd] = AllianceKick;
            handlers[LJProtocolCode.LJAllianceExitCmd] = AllianceExit;
            handlers[LJProtocolCode.LJAllianceDisbandCmd] = AllianceDisband;
            handlers[LJProtocolCode.LJAllianceWorshipCmd] = AllianceWorship;
            handlers[LJProtocolCode.LJAllianceGetWorshipAwardCmd] = AllianceGetWorshipAward;
            RegisterAllianceWar();
        }

        partial void RegisterAllianceWar();

        private static ConfigRow AllianceMaster()
        {
            return ConfigTable.Get("AllianceMaster").Rows[0];
        }

        private static Reply AllianceRefused(string why)
        {
            Console.WriteLine("alliance: refused, " + why);
            return new Reply(LJProtocolCode.LJProcessErrorCmd, null);
        }

        private List<Player> AllianceMembers(Alliance alliance)
        {
            return store.All.Where(p => p.Alliance == alliance).OrderBy(p => p.AllianceJoinTime).ToList();
        }

        private LJAllianceInfo AllianceInfoOf(Alliance alliance)
        {
            LJAllianceInfo info = new LJAllianceInfo();
            info.Id = alliance.Id;
            info.Name = alliance.Name;
            info.LogoId = alliance.LogoId;
            info.Level = alliance.Level;
            info.Number = AllianceMembers(alliance).Count;
            info.Manifesto = alliance.Notice;
            info.JoinLevel = alliance.JoinLevel;
            info.AllianceType = alliance.JoinType;
            return info;
        }

        private static void AllianceEnter(Player p, Alliance alliance, LJAllianceJobType job)
        {
            p.Alliance = alliance;
            p.AllianceJob = job;
            p.AllianceJoinTime = DateTime.Now;
            foreach (Alliance other in Alliance.All)
            {
                other.Requests.Remove(p.CharId);
            }
        }

        private static void AllianceLeave(Player p)
        {
            p.Alliance = null;
            p.AllianceJob = LJAllianceJobType.None;
        }

        /// <summary>
        /// A member of the player's alliance, by char id; null when it is none.
        /// </summary>
        private Player AllianceMember(string charId)
        {
            Player p = store.FindByCharId(charId);
            return p != null && player.Alliance != null && p.Alliance == player.Alliance ? p : null;
        }

        private bool AllianceManager()
        {
            return player.AllianceJob == LJAllianceJobType.Chairman || player.AllianceJob == LJAllianceJobType.Presbyter;
        }

        /// <summary>
        /// The alliances the player may join (the table's AllianceInfoNumber of them, open ones with
        /// room first); none for a member.
        /// </summary>
        private IEnumerable<Reply> AllianceGetInfos(JsonElement request)
        {
            LJAllianceGetInfosResultProtocol res = new LJAllianceGetInfosResultProtocol();
            res.AllianceInfos = player.Alliance != null ? new List<LJAllianceInfo>() : Alliance.All
                .Select(AllianceInfoOf)
                .OrderBy(i => i.AllianceType == LJAllianceSettingType.No || i.Number >= AllianceMaster().Int("MaxNumber"))
                .Take(AllianceMaster().Int("AllianceInfoNumber")).ToList();
            yield return new Reply(LJProtocolCode.LJAllianceGetInfosResultCmd, res);
        }

        /// <summary>
        /// A new alliance, its creator its chairman, for the CreateAllianceSpend price ("money
        /// type|count"); refused for an empty or taken name, a member, or too little money.
        /// </summary>
        private IEnumerable<Reply> AllianceCreate(JsonElement request)
        {
            string name = (GetString(request, "Name") ?? string.Empty).Trim();
            int[] price = Numbers(AllianceMaster().Text("CreateAllianceSpend"));
            if (name.Length == 0 || name.Length > AllianceMaster().Int("NameLength") || Alliance.All.Exists(a => a.Name == name))
            {
                yield return AllianceRefused("create: name '" + name + "' empty, too long or taken");
                yield break;
            }
            if (player.Alliance != null)
            {
                yield return AllianceRefused("create: " + player.CharId + " is in alliance " + player.Alliance.Id);
                yield break;
            }
            if (price[0] != MoneyDiamond || player.Diamond < price[1])
            {
                yield return AllianceRefused("create: " + price[1] + " diamonds, " + player.Diamond + " held");
                yield break;
            }
            player.Diamond -= price[1];
            Alliance alliance = new Alliance();
            alliance.Name = name;
            alliance.LogoId = GetInt(request, "LogoId");
            alliance.Notice = AllianceMaster().Text("InitManifesto");
            alliance.Level = AllianceMaster().Int("Initlevel");
            alliance.JoinLevel = AllianceMaster().Int("MinJoinLevel");
            Alliance.All.Add(alliance);
            AllianceEnter(player, alliance, LJAllianceJobType.Chairman);

            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.Moneys = new Dictionary<string, int>() { { MoneyDiamondTotal.ToString(), player.Diamond } };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJAllianceCreateResultProtocol res = new LJAllianceCreateResultProtocol();
            res.AllianceId = alliance.Id;
            res.AllianceName = alliance.Name;
            yield return new Reply(LJProtocolCode.LJAllianceCreateResultCmd, res);
        }

        private IEnumerable<Reply> AllianceSearch(JsonElement request)
        {
            int id = GetInt(request, "AllianceId");
            Alliance alliance = Alliance.All.Find(a => a.Id == id);
            if (alliance == null)
            {
                yield return AllianceRefused("search: no alliance " + id);
                yield break;
            }
            LJAllianceSearchResultProtocol res = new LJAllianceSearchResultProtocol();
            res.AllianceInfo = AllianceInfoOf(alliance);
            yield return new Reply(LJProtocolCode.LJAllianceSearchResultCmd, res);
        }

        /// <summary>
        /// An alliance open to all takes the player at once; one that asks keeps the player's ask
        /// for its chairman and elders. Refused for a member, a closed or full alliance, a level
        /// under its join level, or too many asks waiting.
        /// </summary>
        private IEnumerable<Reply> AllianceJoin(JsonElement request)
        {
            int id = GetInt(request, "AllianceId");
            Alliance alliance = Alliance.All.Find(a => a.Id == id);
            if (alliance == null || player.Alliance != null || alliance.JoinType == LJAllianceSettingType.No ||
                AllianceMembers(alliance).Count >= AllianceMaster().Int("MaxNumber") || player.Level < alliance.JoinLevel)
            {
                yield return AllianceRefused("join: " + player.CharId + " may not join alliance " + id);
                yield break;
            }
            if (alliance.JoinType == LJAllianceSettingType.All)
            {
                AllianceEnter(player, alliance, LJAllianceJobType.Leaguer);
            }
            else if (!alliance.Requests.Contains(player.CharId))
            {
                if (alliance.Requests.Count >= AllianceMaster().Int("RequestCountMax"))
                {
                    yield return AllianceRefused("join: alliance " + id + " has " + alliance.Requests.Count + " asks waiting");
                    yield break;
                }
                alliance.Requests.Add(player.CharId);
            }
            LJAllianceJoinResultProtocol res = new LJAllianceJoinResultProtocol();
            res.AllianceId = alliance.Id;
            res.AllianceName = alliance.Name;
            res.JoinType = alliance.JoinType;
            yield return new Reply(LJProtocolCode.LJAllianceJoinResultCmd, res);
        }

        /// <summary>
        /// The player's alliance with its members, its contribution and the player's; no alliance
        /// data for a player in none.
        /// </summary>
        private IEnumerable<Reply> AllianceGetData(JsonElement request)
        {
            LJAllianceGetDataResultProtocol res = new LJAllianceGetDataResultProtocol();
            Alliance alliance = player.Alliance;
            if (alliance != null)
            {
                List<Player> members = AllianceMembers(alliance);
                LJAllianceData data = new LJAllianceData();
                data.Alliance = alliance.Id;
                data.Name = alliance.Name;
                data.Notice = alliance.Notice;
                data.LogoId = alliance.LogoId;
                data.JoinLevel = alliance.JoinLevel;
                data.JoinType = alliance.JoinType;
                data.Level = alliance.Level;
                data.ActivityValue = alliance.Contribution;
                data.RemainWorshipNum = members.Count(m => m != player && !WorshippedToday(player).Contains(m.CharId));
                data.CharAlliacneInfos = members.Select(m => new LJCharAlliacneInfo
                {
                    CharId = m.CharId,
                    LogoId = HeadIconRes(m),
                    Name = m.Name,
                    Level = m.Level,
                    VipRank = m.VipLevel,
                    JobType = m.AllianceJob,
                    JoinTime = m.AllianceJoinTime,
                }).ToList();
                res.AllianceData = data;
                res.Contribution = alliance.Contribution;
                res.PlayerContribution = player.AllianceContribution;
            }
            yield return new Reply(LJProtocolCode.LJAllianceGetDataResultCmd, res);
        }

        /// <summary>
        /// The asks to join the player's alliance, for its chairman and elders (none for others).
        /// </summary>
        private IEnumerable<Reply> AllianceGetRequestList(JsonElement request)
        {
            LJAllicanceGetRequestListResultProtocol res = new LJAllicanceGetRequestListResultProtocol();
            res.RequestInfos = new List<LJRequestInfo>();
            if (player.Alliance != null && AllianceManager())
            {
                foreach (string charId in player.Alliance.Requests)
                {
                    Player p = store.FindByCharId(charId);
                    res.RequestInfos.Add(new LJRequestInfo
                    {
                        CharId = p.CharId,
                        LogoId = HeadIconRes(p),
                        Name = p.Name,
                        Level = p.Level,
                        FightValue = FightValue(p, p.Heroes.Select(h => h.HeroId).ToList()),
                        VipRank = p.VipLevel,
                    });
                }
            }
            yield return new Reply(LJProtocolCode.LJAllicanceGetRequestListResultCmd, res);
        }

        /// <summary>
        /// The chairman or an elder takes an ask into the alliance (while there is room and the
        /// asker is in no alliance) or refuses it; either way the ask goes.
        /// </summary>
        private IEnumerable<Reply> AllianceRequestOperate(JsonElement request)
        {
            string charId = GetString(request, "RequestId");
            LJRequestType type = (LJRequestType)GetInt(request, "RequestType");
            Alliance alliance = player.Alliance;
            if (alliance == null || !AllianceManager() || !alliance.Requests.Contains(charId))
            {
                yield return AllianceRefused("request operate: no ask of " + charId + " that " + player.CharId + " may answer");
                yield break;
            }
            Player asker = store.FindByCharId(charId);
            alliance.Requests.Remove(charId);
            if (type == LJRequestType.OK)
            {
                if (asker.Alliance != null || AllianceMembers(alliance).Count >= AllianceMaster().Int("MaxNumber"))
                {
                    yield return AllianceRefused("request operate: " + charId + " is in an alliance or alliance " + alliance.Id + " is full");
                    yield break;
                }
                AllianceEnter(asker, alliance, LJAllianceJobType.Leaguer);
            }
            LJAllianceRequestOperateResultProtocol res = new LJAllianceRequestOperateResultProtocol();
            res.RequestId = charId;
            res.RequestType = type;
            yield return new Reply(LJProtocolCode.LJAllianceRequestOperateResultCmd, res);
        }

        private IEnumerable<Reply> AllianceManifestoRework(JsonElement request)
        {
            string notice = GetString(request, "NewManifesto");
            if (player.Alliance == null || !AllianceManager() || string.IsNullOrEmpty(notice))
            {
                yield return AllianceRefused("notice: " + player.CharId + " may not set '" + notice + "'");
                yield break;
            }
            player.Alliance.Notice = notice;
            LJAllianceManifestoReworkResultProtocol res = new LJAllianceManifestoReworkResultProtocol();
            res.NewManifesto = notice;
            yield return new Reply(LJProtocolCode.LJAllianceManifestoReworkResultCmd, res);
        }

        /// <summary>
        /// The chairman sets the alliance's icon, who may join and the level they need (at least
        /// the table's MinJoinLevel).
        /// </summary>
        private IEnumerable<Reply> AllianceSetting(JsonElement request)
        {
            LJAllianceSettingType type = (LJAllianceSettingType)GetInt(request, "SettingType");
            int level = GetInt(request, "MinLevelLimit");
            if (player.Alliance == null || player.AllianceJob != LJAllianceJobType.Chairman ||
                !Enum.IsDefined(typeof(LJAllianceSettingType), type) || level < AllianceMaster().Int("MinJoinLevel"))
            {
                yield return AllianceRefused("setting: " + player.CharId + " may not set " + type + " from level " + level);
                yield break;
            }
            player.Alliance.LogoId = GetInt(request, "LogoId");
            player.Alliance.JoinType = type;
            player.Alliance.JoinLevel = level;
            LJAllianceSettingResultProtocol res = new LJAllianceSettingResultProtocol();
            res.LogoId = player.Alliance.LogoId;
            res.SettingType = type;
            res.MinLevelLimit = level;
            yield return new Reply(LJProtocolCode.LJAllianceSettingResultCmd, res);
        }

        /// <summary>
        /// The chairman names a member an elder (while the table's PresbyterNum seats are not all
        /// taken) or makes an elder a member again.
        /// </summary>
        private IEnumerable<Reply> AlliancePresbyterOpt(JsonElement request)
        {
            Player target = AllianceMember(GetString(request, "PresbyterId"));
            LJPresbyterOptType opt = (LJPresbyterOptType)GetInt(request, "OptType");
            bool set = opt == LJPresbyterOptType.Set && target != null && target.AllianceJob == LJAllianceJobType.Leaguer &&
                AllianceMembers(player.Alliance).Count(m => m.AllianceJob == LJAllianceJobType.Presbyter) < AllianceMaster().Int("PresbyterNum");
            bool rescind = opt == LJPresbyterOptType.Rescind && target != null && target.AllianceJob == LJAllianceJobType.Presbyter;
            if (player.AllianceJob != LJAllianceJobType.Chairman || !(set || rescind))
            {
                yield return AllianceRefused("elder: " + player.CharId + " may not " + opt + " " + GetString(request, "PresbyterId"));
                yield break;
            }
            target.AllianceJob = set ? LJAllianceJobType.Presbyter : LJAllianceJobType.Leaguer;
            LJAlliancePresbyterOptResultProtocol res = new LJAlliancePresbyterOptResultProtocol();
            res.PresbyterId = target.CharId;
            res.OptType = opt;
            yield return new Reply(LJProtocolCode.LJAlliancePresbyterOptResultCmd, res);
        }

        private IEnumerable<Reply> AllianceHandOver(JsonElement request)
        {
            Player target = AllianceMember(GetString(request, "NewChairmanId"));
            if (player.AllianceJob != LJAllianceJobType.Chairman || target == null || target == player)
            {
                yield return AllianceRefused("hand over: " + player.CharId + " may not hand over to " + GetString(request, "NewChairmanId"));
                yield break;
            }
            player.AllianceJob = LJAllianceJobType.Leaguer;
            target.AllianceJob = LJAllianceJobType.Chairman;
            LJAllianceHandOverResultProtocol res = new LJAllianceHandOverResultProtocol();
            res.NewChairmanId = target.CharId;
            yield return new Reply(LJProtocolCode.LJAllianceHandOverResultCmd, res);
        }

        /// <summary>
        /// The chairman kicks any other member, an elder only ordinary members.
        /// </summary>
        private IEnumerable<Reply> AllianceKick(JsonElement request)
        {
            Player target = AllianceMember(GetString(request, "KickCharId"));
            if (target == null || target == player || target.AllianceJob == LJAllianceJobType.Chairman || !AllianceManager() ||
                (player.AllianceJob == LJAllianceJobType.Presbyter && target.AllianceJob != LJAllianceJobType.Leaguer))
            {
                yield return AllianceRefused("kick: " + player.CharId + " may not kick " + GetString(request, "KickCharId"));
                yield break;
            }
            AllianceLeave(target);
            LJAllianceKickResultProtocol res = new LJAllianceKickResultProtocol();
            res.KickCharId = target.CharId;
            yield return new Reply(LJProtocolCode.LJAllianceKickResultCmd, res);
        }

        /// <summary>
        /// A member other than the chairman leaves.
        /// </summary>
        private IEnumerable<Reply> AllianceExit(JsonElement request)
        {
            if (player.Alliance == null || player.AllianceJob == LJAllianceJobType.Chairman)
            {
                yield return AllianceRefused("exit: " + player.CharId + " is in no alliance or its chairman");
                yield break;
            }
            AllianceLeave(player);
            yield return new Reply(LJProtocolCode.LJAllianceExitResultCmd, new LJAllianceExitResultProtocol());
        }

        /// <summary>
        /// The chairman ends the alliance: every member leaves it, its asks go.
        /// </summary>
        private IEnumerable<Reply> AllianceDisband(JsonElement request)
        {
            Alliance alliance = player.Alliance;
            if (alliance == null || player.AllianceJob != LJAllianceJobType.Chairman)
            {
                yield return AllianceRefused("disband: " + player.CharId + " is no chairman");
                yield break;
            }
            foreach (Player member in AllianceMembers(alliance))
            {
                AllianceLeave(member);
            }
            Alliance.All.Remove(alliance);
            yield return new Reply(LJProtocolCode.LJAllianceDisbandResultCmd, new LJAllianceDisbandResultProtocol());
        }

        private static List<string> WorshippedToday(Player p)
        {
            if (p.WorshipDay != DateTime.Today)
            {
                p.WorshipDay = DateTime.Today;
                p.WorshippedToday.Clear();
            }
            return p.WorshippedToday;
        }

        /// <summary>
        /// A member worships a fellow member, each once a day and free: WorshipResult's first
        /// "money type|count" (contribution) goes to the worshipper and its alliance, up to the
        /// table's ContributionDailyLimit a day; the second waits as the worshipped member's reward.
        /// </summary>
        private IEnumerable<Reply> AllianceWorship(JsonElement request)
        {
            Player target = AllianceMember(GetString(request, "WorshipId"));
            LJAllianceWorshipType type = (LJAllianceWorshipType)GetInt(request, "WorshipType");
            if (target == null || target == player || type != LJAllianceWorshipType.Free || WorshippedToday(player).Contains(target.CharId))
            {
                yield return AllianceRefused("worship: " + player.CharId + " may not worship " + GetString(request, "WorshipId") + " (" + type + ")");
                yield break;
            }
            int[] result = Numbers(AllianceMaster().Text("WorshipResult"));
            WorshippedToday(player).Add(target.CharId);
            if (player.ContributionDay != DateTime.Today)
            {
                player.ContributionDay = DateTime.Today;
                player.DayContribution = 0;
            }
            int given = Math.Max(0, Math.Min(result[1], AllianceMaster().Int("ContributionDailyLimit") - player.DayContribution));
            player.DayContribution += given;
            player.AllianceContribution += given;
            player.Alliance.Contribution += given;
            int waiting;
            target.WorshipAward.TryGetValue(result[2], out waiting);
            target.WorshipAward[result[2]] = waiting + result[3];

            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.Moneys = new Dictionary<string, int>() { { MoneyContribution.ToString(), player.DayContribution } };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            yield return new Reply(LJProtocolCode.LJAllianceWorshipResultCmd, new LJAllianceWorshipResultProtocol());
        }

        /// <summary>
        /// The player takes what others' worship left it; refused when nothing waits.
        /// </summary>
        private IEnumerable<Reply> AllianceGetWorshipAward(JsonElement request)
        {
            if (player.WorshipAward.Count == 0)
            {
                yield return AllianceRefused("worship award: nothing waits for " + player.CharId);
                yield break;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.Moneys = new Dictionary<string, int>();
            foreach (KeyValuePair<int, int> award in player.WorshipAward)
            {
                if (award.Key == MoneyGold)
                {
                    player.Gold += award.Value;
                    change.Moneys[MoneyGold.ToString()] = player.Gold;
                }
                else if (award.Key == MoneyDiamond)
                {
                    player.Diamond += award.Value;
                    change.Moneys[MoneyDiamondTotal.ToString()] = player.Diamond;
                }
            }
            player.WorshipAward.Clear();
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            yield return new Reply(LJProtocolCode.LJAllianceGetWorshipAwardResultCmd, new LJAllianceGetWorshipAwardResultProtocol());
        }
    }
}
