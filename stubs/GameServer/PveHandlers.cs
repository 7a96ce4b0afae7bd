// Stand-in for the game's server: the PVE campaign's requests. A mission's energy cost, daily limit,
// drops and a map's star awards come from the Mission, Map and DropBag tables that the client reads;
// the sweep ticket and its diamond price from GameMaster, ten sweeps from Vip, a reset's price from
// NumberSetting. A change of money or bag goes first, as a character change notice.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        partial void RegisterPve()
        {
            handlers[LJProtocolCode.LJPVEFightePrepareCmd] = PVEFightPrepare;
            handlers[LJProtocolCode.LJPVEFighteEndCmd] = PVEFightEnd;
            handlers[LJProtocolCode.LJSweepCmd] = Sweep;
            handlers[LJProtocolCode.LJPVEGetMapStarAwardCmd] = MapStarAward;
            handlers[LJProtocolCode.LJPVEResetMissionCmd] = ResetMission;
        }

        /// <summary>
        /// A PVE fight starts when the mission is open to the player, within its daily limit, and
        /// the player has the energy for its cost and win cost; the cost is taken. The answer gives
        /// a seed for the client's battle, the drops a win gives (from the mission's drop bag) and
        /// the player's side as the record text the client parses (LJStringConvertPlayer's layout,
        /// version 0): the character, then each lined-up hero the player owns.
        /// </summary>
        private IEnumerable<Reply> PVEFightPrepare(JsonElement request)
        {
            List<string> heroes = new List<string>();
            List<string> details = new List<string>();
            JsonElement lineup;
            if (request.TryGetProperty("LineupHeroIds", out lineup) && lineup.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement id in lineup.EnumerateArray())
                {
                    LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == id.GetInt32());
                    if (hero == null)
                    {
                        continue;
                    }
                    heroes.Add(string.Join("|", hero.HeroId, (int)hero.Star, (int)hero.Quality, hero.Level, 0, 0));
                    details.Add(hero.HeroId + "@@" + (int)LJSkillTypeEnum.Common + "|1");
                }
            }
            int mapId = GetInt(request, "MapId");
            int missionId = GetInt(request, "MissionId");
            ConfigRow tab = MissionRow(missionId);
            if (heroes.Count == 0 || tab == null || !MissionOpen(mapId, tab) || ChancesLeft(mapId, tab) <= 0 ||
                player.CurStrength < tab.Int("Cost") + tab.Int("CostWin"))
            {
                Console.WriteLine("pve prepare: map " + mapId + " mission " + missionId + " refused");
                yield return Refusal(ErrStageClosed);
                yield break;
            }
            player.CurStrength -= tab.Int("Cost");
            player.PveFightMission = missionId;
            player.PveFightGold = 0;
            player.PveFightDrops = new List<LJGoodsInfo>();
            foreach (LJGoodsInfo drop in DropBag(tab.Int("DropBag")))
            {
                if (drop.TypeEnum == LJDropDownEnum.Gold)
                {
                    player.PveFightGold += drop.Num;
                }
                else
                {
                    player.PveFightDrops.Add(drop);
                }
            }
            yield return PveChange(null);

            LJPVEFightePrepareResultProtocol res = new LJPVEFightePrepareResultProtocol();
            res.RandomSpeed = new Random().Next();
            res.FightItems = new List<List<LJFightDropItem>>();
            res.DrownItems = player.PveFightDrops;
            res.Gold = player.PveFightGold;
            res.Challenger = string.Join("#", 0, (int)LJCharType.Player,
                string.Join("|", player.CharId, player.Name, player.Level, 0, 0),
                string.Join("&", heroes), string.Join("&", details));
            Console.WriteLine("pve prepare: map " + mapId + " mission " + missionId);
            yield return new Reply(LJProtocolCode.LJPVEFightePrepareResultCmd, res);
        }

        /// <summary>
        /// A PVE fight ends with the rank the client sends: a star rank is a win, recorded on the
        /// mission (its best rank kept), which takes the win cost and gives the prepared drops;
        /// none or a timeout is a loss. A map is passed once all its missions are.
        /// </summary>
        private IEnumerable<Reply> PVEFightEnd(JsonElement request)
        {
            int mapId = (int)GetLong(request, "MapId");
            int missionId = (int)GetLong(request, "MissionId");
            LJWarRankEnum rank = (LJWarRankEnum)GetLong(request, "WarRank");
            bool won = rank >= LJWarRankEnum.One && rank <= LJWarRankEnum.Three;

            LJMissionInfo mission = Mission(mapId, missionId);
            mission.LastFightTime = DateTime.Now;
            mission.DayFightCount++;
            player.TaskEvent(LJTaskEventTypeEnum.FightPVE, 1);
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            if (won)
            {
                mission.IsPass = true;
                mission.LastWinFightTime = mission.LastFightTime;
                mission.DayWinFightCount++;
                if (rank > mission.WarRank)
                {
                    mission.WarRank = rank;
                }
                ConfigRow tab = MissionRow(missionId);
                if (tab != null && player.PveFightMission == missionId)
                {
                    player.CurStrength = Math.Max(0, player.CurStrength - tab.Int("CostWin"));
                    player.Gold += player.PveFightGold;
                    slots = Give(player.PveFightDrops);
                }
                LJMapInfo map = player.Maps.Find(m => m.MapId == mapId);
                ConfigRow mapTab = MapRow(mapId);
                map.IsPass = mapTab != null && Ids(mapTab.Text("MissionId")).TrueForAll(id => Mission(mapId, id).IsPass);
            }
            player.PveFightMission = 0;
            yield return PveChange(slots);

            LJPVEFighteEndResultProtocol res = new LJPVEFighteEndResultProtocol();
            res.MapId = mapId;
            res.MissionId = missionId;
            res.Info = mission;
            res.WarResult = won ? LJWarResult.Success : LJWarResult.Fail;
            res.WarRank = won ? rank : LJWarRankEnum.None;
            Console.WriteLine("pve end: map " + mapId + " mission " + missionId + " rank " + rank + " " + res.WarResult);
            yield return new Reply(LJProtocolCode.LJPVEFighteEndResultCmd, res);
        }

        /// <summary>
        /// Sweeps a mission passed with three stars, once or (where the player's VIP level allows)
        /// ten times, a mission with a daily limit only as often as it has chances left. Each sweep
        /// costs the mission's energy and a sweep ticket (or, without tickets, the ticket's diamond
        /// price) and gives the mission's drops, and counts as a win of the day.
        /// </summary>
        private IEnumerable<Reply> Sweep(JsonElement request)
        {
            int missionId = GetInt(request, "MissionId");
            bool ten = (LJSweepType)GetInt(request, "SweepType") == LJSweepType.Times;
            ConfigRow tab = MissionRow(missionId);
            int mapId = tab == null ? 0 : tab.Int("MapId");
            LJMissionInfo mission = tab == null ? null : FindMission(mapId, missionId);
            int limit = tab == null ? 0 : tab.Int("FightLimitTimesEveryDay");
            int times = !ten ? 1 : limit != 0 ? ChancesLeft(mapId, tab) : 10;
            ConfigRow vip = VipRow();
            ConfigRow master = GameMaster();
            int ticket = master.Int("SweepTicketId");
            bool byTicket = player.ItemCount(ticket) >= times;
            if (mission == null || mission.WarRank != LJWarRankEnum.Three || times <= 0 ||
                (limit != 0 && ChancesLeft(mapId, tab) < times) || (ten && (vip == null || vip.Int("canWipeOutTenth") == 0)) ||
                player.CurStrength < (tab.Int("Cost") + tab.Int("CostWin")) * times ||
                (!byTicket && player.Diamond < master.Int("SweepLowPay") * times))
            {
                Console.WriteLine("sweep: mission " + missionId + " refused");
                yield return Refusal(ErrSweep);
                yield break;
            }

            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            if (byTicket)
            {
                slots.Add(player.TakeItem(ticket, times));
            }
            else
            {
                player.Diamond -= master.Int("SweepLowPay") * times;
            }
            player.CurStrength -= (tab.Int("Cost") + tab.Int("CostWin")) * times;
            LJSweepResultProtocol res = new LJSweepResultProtocol();
            res.SweepResults = new List<LJSweepResult>();
            res.AddItemd = new List<LJGoodsInfo>();
            for (int i = 0; i < times; i++)
            {
                LJSweepResult one = new LJSweepResult();
                one.DrownItems = new List<LJGoodsInfo>();
                foreach (LJGoodsInfo drop in DropBag(tab.Int("DropBag")))
                {
                    if (drop.TypeEnum == LJDropDownEnum.Gold)
                    {
                        one.Gold += drop.Num;
                    }
                    else
                    {
                        one.DrownItems.Add(drop);
                    }
                }
                player.Gold += one.Gold;
                slots.AddRange(Give(one.DrownItems));
                res.SweepResults.Add(one);
            }
            mission.LastFightTime = DateTime.Now;
            mission.LastWinFightTime = mission.LastFightTime;
            mission.DayFightCount += times;
            mission.DayWinFightCount += times;
            yield return PveChange(slots);
            Console.WriteLine("sweep: mission " + missionId + " " + times + " times");
            yield return new Reply(LJProtocolCode.LJSweepResultCmd, res);
        }

        /// <summary>
        /// Gives a map's star award (its StarGift entry "stars|drop bag", counted from 1) once, when
        /// the stars won on the map's star missions (types 2 and 3) reach its stars.
        /// </summary>
        private IEnumerable<Reply> MapStarAward(JsonElement request)
        {
            int mapId = GetInt(request, "MapId");
            int index = GetInt(request, "Index");
            ConfigRow mapTab = MapRow(mapId);
            string[] gifts = mapTab == null ? new string[0] : mapTab.Text("StarGift").Split(',');
            LJMapInfo map = player.Maps.Find(m => m.MapId == mapId);
            if (map == null || index < 1 || index > gifts.Length || map.AlreadyStarsAward.Contains(index) ||
                MapStars(map) < int.Parse(gifts[index - 1].Split('|')[0]))
            {
                Console.WriteLine("star award: map " + mapId + " award " + index + " refused");
                yield return Refusal(ErrStarAward);
                yield break;
            }
            map.AlreadyStarsAward.Add(index);
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            foreach (LJGoodsInfo drop in DropBag(int.Parse(gifts[index - 1].Split('|')[1])))
            {
                if (drop.TypeEnum == LJDropDownEnum.Gold)
                {
                    player.Gold += drop.Num;
                }
                else if (drop.TypeEnum == LJDropDownEnum.Diamond)
                {
                    player.Diamond += drop.Num;
                }
                else
                {
                    slots.AddRange(Give(new List<LJGoodsInfo>() { drop }));
                }
            }
            yield return PveChange(slots);
            LJPVEGetMapStarAwardResultProtocol res = new LJPVEGetMapStarAwardResultProtocol();
            res.MapId = mapId;
            res.Index = index;
            yield return new Reply(LJProtocolCode.LJPVEGetMapStarAwardResultCmd, res);
        }

        /// <summary>
        /// Gives a mission with a daily limit, its chances used up, one more day's allowance: at
        /// most as often a day as the player's VIP level's ResetElite, each time for the diamonds
        /// of the next NumberSetting row's ResetEliteSpend ("type|diamonds"; past the last priced
        /// row, the last price).
        /// </summary>
        private IEnumerable<Reply> ResetMission(JsonElement request)
        {
            int missionId = GetInt(request, "MissionId");
            ConfigRow tab = MissionRow(missionId);
            LJMissionInfo mission = tab == null ? null : FindMission(tab.Int("MapId"), missionId);
            ConfigRow vip = VipRow();
            int cost = 0;
            foreach (ConfigRow row in ConfigTable.Get("NumberSetting").Rows)
            {
                string spend = row.Text("ResetEliteSpend");
                if (spend.Length == 0)
                {
                    break;
                }
                cost = int.Parse(spend.Split('|')[1]);
                if (row.Int("Num") == mission?.ResetNumber + 1)
                {
                    break;
                }
            }
            if (mission == null || tab.Int("FightLimitTimesEveryDay") == 0 || ChancesLeft(tab.Int("MapId"), tab) > 0 ||
                vip == null || mission.ResetNumber >= vip.Int("ResetElite") || player.Diamond < cost)
            {
                Console.WriteLine("reset: mission " + missionId + " refused");
                yield return Refusal(ErrStageReset);
                yield break;
            }
            player.Diamond -= cost;
            mission.ResetNumber++;
            LJPVEResetMissionResultProtocol res = new LJPVEResetMissionResultProtocol();
            res.MissionId = missionId;
            res.ResetNum = mission.ResetNumber;
            yield return new Reply(LJProtocolCode.LJPVEResetMissionResultCmd, res);
            yield return PveChange(null);
        }

        private static ConfigRow MissionRow(int missionId)
        {
            return ConfigTable.Get("Mission").Rows.Find(r => r.Int("MissionId") == missionId);
        }

        private static ConfigRow MapRow(int mapId)
        {
            return ConfigTable.Get("Map").Rows.Find(r => r.Int("MapId") == mapId);
        }

        private static List<int> Ids(string list)
        {
            List<int> ids = new List<int>();
            foreach (string id in list.Split('|', ','))
            {
                if (id.Length > 0)
                {
                    ids.Add(int.Parse(id));
                }
            }
            return ids;
        }

        /// <summary>
        /// A drop bag's ShowList: "item id|drop type|count" entries, comma separated.
        /// </summary>
        private static List<LJGoodsInfo> DropBag(int id)
        {
            List<LJGoodsInfo> drops = new List<LJGoodsInfo>();
            ConfigRow row = ConfigTable.Get("DropBag").Row(id);
            foreach (string entry in row == null ? new string[0] : row.Text("ShowList").Split(','))
            {
                string[] parts = entry.Split('|');
                LJGoodsInfo drop = new LJGoodsInfo();
                drop.ConfigId = int.Parse(parts[0]);
                drop.TypeEnum = (LJDropDownEnum)int.Parse(parts[1]);
                drop.Num = int.Parse(parts[2]);
                drops.Add(drop);
            }
            return drops;
        }

        private LJMissionInfo FindMission(int mapId, int missionId)
        {
            LJMapInfo map = player.Maps.Find(m => m.MapId == mapId);
            return map == null ? null : map.MissionInfos.Find(m => m.MissionId == missionId);
        }

        /// <summary>
        /// The player's record of a mission, made (with its map's) at the first fight; a record of
        /// an earlier day starts the day's counts again.
        /// </summary>
        private LJMissionInfo Mission(int mapId, int missionId)
        {
            LJMapInfo map = player.Maps.Find(m => m.MapId == mapId);
            if (map == null)
            {
                map = new LJMapInfo();
                map.MapId = mapId;
                map.AlreadyStarsAward = new List<int>();
                map.MissionInfos = new List<LJMissionInfo>();
                player.Maps.Add(map);
            }
            LJMissionInfo mission = map.MissionInfos.Find(m => m.MissionId == missionId);
            if (mission == null)
            {
                mission = new LJMissionInfo();
                mission.MissionId = missionId;
                map.MissionInfos.Add(mission);
            }
            if (mission.LastFightTime.Date != DateTime.Today)
            {
                mission.DayFightCount = 0;
                mission.DayWinFightCount = 0;
                mission.ResetNumber = 0;
            }
            return mission;
        }

        /// <summary>
        /// A mission is open when its map lists it and its earlier missions are passed.
        /// </summary>
        private bool MissionOpen(int mapId, ConfigRow tab)
        {
            ConfigRow mapTab = MapRow(mapId);
            if (mapTab == null || !Ids(mapTab.Text("MissionId")).Contains(tab.Int("MissionId")))
            {
                return false;
            }
            foreach (int last in Ids(tab.Text("LastMission")))
            {
                if (!player.Maps.Exists(m => m.MissionInfos.Exists(i => i.MissionId == last && i.IsPass)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The wins left today for a mission with a daily limit (each reset adds the limit again);
        /// without a limit, as many as wanted.
        /// </summary>
        private int ChancesLeft(int mapId, ConfigRow tab)
        {
            int limit = tab.Int("FightLimitTimesEveryDay");
            if (limit == 0)
            {
                return int.MaxValue;
            }
            LJMissionInfo mission = FindMission(mapId, tab.Int("MissionId"));
            if (mission == null)
            {
                return limit;
            }
            mission = Mission(mapId, mission.MissionId);
            return limit * (mission.ResetNumber + 1) - mission.DayWinFightCount;
        }

        /// <summary>
        /// The stars won on a map's star missions (types 2 and 3).
        /// </summary>
        private static int MapStars(LJMapInfo map)
        {
            int stars = 0;
            foreach (LJMissionInfo mission in map.MissionInfos)
            {
                ConfigRow tab = MissionRow(mission.MissionId);
                if (mission.IsPass && tab != null && (tab.Int("MissionType") == 2 || tab.Int("MissionType") == 3))
                {
                    stars += mission.WarRank - LJWarRankEnum.One + 1;
                }
            }
            return stars;
        }

        /// <summary>
        /// Puts item drops into the bag; returns the slots they changed.
        /// </summary>
        private List<LJBagItemDetailResult> Give(List<LJGoodsInfo> drops)
        {
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            foreach (LJGoodsInfo drop in drops)
            {
                if (drop.TypeEnum == LJDropDownEnum.Item)
                {
                    slots.Add(player.AddItem(drop.ConfigId, drop.Num));
                }
            }
            return slots;
        }

        /// <summary>
        /// The character change notice of the player's moneys (the client's money types: 4
        /// diamonds, 10 gold, 11 energy) and of the changed bag slots (an emptied slot as none).
        /// </summary>
        private Reply PveChange(List<LJBagItemDetailResult> slots)
        {
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.Moneys = new Dictionary<string, int>() { { "4", player.Diamond }, { "10", player.Gold }, { "11", player.CurStrength } };
            if (slots != null && slots.Count > 0)
            {
                res.ChangeBags = new Dictionary<string, LJBagItemDetailResult>();
                foreach (LJBagItemDetailResult slot in slots)
                {
                    res.ChangeBags[slot.Pos.ToString()] = slot.Number > 0 ? slot : null;
                }
            }
            return new Reply(LJProtocolCode.LJCharChangeResultCmd, res);
        }
    }
}
