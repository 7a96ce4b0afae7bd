// Stand-in for the game's server: alliances. A player creates one for the AllianceMaster table's
// price, others find it in the list or by its number and join it at once or ask to (as its join
// setting says), and its chairman and elders answer the asks, set its notice and settings, name
// and dismiss elders and kick members; the chairman hands it over or disbands it, a member leaves
// it. A member worships a fellow member once a day: the worshipper gives the alliance
// contribution, the worshipped gets a reward to take, both as the table's WorshipResult says.
// The war (tuitu): the chairman opens and resets the raid's chapters (the Map table's raid maps)
// for the alliance's contribution; members fight a chapter's missions in turn, each group of
// monsters keeping the health it has left, within their VIP level's AllianceChallengeTimes a
// day; a mission's boss drops its BossDrop bag into the alliance's goods, which members ask for
// and the chairman hands out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
            handlers[LJProtocolCode.LJAllianceWarInfoCmd] = AllianceWarInfo;
            handlers[LJProtocolCode.LJAllianceWarOpenCmd] = AllianceWarOpen;
            handlers[LJProtocolCode.LJAllianceWarResetCmd] = AllianceWarReset;
            handlers[LJProtocolCode.LJAllianceFightEnterCmd] = AllianceFightEnter;
            handlers[LJProtocolCode.LJAllianceWarCurFighterInfoCmd] = AllianceWarCurFighterInfo;
            handlers[LJProtocolCode.LJAllianceFightPrepareCmd] = AllianceFightPrepare;
            handlers[LJProtocolCode.LJAllianceFightEndCmd] = AllianceFightEnd;
            handlers[LJProtocolCode.LJAllianceWarDamageRankingCmd] = AllianceWarDamageRanking;
            handlers[LJProtocolCode.LJAllianceWarDamageListCmd] = AllianceWarDamageList;
            handlers[LJProtocolCode.LJAllianceFightInfoCmd] = AllianceFightInfo;
            handlers[LJProtocolCode.LJAllianceWarGoodsInfoCmd] = AllianceWarGoodsInfo;
            handlers[LJProtocolCode.LJAllianceWarApplyGoodsCmd] = AllianceWarApplyGoods;
            handlers[LJProtocolCode.LJAllianceWarGoodsApplyListCmd] = AllianceWarGoodsApplyList;
            handlers[LJProtocolCode.LJAllianceWarAssignGoodsCmd] = AllianceWarAssignGoods;
            handlers[LJProtocolCode.LJAllianceWarAssignRecordCmd] = AllianceWarAssignRecord;
        }

        private static ConfigRow AllianceMaster()
        {
            return ConfigTable.Get("AllianceMaster").Rows[0];
        }

        private static Reply AllianceRefused(byte errorId, string why)
        {
            Console.WriteLine("alliance: refused, " + why);
            return Refusal(errorId);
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
                yield return AllianceRefused(ErrAllianceName, "create: name '" + name + "' empty, too long or taken");
                yield break;
            }
            if (player.Alliance != null)
            {
                yield return AllianceRefused(ErrInAlliance, "create: " + player.CharId + " is in alliance " + player.Alliance.Id);
                yield break;
            }
            if (price[0] != MoneyDiamond || player.Diamond < price[1])
            {
                yield return AllianceRefused(ErrDiamondsTooFew, "create: " + price[1] + " diamonds, " + player.Diamond + " held");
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
                yield return AllianceRefused(ErrNoSuchAlliance, "search: no alliance " + id);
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
                yield return AllianceRefused(ErrCannotJoin, "join: " + player.CharId + " may not join alliance " + id);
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
                    yield return AllianceRefused(ErrAsksFull, "join: alliance " + id + " has " + alliance.Requests.Count + " asks waiting");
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
                yield return AllianceRefused(ErrNoSuchAsk, "request operate: no ask of " + charId + " that " + player.CharId + " may answer");
                yield break;
            }
            Player asker = store.FindByCharId(charId);
            alliance.Requests.Remove(charId);
            if (type == LJRequestType.OK)
            {
                if (asker.Alliance != null || AllianceMembers(alliance).Count >= AllianceMaster().Int("MaxNumber"))
                {
                    yield return AllianceRefused(ErrAskerTaken, "request operate: " + charId + " is in an alliance or alliance " + alliance.Id + " is full");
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
                yield return AllianceRefused(ErrNoRight, "notice: " + player.CharId + " may not set '" + notice + "'");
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
                yield return AllianceRefused(ErrNoRight, "setting: " + player.CharId + " may not set " + type + " from level " + level);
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
                yield return AllianceRefused(ErrNoRight, "elder: " + player.CharId + " may not " + opt + " " + GetString(request, "PresbyterId"));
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
                yield return AllianceRefused(ErrNoRight, "hand over: " + player.CharId + " may not hand over to " + GetString(request, "NewChairmanId"));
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
                yield return AllianceRefused(ErrNoRight, "kick: " + player.CharId + " may not kick " + GetString(request, "KickCharId"));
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
                yield return AllianceRefused(ErrLeaderStays, "exit: " + player.CharId + " is in no alliance or its chairman");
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
                yield return AllianceRefused(ErrNoRight, "disband: " + player.CharId + " is no chairman");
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
                yield return AllianceRefused(ErrWorshipped, "worship: " + player.CharId + " may not worship " + GetString(request, "WorshipId") + " (" + type + ")");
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
                yield return AllianceRefused(ErrNothingToTake, "worship award: nothing waits for " + player.CharId);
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

        #region the war (tuitu)

        private const int RaidMapType = 6;

        /// <summary>
        /// A raid chapter's row of the Map table; null for any other map.
        /// </summary>
        private static ConfigRow RaidMap(int chapterId)
        {
            ConfigRow map = MapRow(chapterId);
            return map != null && map.Int("MapType") == RaidMapType ? map : null;
        }

        private static List<int> RaidMonsters(int missionId, int frag)
        {
            List<int> teams = Ids(MissionRow(missionId).Text("MonsterGroupID"));
            ConfigRow team = frag < teams.Count ? ConfigTable.Get("MonsterTeam").Row(teams[frag]) : null;
            List<int> monsters = new List<int>();
            for (int i = 1; team != null && i <= 5; i++)
            {
                if (team.Int("Monster" + i) > 0)
                {
                    monsters.Add(team.Int("Monster" + i));
                }
            }
            return monsters;
        }

        /// <summary>
        /// Puts the chapter's fight at a mission's group of monsters, all at full health.
        /// </summary>
        private static void RaidGroup(AllianceWar war, int missionId, int frag)
        {
            war.Info.CurMissionId = missionId;
            war.Info.CurFrag = (short)frag;
            war.MonsterHealth = RaidMonsters(missionId, frag).Select(m => ConfigTable.Get("Monster").Row(m).Int("Health")).ToList();
            war.Info.CurFragRemainHp = war.MonsterHealth.Sum();
        }

        /// <summary>
        /// The monsters the chapter's next fight meets, as the record text the client parses (an
        /// NPC: version#type#mission|group#place|health|energy&amp;..., a monster's place in its
        /// group being the number the mission screen and the battle index it by).
        /// </summary>
        private static string RaidAccepter(AllianceWar war)
        {
            List<int> monsters = RaidMonsters(war.Info.CurMissionId, war.Info.CurFrag);
            return string.Join("#", 0, (int)LJCharType.Npc, war.Info.CurMissionId + "|" + war.Info.CurFrag,
                string.Join("&", monsters.Select((m, i) => i + "|" + war.MonsterHealth[i] + "|0")));
        }

        private LJFighterInfoBase FighterOf(Player p)
        {
            LJFighterInfoBase info = new LJFighterInfoBase();
            info.CharId = p.CharId;
            info.CharName = p.Name;
            info.CharLevel = (short)p.Level;
            info.VipRank = p.VipLevel;
            info.CharIconId = HeadIconRes(p);
            info.AllianceName = p.Alliance == null ? string.Empty : p.Alliance.Name;
            return info;
        }

        private Dictionary<string, int> RaidChallenges(Player p)
        {
            if (p.RaidDay != DateTime.Today)
            {
                p.RaidDay = DateTime.Today;
                p.RaidChallenges.Clear();
            }
            return p.RaidChallenges;
        }

        /// <summary>
        /// A chapter of the player's alliance that is open; null when it is not.
        /// </summary>
        private AllianceWar OpenWar(int chapterId)
        {
            AllianceWar war = null;
            if (player.Alliance != null)
            {
                player.Alliance.Wars.TryGetValue(chapterId, out war);
            }
            return war;
        }

        private IEnumerable<Reply> AllianceWarInfo(JsonElement request)
        {
            LJAllianceWarInfosResultProtocol res = new LJAllianceWarInfosResultProtocol();
            res.AllianceWarInfos = player.Alliance == null ? new List<LJAllianceWarInfo>() : player.Alliance.Wars.Values.Select(w => w.Info).ToList();
            res.ChallengeTimes = new Dictionary<string, int>(RaidChallenges(player));
            res.NextAssignTime = player.Alliance == null ? DateTime.Now : player.Alliance.NextAssignTime;
            res.NextAutoAssignTime = DateTime.Today.AddDays(1);
            yield return new Reply(LJProtocolCode.LJAllianceWarInfoResultCmd, res);
        }

        /// <summary>
        /// The chairman opens a raid chapter whose chapter before it (LastMap) is passed, for its
        /// OpenCost of the alliance's contribution; the fight starts at its first mission.
        /// </summary>
        private IEnumerable<Reply> AllianceWarOpen(JsonElement request)
        {
            int chapterId = GetInt(request, "ChapterId");
            ConfigRow map = RaidMap(chapterId);
            Alliance alliance = player.Alliance;
            int last = map == null ? 0 : Ids(map.Text("LastMap")).FirstOrDefault();
            AllianceWar before;
            if (map == null || alliance == null || player.AllianceJob != LJAllianceJobType.Chairman || alliance.Wars.ContainsKey(chapterId) ||
                (last != 0 && !(alliance.Wars.TryGetValue(last, out before) && before.Info.CurFragRemainHp == 0)) ||
                alliance.Contribution < map.Int("OpenCost"))
            {
                yield return AllianceRefused(ErrChapterOpen, "war open: " + player.CharId + " may not open chapter " + chapterId);
                yield break;
            }
            alliance.Contribution -= map.Int("OpenCost");
            AllianceWar war = new AllianceWar();
            war.Info = new LJAllianceWarInfo();
            war.Info.ChapterId = chapterId;
            war.Info.OpenTime = DateTime.Now;
            RaidGroup(war, Ids(map.Text("MissionId"))[0], 0);
            alliance.Wars[chapterId] = war;
            LJAllianceWarOpenResultProtocol res = new LJAllianceWarOpenResultProtocol();
            res.AllianceWarInfo = war.Info;
            yield return new Reply(LJProtocolCode.LJAllianceWarOpenResultCmd, res);
        }

        /// <summary>
        /// The chairman starts an open chapter again from its first mission, for its ResetCost of
        /// the alliance's contribution; its fights are forgotten.
        /// </summary>
        private IEnumerable<Reply> AllianceWarReset(JsonElement request)
        {
            int chapterId = GetInt(request, "ChapterId");
            AllianceWar war = OpenWar(chapterId);
            ConfigRow map = RaidMap(chapterId);
            if (war == null || player.AllianceJob != LJAllianceJobType.Chairman || player.Alliance.Contribution < map.Int("ResetCost"))
            {
                yield return AllianceRefused(ErrChapterReset, "war reset: " + player.CharId + " may not reset chapter " + chapterId);
                yield break;
            }
            player.Alliance.Contribution -= map.Int("ResetCost");
            RaidGroup(war, Ids(map.Text("MissionId"))[0], 0);
            war.Fights.Clear();
            war.Fighter = null;
            LJAllianceWarResetResultProtocol res = new LJAllianceWarResetResultProtocol();
            res.AllianceWarInfo = war.Info;
            yield return new Reply(LJProtocolCode.LJAllianceWarResetResultCmd, res);
        }

        /// <summary>
        /// A member steps up to a chapter's current mission, while no other member fights it.
        /// </summary>
        private IEnumerable<Reply> AllianceFightEnter(JsonElement request)
        {
            AllianceWar war = OpenWar(GetInt(request, "ChapterId"));
            if (war == null || (war.Fighter != null && war.Fighter != player) || war.Info.CurFragRemainHp == 0)
            {
                yield return AllianceRefused(ErrChapterBusy, "fight enter: chapter " + GetInt(request, "ChapterId") + " is not open or taken");
                yield break;
            }
            war.Fighter = player;
            war.EnterTime = DateTime.Now;
            LJAllianceFightEnterResultProtocol res = new LJAllianceFightEnterResultProtocol();
            res.FirstTime = war.EnterTime;
            yield return new Reply(LJProtocolCode.LJAllianceFightEnterResultCmd, res);
        }

        private IEnumerable<Reply> AllianceWarCurFighterInfo(JsonElement request)
        {
            int chapterId = GetInt(request, "ChapterId");
            AllianceWar war = OpenWar(chapterId);
            if (war == null)
            {
                yield return AllianceRefused(ErrChapterBusy, "fighter info: chapter " + chapterId + " is not open");
                yield break;
            }
            LJAllianceWarCurFighterInfoResultProtocol res = new LJAllianceWarCurFighterInfoResultProtocol();
            res.ChapterId = chapterId;
            res.Accepter = RaidAccepter(war);
            if (war.Fighter != null)
            {
                res.CurPlayerInfo = new LJCurPlayerInfo { FighterInfo = FighterOf(war.Fighter), EnterTime = war.EnterTime, IsFighting = true };
            }
            yield return new Reply(LJProtocolCode.LJAllianceWarCurFighterInfoResultCmd, res);
        }

        /// <summary>
        /// A member fights a chapter's current group, within its VIP level's AllianceChallengeTimes
        /// a day: the answer gives a seed for the client's battle, the player's side (as the PVE
        /// fight's), the monsters' side, and the drops: the mission's DropBag for the fighter, its
        /// BossDrop for the alliance.
        /// </summary>
        private IEnumerable<Reply> AllianceFightPrepare(JsonElement request)
        {
            int chapterId = GetInt(request, "ChapterId");
            AllianceWar war = OpenWar(chapterId);
            List<string> heroes = new List<string>();
            List<string> details = new List<string>();
            JsonElement lineup;
            if (request.TryGetProperty("LineupHeroIds", out lineup) && lineup.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement id in lineup.EnumerateArray())
                {
                    LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == id.GetInt32());
                    if (hero != null)
                    {
                        heroes.Add(string.Join("|", hero.HeroId, (int)hero.Star, (int)hero.Quality, hero.Level, 0, 0));
                        details.Add(hero.HeroId + "@@" + (int)LJSkillTypeEnum.Common + "|1");
                    }
                }
            }
            int done;
            RaidChallenges(player).TryGetValue(chapterId.ToString(), out done);
            if (war == null || heroes.Count == 0 || war.Info.CurFragRemainHp == 0 || (war.Fighter != null && war.Fighter != player) ||
                done >= VipRow().Int("AllianceChallengeTimes"))
            {
                yield return AllianceRefused(ErrChapterFight, "fight prepare: " + player.CharId + " may not fight chapter " + chapterId);
                yield break;
            }
            RaidChallenges(player)[chapterId.ToString()] = done + 1;
            war.Fighter = player;
            war.EnterTime = DateTime.Now;
            ConfigRow mission = MissionRow(war.Info.CurMissionId);
            player.RaidChapter = chapterId;
            player.RaidPlayerDrops = RaidDrops(mission.Int("DropBag"), war.Info.CurFrag);
            player.RaidGuildDrops = RaidDrops(mission.Int("BossDrop"), war.Info.CurFrag);

            LJAllianceFightPrepareResultProtocol res = new LJAllianceFightPrepareResultProtocol();
            res.RandomSpeed = random.Next();
            res.FightItems = new List<List<LJFightDropItem>>();
            res.Challenger = string.Join("#", 0, (int)LJCharType.Player,
                string.Join("|", player.CharId, player.Name, player.Level, 0, 0),
                string.Join("&", heroes), string.Join("&", details));
            res.Accepter = RaidAccepter(war);
            res.PlayerDropItems = player.RaidPlayerDrops;
            res.GuildDropItems = player.RaidGuildDrops;
            war.Fights.Add(new AllianceFight { Fighter = player, MissionId = war.Info.CurMissionId, Time = DateTime.Now, Seed = res.RandomSpeed, Challenger = res.Challenger, Accepter = res.Accepter, LineupHeros = string.Join("&", heroes) });
            yield return new Reply(LJProtocolCode.LJAllianceFightPrepareResultCmd, res);
        }

        private static List<LJFightDropItem> RaidDrops(int bag, int frag)
        {
            return DropBag(bag).Where(d => d.TypeEnum == LJDropDownEnum.Item)
                .Select((d, i) => new LJFightDropItem { ConfigId = d.ConfigId, Index = i, Num = d.Num, Part = frag }).ToList();
        }

        /// <summary>
        /// The fight's end: the monsters keep the health the client reports (the battle runs on
        /// the client), the group reached (CurAccepterIndex) before it counted as beaten. The
        /// health taken is the fighter's damage, which gives it the table's GoldRatio of it in
        /// gold. A beaten last group passes the mission: its boss drops go to the alliance's goods,
        /// and a win gives the fighter its drops; the fight goes on at the next mission. A fight
        /// counts for the daily raid task.
        /// </summary>
        private IEnumerable<Reply> AllianceFightEnd(JsonElement request)
        {
            int chapterId = GetInt(request, "ChapterId");
            AllianceWar war = OpenWar(chapterId);
            if (war == null || war.Fighter != player || player.RaidChapter != chapterId)
            {
                yield return AllianceRefused(ErrNoFight, "fight end: " + player.CharId + " fights no chapter " + chapterId);
                yield break;
            }
            LJWarRankEnum rank = (LJWarRankEnum)GetInt(request, "WarRank");
            bool won = rank >= LJWarRankEnum.One && rank <= LJWarRankEnum.Three;
            int reached = GetInt(request, "CurAccepterIndex");
            long before = war.Info.CurFragRemainHp;
            long damage = 0;
            int missionId = war.Info.CurMissionId;
            List<int> teams = Ids(MissionRow(missionId).Text("MonsterGroupID"));
            if (reached > war.Info.CurFrag)
            {
                // the groups before the one reached were beaten
                damage += before;
                for (int frag = war.Info.CurFrag + 1; frag < Math.Min(reached, teams.Count); frag++)
                {
                    RaidGroup(war, missionId, frag);
                    damage += war.Info.CurFragRemainHp;
                }
                RaidGroup(war, missionId, Math.Min(reached, teams.Count - 1));
                before = war.Info.CurFragRemainHp;
            }
            JsonElement accepter;
            if (request.TryGetProperty("Accepter", out accepter) && accepter.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement monster in accepter.EnumerateArray())
                {
                    int index = GetInt(monster, "Index");
                    if (index >= 0 && index < war.MonsterHealth.Count)
                    {
                        war.MonsterHealth[index] = Math.Max(0, Math.Min(war.MonsterHealth[index], GetInt(monster, "CurHealth")));
                    }
                }
            }
            war.Info.CurFragRemainHp = war.MonsterHealth.Sum();
            damage += before - war.Info.CurFragRemainHp;
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            if (war.Info.CurFragRemainHp == 0 && war.Info.CurFrag < teams.Count - 1)
            {
                RaidGroup(war, missionId, war.Info.CurFrag + 1);
            }
            else if (war.Info.CurFragRemainHp == 0)
            {
                foreach (LJFightDropItem drop in player.RaidGuildDrops)
                {
                    int left;
                    player.Alliance.Goods.TryGetValue(drop.ConfigId, out left);
                    player.Alliance.Goods[drop.ConfigId] = left + drop.Num;
                }
                if (won)
                {
                    slots = player.RaidPlayerDrops.Select(d => player.AddItem(d.ConfigId, d.Num)).ToList();
                }
                List<int> missions = Ids(RaidMap(chapterId).Text("MissionId"));
                int next = missions.IndexOf(missionId) + 1;
                if (next < missions.Count)
                {
                    RaidGroup(war, missions[next], 0);
                }
            }
            int gold = (int)(damage * double.Parse(AllianceMaster().Text("GoldRatio"), System.Globalization.CultureInfo.InvariantCulture));
            player.Gold += gold;
            AllianceFight fight = war.Fights.Last(f => f.Fighter == player);
            fight.Damage = (int)damage;
            fight.Time = DateTime.Now;
            fight.FightEnd = request.GetRawText();
            war.Fighter = null;
            player.RaidChapter = 0;
            player.TaskEvent(LJTaskEventTypeEnum.AllianceMap, 1);
            yield return PveChange(slots);

            LJAllianceFighteEndResultProtocol res = new LJAllianceFighteEndResultProtocol();
            res.WarResult = won ? LJWarResult.Success : LJWarResult.Fail;
            res.WarRank = won ? rank : LJWarRankEnum.None;
            res.Accepter = RaidAccepter(war);
            res.DamageValue = (int)damage;
            res.Gold = gold;
            yield return new Reply(LJProtocolCode.LJAllianceFightEndResultCmd, res);
        }

        private LJFighterDamageInfo DamageOf(Player p, int damage, DateTime time, string lineup)
        {
            return new LJFighterDamageInfo { FighterInfo = FighterOf(p), DamageValue = damage, DamageTime = time, LineupHeros = lineup };
        }

        /// <summary>
        /// Each member's damage to a chapter, most first.
        /// </summary>
        private IEnumerable<Reply> AllianceWarDamageRanking(JsonElement request)
        {
            int chapterId = GetInt(request, "ChapterId");
            AllianceWar war = OpenWar(chapterId);
            LJAllianceWarDamageRankingResultProtocol res = new LJAllianceWarDamageRankingResultProtocol();
            res.ChapterId = chapterId;
            res.FighterDamageInfos = war == null ? new List<LJFighterDamageInfo>() : war.Fights.Where(f => f.FightEnd != null)
                .GroupBy(f => f.Fighter).Select(g => DamageOf(g.Key, g.Sum(f => f.Damage), g.Max(f => f.Time), g.Last().LineupHeros))
                .OrderByDescending(d => d.DamageValue).ToList();
            yield return new Reply(LJProtocolCode.LJAllianceWarDamageRankingResultCmd, res);
        }

        private List<AllianceFight> MissionFights(AllianceWar war, int missionId)
        {
            return war == null ? new List<AllianceFight>() : war.Fights.Where(f => f.FightEnd != null && f.MissionId == missionId)
                .OrderByDescending(f => f.Damage).ToList();
        }

        /// <summary>
        /// The fights of a chapter's mission, the most damage first.
        /// </summary>
        private IEnumerable<Reply> AllianceWarDamageList(JsonElement request)
        {
            LJAllianceWarDamageListResultProtocol res = new LJAllianceWarDamageListResultProtocol();
            res.ChapterId = GetInt(request, "ChapterId");
            res.MissionId = GetInt(request, "MissionId");
            res.FighterDamageInfos = MissionFights(OpenWar(res.ChapterId), res.MissionId).Select(f => DamageOf(f.Fighter, f.Damage, f.Time, f.LineupHeros)).ToList();
            yield return new Reply(LJProtocolCode.LJAllianceWarDamageListResultCmd, res);
        }

        /// <summary>
        /// The record of a mission's fight of that rank (from 1, the most damage), for its replay.
        /// </summary>
        private IEnumerable<Reply> AllianceFightInfo(JsonElement request)
        {
            List<AllianceFight> fights = MissionFights(OpenWar(GetInt(request, "ChapterId")), GetInt(request, "MissionId"));
            int ranking = GetInt(request, "Ranking");
            if (ranking < 1 || ranking > fights.Count)
            {
                yield return AllianceRefused(ErrInvalid, "fight info: no fight of rank " + ranking);
                yield break;
            }
            AllianceFight fight = fights[ranking - 1];
            LJAllianceFightInfoResultProtocol res = new LJAllianceFightInfoResultProtocol();
            res.RandomSpeed = fight.Seed;
            res.Challenger = fight.Challenger;
            res.Accepter = fight.Accepter;
            res.FightEnd = fight.FightEnd;
            yield return new Reply(LJProtocolCode.LJAllianceFightInfoResultCmd, res);
        }

        /// <summary>
        /// The alliance's goods left, how many members asked for each, and the player's own ask with
        /// its place among the askers of its goods (from 1).
        /// </summary>
        private IEnumerable<Reply> AllianceWarGoodsInfo(JsonElement request)
        {
            LJAllianceWarGoodsInfoResultProtocol res = new LJAllianceWarGoodsInfoResultProtocol();
            res.GoodsInfos = new List<LJAllianceWarGoodsInfo>();
            res.ApplyNum = new Dictionary<string, int>();
            Alliance alliance = player.Alliance;
            if (alliance != null)
            {
                res.GoodsInfos = alliance.Goods.Select(g => new LJAllianceWarGoodsInfo { ItemId = g.Key, RemainNum = g.Value }).ToList();
                foreach (KeyValuePair<string, int> ask in alliance.GoodsAsks)
                {
                    int n;
                    res.ApplyNum.TryGetValue(ask.Value.ToString(), out n);
                    res.ApplyNum[ask.Value.ToString()] = n + 1;
                }
                int mine = alliance.GoodsAsks.FindIndex(a => a.Key == player.CharId);
                if (mine >= 0)
                {
                    res.GoodsId = alliance.GoodsAsks[mine].Value;
                    res.ApplyRanking = alliance.GoodsAsks.Take(mine + 1).Count(a => a.Value == res.GoodsId);
                }
            }
            yield return new Reply(LJProtocolCode.LJAllianceWarGoodsInfoResultCmd, res);
        }

        /// <summary>
        /// A member who joined the table's ApplyTime minutes ago or more asks for goods the
        /// alliance has; the ask replaces the member's earlier one.
        /// </summary>
        private IEnumerable<Reply> AllianceWarApplyGoods(JsonElement request)
        {
            int goodsId = GetInt(request, "GoodsId");
            Alliance alliance = player.Alliance;
            int left = 0;
            if (alliance == null || !alliance.Goods.TryGetValue(goodsId, out left) || left <= 0 ||
                (DateTime.Now - player.AllianceJoinTime).TotalMinutes < AllianceMaster().Int("ApplyTime"))
            {
                yield return AllianceRefused(ErrGoodsAsk, "apply goods: " + player.CharId + " may not ask for " + goodsId);
                yield break;
            }
            alliance.GoodsAsks.RemoveAll(a => a.Key == player.CharId);
            alliance.GoodsAsks.Add(new KeyValuePair<string, int>(player.CharId, goodsId));
            yield return new Reply(LJProtocolCode.LJAllianceWarApplyGoodsResultCmd, new LJAllianceWarApplyGoodsResultProtocol());
        }

        private IEnumerable<Reply> AllianceWarGoodsApplyList(JsonElement request)
        {
            LJAllianceWarGoodsApplyListResultProtocol res = new LJAllianceWarGoodsApplyListResultProtocol();
            res.GoodsId = GetInt(request, "GoodsId");
            res.GoodsApplyList = player.Alliance == null ? new List<LJFighterInfoBase>() : player.Alliance.GoodsAsks
                .Where(a => a.Value == res.GoodsId).Select(a => FighterOf(store.FindByCharId(a.Key))).ToList();
            yield return new Reply(LJProtocolCode.LJAllianceWarGoodsApplyListResultCmd, res);
        }

        /// <summary>
        /// The chairman hands one of the alliance's goods to a member (into its bag), once the time
        /// of the next handing out has come; the next comes the table's OneWaitTime minutes later.
        /// The member's ask is met.
        /// </summary>
        private IEnumerable<Reply> AllianceWarAssignGoods(JsonElement request)
        {
            int goodsId = GetInt(request, "GoodsId");
            Player target = AllianceMember(GetString(request, "CharId"));
            Alliance alliance = player.Alliance;
            int left = 0;
            if (target == null || player.AllianceJob != LJAllianceJobType.Chairman || !alliance.Goods.TryGetValue(goodsId, out left) ||
                left <= 0 || DateTime.Now < alliance.NextAssignTime)
            {
                yield return AllianceRefused(ErrGoodsHand, "assign goods: " + player.CharId + " may not hand " + goodsId + " to " + GetString(request, "CharId"));
                yield break;
            }
            alliance.Goods[goodsId] = left - 1;
            alliance.GoodsAsks.RemoveAll(a => a.Key == target.CharId && a.Value == goodsId);
            alliance.NextAssignTime = DateTime.Now.AddMinutes(AllianceMaster().Int("OneWaitTime"));
            alliance.AssignRecords.Add(new LJGoodsAssignRecord { GoodsId = goodsId, CharName = target.Name, AssignerName = player.Name, AssignTime = DateTime.Now });
            LJBagItemDetailResult slot = target.AddItem(goodsId, 1);
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.ChangeBags = new Dictionary<string, LJBagItemDetailResult>() { { slot.Pos.ToString(), slot } };
            Reply given = new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            if (target == player)
            {
                yield return given;
            }
            else
            {
                Push(target, given);
            }
            LJAllianceWarAssignGoodsResultProtocol res = new LJAllianceWarAssignGoodsResultProtocol();
            res.NextAssignTime = alliance.NextAssignTime;
            yield return new Reply(LJProtocolCode.LJAllianceWarAssignGoodsResultCmd, res);
        }

        /// <summary>
        /// The goods handed out, each as the JSON text of its record.
        /// </summary>
        private IEnumerable<Reply> AllianceWarAssignRecord(JsonElement request)
        {
            LJAllianceWarAssignRecordResultProtocol res = new LJAllianceWarAssignRecordResultProtocol();
            res.GoodsAssignRecord = player.Alliance == null ? new List<string>() : player.Alliance.AssignRecords
                .Select(r => Encoding.UTF8.GetString(Socket.Client.JsonBody.Serialize(r))).ToList();
            yield return new Reply(LJProtocolCode.LJAllianceWarAssignRecordResultCmd, res);
        }

        #endregion
    }
}
