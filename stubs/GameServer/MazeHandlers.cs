// Stand-in for the game's server: the maze (the mystic castle). A maze is a row of the
// MysticCastle table that the client reads: its cells grow from the row's seed as the client's
// LJMazeBuilder grows them (a main path of WayLength cells from cell 0, then ExtraWay side paths of
// ExtraLength cells), and ExtraInfo's "cell|type|param" entries put a monster team (type 2, a boss
// type 3) or a box (type 1, its DropBag) on a cell. A fight's drops are its monster team's DropBags,
// the pass award the row's PassGiftId DropBag. A buy gives GameMaster's DimandStepNum steps for the
// LabyrinthSpend diamonds of the NumberSetting row of the day's next buy; GameMaster's
// LabyrinthResetNum resets a day; at most GameMaster's FriendCount heroes of other players fight
// with the player's own. Walking onto an empty or cleared cell is the client's alone; a fight takes
// a step. A change of money or bag goes first, as a character change notice.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        private const int MazeBox = 1;
        private const int MazeMonster = 2;
        private const int MazeBoss = 3;
        private const int MazeTeamSize = 5;
        private const int MazeMaxHeroes = 10;

        partial void RegisterMaze()
        {
            handlers[LJProtocolCode.LJCharLabyrinthGetInfoCmd] = MazeInfo;
            handlers[LJProtocolCode.LJCharLabyrinthEnterCmd] = MazeEnter;
            handlers[LJProtocolCode.LJCharLabyrinthBuyStepCmd] = MazeBuyStep;
            handlers[LJProtocolCode.LJCharLabyrinthRemoveCmd] = MazeRemove;
            handlers[LJProtocolCode.LJCharLabyrinthWarEndCmd] = MazeWarEnd;
            handlers[LJProtocolCode.LJCharLabyrinthGetPassAwardCmd] = MazePassAward;
            handlers[LJProtocolCode.LJCharLabyrinthResetCmd] = MazeReset;
            handlers[LJProtocolCode.LJCharLabyrinthFlashCmd] = MazeFlash;
            handlers[LJProtocolCode.LJCharLabyrinthGetFriendFightInfoCmd] = MazeFriendFightInfo;
            handlers[LJProtocolCode.LJTestAddHeroCmd] = TestAddHero;
        }

        /// <summary>
        /// A maze cell: its grid place, its open doors (GameCellInfo.EDoorFlag's bits: 1 up, 2 down,
        /// 4 left, 8 right) and what ExtraInfo puts on it. Directions are LJMazeDirection's: 0 up,
        /// 1 left, 2 down, 3 right.
        /// </summary>
        private class MazeCell
        {
            public int X;
            public int Y;
            public int Doors;
            public int Type;
            public int Param;
        }

        private static ConfigRow CastleRow(int id)
        {
            return ConfigTable.Get("MysticCastle").Row(id);
        }

        private static readonly int[] MazeDx = { 0, -1, 0, 1 };
        private static readonly int[] MazeDy = { 1, 0, -1, 0 };
        private static readonly int[] MazeDoor = { 1, 4, 2, 8 };

        /// <summary>
        /// The cells of a castle row, numbered as they grow, with the seeded numbers of the battle's
        /// own Random (LogicBattleTool.Math.Random).
        /// </summary>
        private static List<MazeCell> MazeLayout(ConfigRow row)
        {
            uint state = (uint)row.Int("Randseed");
            Func<int, int, int> range = (min, max) =>
            {
                if (max <= min)
                {
                    return min;
                }
                state = state * 1103515245u + 12345u;
                return min + (int)((state >> 16) & 0x7fff) % (max - min);
            };
            List<MazeCell> cells = new List<MazeCell>() { new MazeCell() };
            Action<MazeCell, int> grow = (from, length) =>
            {
                MazeCell cur = from;
                for (int i = 0; i < length; i++)
                {
                    List<int> free = new List<int>();
                    for (int d = 0; d < 4; d++)
                    {
                        if (!cells.Exists(c => c.X == cur.X + MazeDx[d] && c.Y == cur.Y + MazeDy[d]))
                        {
                            free.Add(d);
                        }
                    }
                    if (free.Count == 0)
                    {
                        break;
                    }
                    int dir = free[range(0, free.Count)];
                    MazeCell next = new MazeCell() { X = cur.X + MazeDx[dir], Y = cur.Y + MazeDy[dir] };
                    cells.Add(next);
                    cur.Doors |= MazeDoor[dir];
                    next.Doors |= MazeDoor[(dir + 2) % 4];
                    cur = next;
                }
            };
            grow(cells[0], row.Int("WayLength") - 1);
            int mainCount = cells.Count;
            for (int i = 0; i < row.Int("ExtraWay"); i++)
            {
                grow(cells[range(0, mainCount)], row.Int("ExtraLength"));
            }
            foreach (string entry in row.Text("ExtraInfo").Split(','))
            {
                int[] info = Numbers(entry);
                if (info.Length > 2 && info[0] >= 0 && info[0] < cells.Count)
                {
                    cells[info[0]].Type = info[1];
                    cells[info[0]].Param = info[2];
                }
            }
            return cells;
        }

        private static int MazeNeighbour(List<MazeCell> cells, int from, int dir)
        {
            if (from < 0 || from >= cells.Count || dir < 0 || dir > 3 || (cells[from].Doors & MazeDoor[dir]) == 0)
            {
                return -1;
            }
            return cells.FindIndex(c => c.X == cells[from].X + MazeDx[dir] && c.Y == cells[from].Y + MazeDy[dir]);
        }

        /// <summary>
        /// Whether the team can walk from where it stands to the cell: through open doors, over
        /// cells that hold nothing or are cleared.
        /// </summary>
        private bool MazeReachable(List<MazeCell> cells, int target)
        {
            List<int> seen = new List<int>() { player.MazePoint };
            for (int i = 0; i < seen.Count; i++)
            {
                if (seen[i] == target)
                {
                    return true;
                }
                for (int d = 0; d < 4; d++)
                {
                    int next = MazeNeighbour(cells, seen[i], d);
                    if (next >= 0 && !seen.Contains(next) && (cells[next].Type == 0 || player.MazePassPoints.Contains(next)))
                    {
                        seen.Add(next);
                    }
                }
            }
            return false;
        }

        private int MazeSteps()
        {
            return player.MazeFreeSteps + player.MazeBoughtSteps;
        }

        /// <summary>
        /// The heroes in the maze's lineup: the player's own, then the ones other players lent.
        /// </summary>
        private List<int> MazeLineup()
        {
            List<int> lineup = new List<int>(player.MazeHeroes);
            lineup.AddRange(player.MazeFriends.Select(f => f.HeroId));
            return lineup;
        }

        /// <summary>
        /// A player and heroes as the record text the client parses (LJStringConvertPlayer's
        /// layout, version 0): the character, then each hero and its skills.
        /// </summary>
        private static string MazeRecord(Player who, IEnumerable<LJHeroInfo> heroes)
        {
            List<LJHeroInfo> list = heroes.Where(h => h != null).ToList();
            return string.Join("#", 0, (int)LJCharType.Player,
                string.Join("|", who.CharId, who.Name, who.Level, 0, 0),
                string.Join("&", list.Select(h => string.Join("|", h.HeroId, (int)h.Star, (int)h.Quality, h.Level, 0, 0))),
                string.Join("&", list.Select(h => h.HeroId + "@@" + (int)LJSkillTypeEnum.Common + "|1")));
        }

        /// <summary>
        /// Gives goods: gold, diamonds and maze coins to the player's moneys, items to the bag;
        /// returns the bag slots they changed.
        /// </summary>
        private List<LJBagItemDetailResult> MazeGive(List<LJGoodsInfo> goods)
        {
            foreach (LJGoodsInfo good in goods)
            {
                if (good.TypeEnum == LJDropDownEnum.Gold)
                {
                    player.Gold += good.Num;
                }
                else if (good.TypeEnum == LJDropDownEnum.Diamond)
                {
                    player.Diamond += good.Num;
                }
                else if (good.TypeEnum == LJDropDownEnum.MysticCastleCoin)
                {
                    player.MazeCoins += good.Num;
                }
            }
            return Give(goods);
        }

        /// <summary>
        /// The character change notice of the player's moneys (the client's money types: 4
        /// diamonds, 10 gold, 11 energy, 15 maze coins) and of the changed bag slots.
        /// </summary>
        private Reply MazeChange(List<LJBagItemDetailResult> slots)
        {
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.Moneys = new Dictionary<string, int>() { { "4", player.Diamond }, { "10", player.Gold }, { "11", player.CurStrength }, { "15", player.MazeCoins } };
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

        private static Reply MazeRefused(byte errorId, string request, string why)
        {
            Console.WriteLine("maze " + request + ": refused, " + why);
            return Refusal(errorId);
        }

        /// <summary>
        /// The player's maze: the row entered and the cell the team stands on, the cells cleared,
        /// the day's steps, buys and resets, and the lineup it entered with.
        /// </summary>
        private IEnumerable<Reply> MazeInfo(JsonElement request)
        {
            player.MazeNewDay();
            LJGetCharLabyrinthInfoResultProtocol res = new LJGetCharLabyrinthInfoResultProtocol();
            res.ConfigId = player.MazeConfigId;
            res.CurrentPointId = player.MazePoint;
            res.AlreadyPassPoints = new List<int>(player.MazePassPoints);
            res.AlreadyFoundBoxNum = player.MazeBoxes;
            res.AlreadyFoundMonsterNum = player.MazeMonsters;
            res.RemainFreeStepNum = player.MazeFreeSteps;
            res.DiamandStepTotal = player.MazeBoughtSteps;
            res.TodayBuyNum = player.MazeBuys;
            res.TodayResetNum = player.MazeResets;
            res.Heres = MazeLineup();
            yield return new Reply(LJProtocolCode.LJCharLabyrinthGetInfoResultCmd, res);
        }

        /// <summary>
        /// Enters the maze of the quality asked: the one under way (of that quality), else the
        /// first castle row of the quality, open at the player's level, with a lineup of the
        /// player's own heroes and other players' lent heroes, all different heroes, the main team
        /// of five full, at most FriendCount lent. The answer gives the player and the lineup as
        /// record text, and each lending player with the heroes lent.
        /// </summary>
        private IEnumerable<Reply> MazeEnter(JsonElement request)
        {
            int quality = GetInt(request, "Quality");
            if (player.MazeConfigId != 0)
            {
                ConfigRow running = CastleRow(player.MazeConfigId);
                if (running == null || running.Int("Quality") != quality)
                {
                    yield return MazeRefused(ErrMazeUnderWay, "enter", "another maze is under way");
                    yield break;
                }
            }
            else
            {
                ConfigRow row = ConfigTable.Get("MysticCastle").Rows.Find(r => r.Int("Quality") == quality);
                List<int> heroes = new List<int>();
                List<LJPveFriend> friends = new List<LJPveFriend>();
                JsonElement list;
                if (request.TryGetProperty("Heros", out list) && list.ValueKind == JsonValueKind.Array)
                {
                    heroes.AddRange(list.EnumerateArray().Select(id => id.GetInt32()));
                }
                if (request.TryGetProperty("Friends", out list) && list.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement friend in list.EnumerateArray())
                    {
                        friends.Add(new LJPveFriend() { CharId = GetString(friend, "CharId"), HeroId = GetInt(friend, "HeroId") });
                    }
                }
                List<int> all = heroes.Concat(friends.Select(f => f.HeroId)).ToList();
                if (row == null || player.Level < row.Int("OpenLevel"))
                {
                    yield return MazeRefused(ErrMazeClosed, "enter", "no maze of quality " + quality + " open");
                    yield break;
                }
                if (all.Count < MazeTeamSize || all.Count > MazeMaxHeroes || all.Distinct().Count() != all.Count ||
                    !heroes.TrueForAll(id => player.Heroes.Exists(h => h.HeroId == id)) ||
                    friends.Count > GameMaster().Int("FriendCount") ||
                    !friends.TrueForAll(f => f.CharId != player.CharId && LentHero(f) != null))
                {
                    yield return MazeRefused(ErrMazeTeam, "enter", "lineup " + string.Join(",", all));
                    yield break;
                }
                player.MazeConfigId = row.Int("Id");
                player.MazePoint = 0;
                player.MazePassPoints.Clear();
                player.MazeBoxes = 0;
                player.MazeMonsters = 0;
                player.MazeAwardTaken = false;
                player.MazeHeroes = heroes;
                player.MazeFriends = friends;
            }

            List<LJHeroInfo> lineup = player.MazeHeroes.Select(id => player.Heroes.Find(h => h.HeroId == id)).ToList();
            lineup.AddRange(player.MazeFriends.Select(LentHero));
            LJCharLabyrinthEnterResultProtocol res = new LJCharLabyrinthEnterResultProtocol();
            res.ConfigId = player.MazeConfigId;
            res.PointId = player.MazePoint;
            res.HeroInfos = MazeRecord(player, lineup);
            res.FriendHeroInfo = string.Join("%", player.MazeFriends.GroupBy(f => f.CharId)
                .Select(g => MazeRecord(store.FindByCharId(g.Key), g.Select(LentHero))));
            Console.WriteLine("maze enter: castle " + player.MazeConfigId + " at cell " + player.MazePoint);
            yield return new Reply(LJProtocolCode.LJCharLabyrinthEnterResultCmd, res);
        }

        private LJHeroInfo LentHero(LJPveFriend friend)
        {
            Player owner = store.FindByCharId(friend.CharId);
            return owner == null ? null : owner.Heroes.Find(h => h.HeroId == friend.HeroId);
        }

        /// <summary>
        /// Buys steps: DimandStepNum of them for the diamonds of the NumberSetting row of the day's
        /// next buy (past the last priced row, the last price).
        /// </summary>
        private IEnumerable<Reply> MazeBuyStep(JsonElement request)
        {
            player.MazeNewDay();
            int cost = 0;
            foreach (ConfigRow row in ConfigTable.Get("NumberSetting").Rows)
            {
                if (row.Int("LabyrinthSpend") != 0)
                {
                    cost = row.Int("LabyrinthSpend");
                }
                if (row.Int("Num") == player.MazeBuys + 1)
                {
                    break;
                }
            }
            if (cost == 0 || player.Diamond < cost)
            {
                yield return MazeRefused(ErrDiamondsTooFew, "buy step", cost + " diamonds");
                yield break;
            }
            player.Diamond -= cost;
            player.MazeBoughtSteps += GameMaster().Int("DimandStepNum");
            player.MazeBuys++;
            yield return MazeChange(null);
            LJCharLabyrinthBuyStepResultProtocol res = new LJCharLabyrinthBuyStepResultProtocol();
            res.DiamandStepTotal = player.MazeBoughtSteps;
            res.TodayBuyNum = player.MazeBuys;
            Console.WriteLine("maze buy step: " + cost + " diamonds");
            yield return new Reply(LJProtocolCode.LJCharLabyrinthBuyStepResultCmd, res);
        }

        /// <summary>
        /// The team, with steps left, steps from a cell it can reach through a door onto a cell
        /// not yet cleared: a box is opened (its drop bag given); a monster team is met, the fight
        /// prepared with a seed and the drops a win gives.
        /// </summary>
        private IEnumerable<Reply> MazeRemove(JsonElement request)
        {
            player.MazeNewDay();
            ConfigRow row = CastleRow(player.MazeConfigId);
            List<MazeCell> cells = row == null ? new List<MazeCell>() : MazeLayout(row);
            int from = GetInt(request, "PointId");
            int target = MazeNeighbour(cells, from, GetInt(request, "RemoveType"));
            if (row == null || target < 0 || !MazeReachable(cells, from) || cells[target].Type == 0 ||
                player.MazePassPoints.Contains(target) || MazeSteps() <= 0)
            {
                yield return MazeRefused(ErrMazeCannotGo, "move", "from cell " + from + " to " + target);
                yield break;
            }

            LJCharLabyrinthRemoveResultProtocol res = new LJCharLabyrinthRemoveResultProtocol();
            if (cells[target].Type == MazeBox)
            {
                res.GoodsInfos = DropBag(cells[target].Param);
                player.MazeBoxes++;
                player.MazePassPoints.Add(target);
                player.MazePoint = target;
                yield return MazeChange(MazeGive(res.GoodsInfos));
            }
            else
            {
                ConfigRow team = ConfigTable.Get("MonsterTeam").Row(cells[target].Param);
                player.MazeFightDrops = new List<LJGoodsInfo>();
                for (int i = 1; team != null && i <= 5; i++)
                {
                    player.MazeFightDrops.AddRange(DropBag(team.Int("Drop" + i)));
                }
                player.MazeFightFrom = from;
                player.MazeFightPoint = target;
                player.MazePoint = target;
                res.FightePrepareResult = new LJFightePrepareResultProtocol();
                res.FightePrepareResult.RandomSpeed = new Random().Next();
                res.FightePrepareResult.FightItems = new List<List<LJFightDropItem>>();
                res.FightePrepareResult.DrownItems = player.MazeFightDrops;
            }
            res.RemainFreeStepNum = player.MazeFreeSteps;
            res.DiamandStepTotal = player.MazeBoughtSteps;
            Console.WriteLine("maze move: cell " + from + " to " + target + " (" + cells[target].Type + ")");
            yield return new Reply(LJProtocolCode.LJCharLabyrinthRemoveResultCmd, res);
        }

        /// <summary>
        /// The fight met ends: it takes a step (a free one first) and counts for the maze tasks. A
        /// star rank is a win, which clears the cell and gives the drops; a loss puts the team back
        /// on the cell it came from.
        /// </summary>
        private IEnumerable<Reply> MazeWarEnd(JsonElement request)
        {
            int point = GetInt(request, "PointId");
            JsonElement end;
            LJWarRankEnum rank = request.TryGetProperty("FighteEndBase", out end) && end.ValueKind == JsonValueKind.Object
                ? (LJWarRankEnum)GetInt(end, "WarRank") : LJWarRankEnum.None;
            if (player.MazeFightPoint < 0 || point != player.MazeFightPoint)
            {
                yield return MazeRefused(ErrNoFight, "war end", "no fight on cell " + point);
                yield break;
            }
            bool won = rank >= LJWarRankEnum.One && rank <= LJWarRankEnum.Three;
            player.TaskEvent(LJTaskEventTypeEnum.Labyrinth, 1);
            if (player.MazeFreeSteps > 0)
            {
                player.MazeFreeSteps--;
            }
            else if (player.MazeBoughtSteps > 0)
            {
                player.MazeBoughtSteps--;
            }
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            if (won)
            {
                player.MazeMonsters++;
                player.MazePassPoints.Add(point);
                slots = MazeGive(player.MazeFightDrops);
            }
            else
            {
                player.MazePoint = player.MazeFightFrom;
            }
            player.MazeFightPoint = -1;
            yield return MazeChange(slots);
            LJCharLabyrinthWarEndResultProtocol res = new LJCharLabyrinthWarEndResultProtocol();
            res.FightEndResult = new LJFightEndResultBaseProtocol();
            res.FightEndResult.WarResult = won ? LJWarResult.Success : LJWarResult.Fail;
            res.FightEndResult.WarRank = won ? rank : LJWarRankEnum.None;
            Console.WriteLine("maze war end: cell " + point + " " + res.FightEndResult.WarResult);
            yield return new Reply(LJProtocolCode.LJCharLabyrinthWarEndResultCmd, res);
        }

        /// <summary>
        /// Gives the maze's pass award (its PassGiftId drop bag) once, when all its boxes are
        /// opened and all its monsters beaten.
        /// </summary>
        private IEnumerable<Reply> MazePassAward(JsonElement request)
        {
            ConfigRow row = CastleRow(player.MazeConfigId);
            List<MazeCell> cells = row == null ? new List<MazeCell>() : MazeLayout(row);
            if (row == null || player.MazeAwardTaken || player.MazeBoxes < cells.Count(c => c.Type == MazeBox) ||
                player.MazeMonsters < cells.Count(c => c.Type == MazeMonster || c.Type == MazeBoss))
            {
                yield return MazeRefused(ErrMazeNotPassed, "pass award", "maze " + player.MazeConfigId + " not passed");
                yield break;
            }
            player.MazeAwardTaken = true;
            LJCharLabyrinthGetPassAwardResultProtocol res = new LJCharLabyrinthGetPassAwardResultProtocol();
            res.GoodsInfos = DropBag(row.Int("PassGiftId"));
            yield return MazeChange(MazeGive(res.GoodsInfos));
            Console.WriteLine("maze pass award: castle " + player.MazeConfigId);
            yield return new Reply(LJProtocolCode.LJCharLabyrinthGetPassAwardResultCmd, res);
        }

        /// <summary>
        /// Leaves the maze under way, at most LabyrinthResetNum times a day: another maze can be
        /// entered.
        /// </summary>
        private IEnumerable<Reply> MazeReset(JsonElement request)
        {
            player.MazeNewDay();
            if (player.MazeConfigId == 0 || player.MazeResets >= GameMaster().Int("LabyrinthResetNum"))
            {
                yield return MazeRefused(ErrMazeReset, "reset", player.MazeResets + " resets today");
                yield break;
            }
            player.MazeConfigId = 0;
            player.MazePoint = 0;
            player.MazePassPoints.Clear();
            player.MazeBoxes = 0;
            player.MazeMonsters = 0;
            player.MazeHeroes = new List<int>();
            player.MazeFriends = new List<LJPveFriend>();
            player.MazeFightPoint = -1;
            player.MazeResets++;
            LJCharLabyrinthResetResultProtocol res = new LJCharLabyrinthResetResultProtocol();
            res.ConfigId = player.MazeConfigId;
            res.TodayResetNum = player.MazeResets;
            yield return new Reply(LJProtocolCode.LJCharLabyrinthResetResultCmd, res);
        }

        /// <summary>
        /// The team flashes to a cell it can reach (cleared or holding nothing).
        /// </summary>
        private IEnumerable<Reply> MazeFlash(JsonElement request)
        {
            ConfigRow row = CastleRow(player.MazeConfigId);
            List<MazeCell> cells = row == null ? new List<MazeCell>() : MazeLayout(row);
            int target = GetInt(request, "FlashPoint");
            if (row == null || target < 0 || target >= cells.Count || !MazeReachable(cells, target) ||
                (cells[target].Type != 0 && !player.MazePassPoints.Contains(target)))
            {
                yield return MazeRefused(ErrMazeCannotGo, "flash", "to cell " + target);
                yield break;
            }
            player.MazePoint = target;
            LJCharLabyrinthFlashResultProtocol res = new LJCharLabyrinthFlashResultProtocol();
            res.CurrentPoint = target;
            yield return new Reply(LJProtocolCode.LJCharLabyrinthFlashResultCmd, res);
        }

        /// <summary>
        /// The heroes other players (the other named characters on the server) can lend.
        /// </summary>
        private IEnumerable<Reply> MazeFriendFightInfo(JsonElement request)
        {
            LJFriendFightInfoResultProtocol res = new LJFriendFightInfoResultProtocol();
            res.FriendHeroInfo = new List<LJPveFriendHeroInfo>();
            foreach (Player other in store.All.Where(p => p != player && !string.IsNullOrEmpty(p.Name)))
            {
                foreach (LJHeroInfo hero in other.Heroes)
                {
                    LJPveFriendHeroInfo info = new LJPveFriendHeroInfo();
                    info.CharId = other.CharId;
                    info.CharName = other.Name;
                    info.CharLevel = (short)other.Level;
                    info.VipRank = other.VipLevel;
                    info.CharIconId = int.Parse(other.HeadIcon);
                    info.IsPlayer = true;
                    info.HeroId = hero.HeroId;
                    info.Level = (short)hero.Level;
                    info.Star = hero.Star;
                    info.Quality = hero.Quality;
                    info.FightValue = GameMaster().Int("HeroInitFighteValue") + hero.Level * GameMaster().Int("HeroLevelFighteValue");
                    res.FriendHeroInfo.Add(info);
                }
            }
            yield return new Reply(LJProtocolCode.LJCharLabyrinthGetFriendFightInfoResultCmd, res);
        }

        /// <summary>
        /// The server's test command that gives a hero of the hero table (at its first star), which
        /// no screen sends; the new hero goes to the client as a character change, as a summoned
        /// one does.
        /// </summary>
        private IEnumerable<Reply> TestAddHero(JsonElement request)
        {
            int heroId = GetInt(request, "HeroId");
            ConfigRow row = ConfigTable.Get("Hero").Row(heroId);
            if (row == null || player.Heroes.Exists(h => h.HeroId == heroId))
            {
                yield return MazeRefused(ErrInvalid, "test add hero", "hero " + heroId);
                yield break;
            }
            LJHeroInfo hero = new LJHeroInfo();
            hero.HeroId = heroId;
            hero.Level = 1;
            hero.Quality = LJQualityEnum.White;
            hero.Star = (LJStarEnum)row.Int("InitStar");
            hero.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
            hero.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
            player.Heroes.Add(hero);
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.HeroAllInfos = new Dictionary<string, LJHeroInfo>() { { heroId.ToString(), hero } };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
        }
    }
}
