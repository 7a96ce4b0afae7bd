// Stand-in for the game's server: the arena. The ranking is every player that has opened the
// arena, in the order they first did; a player is offered the players ranked just above it. The
// battle itself runs on the client from the record's seed; the server settles it by the two
// lineups' fight values, the terms of the client's hero fight power that the tables give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        private const int ArenaRecordCount = 10;
        private const int ArenaOpponentCount = 3;
        private const int ArenaTopCount = 50;

        private static int nextArenaRecordId = 1;
        // when the ranking last changed, the ranking list's time
        private static long arenaRankTime = DateTime.Now.Ticks;

        partial void RegisterArena()
        {
            handlers[LJProtocolCode.LJArenaCharInfoCmd] = ArenaCharInfo;
            handlers[LJProtocolCode.LJArenaTopInfosCmd] = ArenaTopInfos;
            handlers[LJProtocolCode.LJArenaChangeLineupCmd] = ArenaChangeLineup;
            handlers[LJProtocolCode.LJArenaChangeDefenderCmd] = ArenaChangeDefender;
            handlers[LJProtocolCode.LJArenaChallengeCmd] = ArenaChallenge;
            handlers[LJProtocolCode.LJArenaRecordInfosCmd] = ArenaRecordInfos;
            handlers[LJProtocolCode.LJArenaBuyTicketCmd] = ArenaBuyTicket;
            handlers[LJProtocolCode.LJArenaResetCmd] = ArenaReset;
        }

        /// <summary>
        /// The player's arena state and the players ranked just above it (a challenge step apart).
        /// </summary>
        private IEnumerable<Reply> ArenaCharInfo(JsonElement request)
        {
            ArenaEnter(player);
            int step = Math.Max(1, ArenaRewardRow(player.ArenaRank).Int("Challenge"));
            List<Player> opponents = new List<Player>();
            for (int i = ArenaOpponentCount; i >= 1; i--)
            {
                Player above = ArenaAt(player.ArenaRank - i * step);
                if (above != null)
                {
                    opponents.Add(above);
                }
            }
            LJArenaCharInfoResultProtocol res = new LJArenaCharInfoResultProtocol();
            res.ArenaInfo = ArenaInfoOf(player);
            res.ArenaCharInfo = ArenaCharOf(player);
            res.Defenders = ArenaOffer(opponents);
            yield return new Reply(LJProtocolCode.LJArenaCharInfoResultCmd, res);
        }

        /// <summary>
        /// Another three of the players ranked above, from the ten challenge steps above the player.
        /// </summary>
        private IEnumerable<Reply> ArenaChangeDefender(JsonElement request)
        {
            ArenaEnter(player);
            int step = Math.Max(1, ArenaRewardRow(player.ArenaRank).Int("Challenge"));
            List<Player> opponents = store.All
                .Where(p => p.ArenaRank > 0 && p.ArenaRank < player.ArenaRank && p.ArenaRank >= player.ArenaRank - 10 * step)
                .OrderBy(p => random.Next()).Take(ArenaOpponentCount).OrderBy(p => p.ArenaRank).ToList();
            LJArenaChangeDefenderResultProtocol res = new LJArenaChangeDefenderResultProtocol();
            res.Defenders = ArenaOffer(opponents);
            yield return new Reply(LJProtocolCode.LJArenaChangeDefenderResultCmd, res);
        }

        private IEnumerable<Reply> ArenaTopInfos(JsonElement request)
        {
            LJArenaTopInfosResultProtocol res = new LJArenaTopInfosResultProtocol();
            res.TopPlayersTime = arenaRankTime;
            res.CharInfos = store.All.Where(p => p.ArenaRank > 0).OrderBy(p => p.ArenaRank)
                .Take(ArenaTopCount).Select(ArenaCharOf).ToList();
            yield return new Reply(LJProtocolCode.LJArenaTopInfosResultCmd, res);
        }

        /// <summary>
        /// The defenders: one to five of the player's own heroes, each once.
        /// </summary>
        private IEnumerable<Reply> ArenaChangeLineup(JsonElement request)
        {
            ArenaEnter(player);
            List<int> lineup = ArenaLineupOf(request);
            if (lineup == null)
            {
                yield return Refusal(ErrArenaTeam);
                yield break;
            }
            player.ArenaLineup = lineup;
            LJArenaChangeLineupResultProtocol res = new LJArenaChangeLineupResultProtocol();
            res.WarCharInfo = WarCharInfo(player, lineup);
            yield return new Reply(LJProtocolCode.LJArenaChangeLineupResultCmd, res);
        }

        /// <summary>
        /// A challenge of an offered opponent at the rank the client saw, with a challenge left and
        /// no cooldown running. The higher fight value wins, the challenger on a tie; a win swaps the
        /// two ranks, and a rank better than the best so far pays the ranks gained times the reward
        /// table's Promote. Both players keep the record; an online defender hears of it.
        /// </summary>
        private IEnumerable<Reply> ArenaChallenge(JsonElement request)
        {
            ArenaEnter(player);
            Player defender = store.FindByCharId(GetString(request, "CharId"));
            List<int> lineup = ArenaLineupOf(request);
            if (defender == null || lineup == null || !player.ArenaOpponents.Contains(defender.CharId) ||
                defender.ArenaRank != GetInt(request, "Rank") || defender.ArenaRank >= player.ArenaRank ||
                player.ArenaRemainTimes <= 0 || DateTime.Now < player.ArenaCoolDownTime)
            {
                yield return Refusal(ErrArenaChallenge);
                yield break;
            }
            bool won = FightValue(player, lineup) >= FightValue(defender, defender.ArenaLineup);
            player.ArenaRemainTimes--;
            player.ArenaCoolDownTime = DateTime.Now.AddMinutes(GameMaster().Int("ArenaCdTimes"));
            int money = 0;
            if (won)
            {
                int rank = defender.ArenaRank;
                defender.ArenaRank = player.ArenaRank;
                player.ArenaRank = rank;
                player.ArenaWinTimes++;
                arenaRankTime = DateTime.Now.Ticks;
                if (rank < player.ArenaTopMax)
                {
                    money = (player.ArenaTopMax - rank) * ArenaRewardRow(rank).Int("Promote");
                    player.ArenaTopMax = rank;
                    player.Diamond += money;
                }
            }

            LJArenaRecordInfo record = new LJArenaRecordInfo();
            record.Id = (nextArenaRecordId++).ToString();
            record.ChallengeTime = DateTime.Now;
            record.ChalengerId = player.CharId;
            record.ChalengerName = player.Name;
            record.ChallengerIcon = HeadIconRes(player);
            record.ChallengerLevel = (short)player.Level;
            record.ChallengerRank = player.ArenaRank;
            record.ChallengerVip = player.VipLevel;
            record.ChallengerWarCharInfo = WarCharInfo(player, lineup);
            record.DefenderId = defender.CharId;
            record.DefenderName = defender.Name;
            record.DefenderIcon = HeadIconRes(defender);
            record.DefenderLevel = (short)defender.Level;
            record.DefenderRank = defender.ArenaRank;
            record.DefenderVip = defender.VipLevel;
            record.DefenderWarCharInfo = WarCharInfo(defender, defender.ArenaLineup);
            record.WinerId = won ? player.CharId : defender.CharId;
            record.RandomSpeed = random.Next();
            ArenaKeep(player, record);
            ArenaKeep(defender, record);
            Console.WriteLine("arena: " + player.CharId + " challenges " + defender.CharId + ", winner " + record.WinerId);

            LJCharChangeResultProtocol notice = new LJCharChangeResultProtocol();
            notice.ArenaRank = defender.ArenaRank;
            notice.ArenaRecordInfos = new List<LJArenaRecordInfo>() { record };
            Push(defender, new Reply(LJProtocolCode.LJCharChangeResultCmd, notice));

            LJArenaChallengeResultProtocol res = new LJArenaChallengeResultProtocol();
            res.Money = money;
            res.RecordInfo = record;
            yield return new Reply(LJProtocolCode.LJArenaChallengeResultCmd, res);
            if (money > 0)
            {
                yield return DiamondChange(player);
            }
        }

        private IEnumerable<Reply> ArenaRecordInfos(JsonElement request)
        {
            LJArenaRecordInfosResultProtocol res = new LJArenaRecordInfosResultProtocol();
            res.RecordInfos = player.ArenaRecords;
            yield return new Reply(LJProtocolCode.LJArenaRecordInfosResultCmd, res);
        }

        /// <summary>
        /// With no challenge left, a ticket gives the day's challenges again; its price in diamonds
        /// rises with the tickets bought today (the tiers of the game master's ArenaRefreshMoney,
        /// "from which purchase|money type|price"), up to the VIP level's ticket limit.
        /// </summary>
        private IEnumerable<Reply> ArenaBuyTicket(JsonElement request)
        {
            ArenaEnter(player);
            // the tier that the purchase's number falls in, as the client prices it
            string[] tiers = GameMaster().Text("ArenaRefreshMoney").Split(',');
            int price = 0;
            for (int i = 0; i < tiers.Length; i++)
            {
                int count = player.ArenaBuyTicketTimes + 1;
                if (i == tiers.Length - 1 || (count >= TierStart(tiers[i]) && count < TierStart(tiers[i + 1])))
                {
                    price = int.Parse(tiers[i].Split('|')[2], CultureInfo.InvariantCulture);
                    break;
                }
            }
            if (player.ArenaRemainTimes > 0 || player.ArenaBuyTicketTimes >= VipRow().Int("ArenaBuyTicketLimit") ||
                player.Diamond < price)
            {
                yield return Refusal(ErrArenaTicket);
                yield break;
            }
            player.Diamond -= price;
            player.ArenaBuyTicketTimes++;
            player.ArenaRemainTimes = GameMaster().Int("ArenaTimes");
            LJArenaBuyTicketResultProtocol res = new LJArenaBuyTicketResultProtocol();
            res.ArenaInfo = ArenaInfoOf(player);
            yield return new Reply(LJProtocolCode.LJArenaBuyTicketResultCmd, res);
            yield return DiamondChange(player);
        }

        /// <summary>
        /// Ends a running cooldown for the game master's ArenaResetMoney ("money type|price"), where
        /// the VIP level grants resets.
        /// </summary>
        private IEnumerable<Reply> ArenaReset(JsonElement request)
        {
            ArenaEnter(player);
            int price = int.Parse(GameMaster().Text("ArenaResetMoney").Split('|')[1], CultureInfo.InvariantCulture);
            if (DateTime.Now >= player.ArenaCoolDownTime || VipRow().Int("ArenaReset") <= 0 || player.Diamond < price)
            {
                yield return Refusal(ErrArenaReset);
                yield break;
            }
            player.Diamond -= price;
            player.ArenaCoolDownTime = DateTime.Now;
            LJArenaResetResultProtocol res = new LJArenaResetResultProtocol();
            res.CoolDownTime = player.ArenaCoolDownTime;
            yield return new Reply(LJProtocolCode.LJArenaResetResultCmd, res);
            yield return DiamondChange(player);
        }

        /// <summary>
        /// The first arena visit takes the next rank with the first five heroes defending; a new
        /// day gives the game master's ArenaTimes challenges and no tickets bought.
        /// </summary>
        private void ArenaEnter(Player p)
        {
            if (p.ArenaRank == 0)
            {
                p.ArenaRank = store.All.Count(o => o.ArenaRank > 0) + 1;
                p.ArenaTopMax = p.ArenaRank;
                p.ArenaLineup = p.Heroes.Take(5).Select(h => h.HeroId).ToList();
                arenaRankTime = DateTime.Now.Ticks;
            }
            if (p.ArenaDay != DateTime.Today)
            {
                p.ArenaDay = DateTime.Today;
                p.ArenaRemainTimes = GameMaster().Int("ArenaTimes");
                p.ArenaBuyTicketTimes = 0;
            }
        }

        private static int TierStart(string tier)
        {
            return int.Parse(tier.Split('|')[0], CultureInfo.InvariantCulture);
        }

        private Player ArenaAt(int rank)
        {
            return rank < 1 ? null : store.All.FirstOrDefault(p => p.ArenaRank == rank);
        }

        /// <summary>
        /// Offers these opponents to the player, for its next challenge.
        /// </summary>
        private List<LJArenaCharInfo> ArenaOffer(List<Player> opponents)
        {
            player.ArenaOpponents = opponents.Select(p => p.CharId).ToList();
            return opponents.Select(ArenaCharOf).ToList();
        }

        private static void ArenaKeep(Player p, LJArenaRecordInfo record)
        {
            p.ArenaRecords.Add(record);
            if (p.ArenaRecords.Count > ArenaRecordCount)
            {
                p.ArenaRecords.RemoveAt(0);
            }
        }

        /// <summary>
        /// The lineup of a request: one to five heroes of the player's, each once; null otherwise.
        /// </summary>
        private List<int> ArenaLineupOf(JsonElement request)
        {
            JsonElement ids;
            if (!request.TryGetProperty("LineupHeroIds", out ids) || ids.ValueKind != JsonValueKind.Array)
            {
                return null;
            }
            List<int> lineup = ids.EnumerateArray().Select(id => id.GetInt32()).ToList();
            if (lineup.Count < 1 || lineup.Count > 5 || lineup.Distinct().Count() != lineup.Count ||
                lineup.Any(id => !player.Heroes.Exists(h => h.HeroId == id)))
            {
                return null;
            }
            return lineup;
        }

        private static LJArenaInfo ArenaInfoOf(Player p)
        {
            LJArenaInfo info = new LJArenaInfo();
            info.RemainTimes = p.ArenaRemainTimes;
            info.CoolDownTime = p.ArenaCoolDownTime;
            info.BuyTicketTimes = p.ArenaBuyTicketTimes;
            info.TopMax = p.ArenaTopMax;
            return info;
        }

        private static LJArenaCharInfo ArenaCharOf(Player p)
        {
            LJArenaCharInfo info = new LJArenaCharInfo();
            info.Rank = p.ArenaRank;
            info.WinTimes = p.ArenaWinTimes;
            info.Icon = HeadIconRes(p);
            info.Alliance = string.Empty;
            info.VipRank = p.VipLevel;
            info.WarCharInfo = WarCharInfo(p, p.ArenaLineup);
            return info;
        }

        /// <summary>
        /// A side of a battle as the record text the client parses (LJStringConvertPlayer's layout,
        /// version 0): the character with its fight value, then each hero of the lineup.
        /// </summary>
        private static string WarCharInfo(Player p, List<int> lineup)
        {
            List<LJHeroInfo> heroes = lineup.Select(id => p.Heroes.Find(h => h.HeroId == id)).Where(h => h != null).ToList();
            return string.Join("#", 0, (int)LJCharType.Player,
                string.Join("|", p.CharId, p.Name, p.Level, FightValue(p, lineup), 0),
                string.Join("&", heroes.Select(h => string.Join("|", h.HeroId, (int)h.Star, (int)h.Quality, h.Level, 0, 0))),
                string.Join("&", heroes.Select(h => h.HeroId + "@@" + (int)LJSkillTypeEnum.Common + "|1")));
        }

        /// <summary>
        /// The lineup's fight value: for each hero the game master's HeroInitFighteValue, its level
        /// times 5 times its star's StarCoefficient, and its quality's QualityCapacity (NumberSetting).
        /// </summary>
        private static int FightValue(Player p, List<int> lineup)
        {
            double value = 0;
            foreach (LJHeroInfo hero in p.Heroes.Where(h => lineup.Contains(h.HeroId)))
            {
                value += GameMaster().Int("HeroInitFighteValue")
                    + hero.Level * 5 * NumberSetting((int)hero.Star, "StarCoefficient")
                    + NumberSetting((int)hero.Quality, "QualityCapacity");
            }
            return (int)value;
        }

        private static double NumberSetting(int num, string column)
        {
            ConfigRow row = ConfigTable.Get("NumberSetting").Rows.Find(r => r.Int("Num") == num);
            double value;
            return row != null && double.TryParse(row.Text(column), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static int HeadIconRes(Player p)
        {
            return int.Parse(p.HeadIcon, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The reward table's row of a rank: the row of the highest Rank up to it.
        /// </summary>
        private static ConfigRow ArenaRewardRow(int rank)
        {
            return ConfigTable.Get("ArenaReward").Rows.Where(r => r.Int("Rank") <= Math.Max(rank, 1))
                .OrderBy(r => r.Int("Rank")).Last();
        }

        /// <summary>
        /// The player's diamonds, as the character change notice that carries money.
        /// </summary>
        private static Reply DiamondChange(Player p)
        {
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.Moneys = new Dictionary<string, int>() { { MoneyDiamondTotal.ToString(), p.Diamond } };
            return new Reply(LJProtocolCode.LJCharChangeResultCmd, res);
        }
    }
}
