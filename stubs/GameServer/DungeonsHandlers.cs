// Stand-in for the game's server: the everyday dungeons' and the expedition's requests. A
// dungeon's difficulties, daily limits (by VIP level), opening hours, cool-down and camp come from
// the ActivityMission table, its fight's energy cost and drops from the Mission and DropBag rows of
// its difficulty's mission. The expedition's stages and rewards come from ExpeditionMission (gold
// times the player's level times the VIP row's RewardRatio), its resets a day from the VIP row, a
// revive's price from GameMaster's ReviveSpend; its enemies are the other players on the server,
// else the Hero table's first hero under the stage's name. Heroes start at the full health that the
// client works out from the Hero and Calculate tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        private const int ExpeditionStages = 15;

        partial void RegisterDungeons()
        {
            handlers[LJProtocolCode.LJActivityInfosCmd] = ActivityInfos;
            handlers[LJProtocolCode.LJActivityFightPrepareCmd] = ActivityFightPrepare;
            handlers[LJProtocolCode.LJActivityFightEndCmd] = ActivityFightEnd;
            handlers[LJProtocolCode.LJExpeditionInfoCmd] = ExpeditionInfo;
            handlers[LJProtocolCode.LJExpeditionFightPrepareCmd] = ExpeditionFightPrepare;
            handlers[LJProtocolCode.LJExpeditionFightEndCmd] = ExpeditionFightEnd;
            handlers[LJProtocolCode.LJExpeditionReliveCmd] = ExpeditionRelive;
            handlers[LJProtocolCode.LJExpeditionResetCmd] = ExpeditionReset;
        }

        #region everyday dungeons

        /// <summary>
        /// Every dungeon of the ActivityMission table with the player's wins of today.
        /// </summary>
        private IEnumerable<Reply> ActivityInfos(JsonElement request)
        {
            LJActivityInfosResultProtocol res = new LJActivityInfosResultProtocol();
            res.ActivityInfos = new List<LJActivityInfo>();
            foreach (ConfigRow row in ConfigTable.Get("ActivityMission").Rows)
            {
                res.ActivityInfos.Add(Activity(row));
            }
            yield return new Reply(LJProtocolCode.LJActivityInfosResultCmd, res);
        }

        /// <summary>
        /// A dungeon fight starts at a difficulty the player's level reaches, while the dungeon is
        /// open, cooled down and has wins left today, with heroes the player owns, of its camp
        /// (where it has one), and the energy of its mission; the mission's entry cost is taken. The answer gives the
        /// seed, the drops a win gives and the player's side.
        /// </summary>
        private IEnumerable<Reply> ActivityFightPrepare(JsonElement request)
        {
            int type = GetInt(request, "ActivityType");
            int level = GetInt(request, "HardLevel");
            ConfigRow row = ConfigTable.Get("ActivityMission").Rows.Find(r => r.Int("ActivityType") == type);
            int[] difficulty = row == null ? null : ActivityDifficulty(row, level);
            ConfigRow mission = difficulty == null ? null : MissionRow(difficulty[2]);
            List<int> lineup = DungeonLineup(request).FindAll(id => player.Heroes.Exists(h => h.HeroId == id));
            List<int> camp = DungeonNumbers(row == null ? string.Empty : row.Text("MissionLimit"));
            bool campKept = camp.Count < 2 || camp[0] == 0 ||
                lineup.TrueForAll(id => ConfigTable.Get("Hero").Row(id).Int("Camp") == camp[1]);
            LJActivityInfo info = row == null ? null : Activity(row);
            if (mission == null || lineup.Count == 0 || !campKept || player.Level < difficulty[1] ||
                player.Level < row.Int("LevelLimit") || !info.IsOpenTime || info.RemainTimes <= 0 ||
                info.CoolDownTime > DateTime.Now || player.CurStrength < mission.Int("Cost") + mission.Int("CostWin"))
            {
                Console.WriteLine("activity prepare: type " + type + " level " + level + " refused");
                yield return Refusal(ErrDungeonClosed);
                yield break;
            }
            player.CurStrength -= mission.Int("Cost");
            player.ActivityFightType = type;
            player.ActivityFightLevel = level;
            player.ActivityFightMission = difficulty[2];
            player.ActivityFightDrops = DropBag(mission.Int("DropBag"));
            yield return PveChange(null);

            LJActivityFightPrepareResultProtocol res = new LJActivityFightPrepareResultProtocol();
            res.RandomSpeed = new Random().Next();
            res.FightItems = new List<List<LJFightDropItem>>();
            res.DrownItems = player.ActivityFightDrops.FindAll(d => d.TypeEnum == LJDropDownEnum.Item);
            res.Challenger = SideRecord(player.CharId, player.Name, player.Level, OwnHeroes(lineup, false));
            res.ActivityType = type;
            Console.WriteLine("activity prepare: type " + type + " level " + level + " mission " + difficulty[2]);
            yield return new Reply(LJProtocolCode.LJActivityFightPrepareResultCmd, res);
        }

        /// <summary>
        /// The prepared dungeon fight ends with the client's rank: a star rank wins, which counts
        /// one of the day's wins, takes the mission's win cost and gives the drops; any end starts
        /// the dungeon's cool-down. Nothing is counted without a prepared fight of that dungeon.
        /// </summary>
        private IEnumerable<Reply> ActivityFightEnd(JsonElement request)
        {
            int type = GetInt(request, "ActivityType");
            int level = GetInt(request, "HardLevel");
            LJWarRankEnum rank = (LJWarRankEnum)GetInt(request, "WarRank");
            ConfigRow row = ConfigTable.Get("ActivityMission").Rows.Find(r => r.Int("ActivityType") == type);
            if (row == null || player.ActivityFightType != type || player.ActivityFightLevel != level)
            {
                Console.WriteLine("activity end: type " + type + " level " + level + " not prepared");
                yield return Refusal(ErrNoFight);
                yield break;
            }
            bool won = rank >= LJWarRankEnum.One && rank <= LJWarRankEnum.Three;
            LJActivityInfo info = Activity(row);
            info.CoolDownTime = DateTime.Now.AddMinutes(double.Parse(row.Text("CdTime"), CultureInfo.InvariantCulture));
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            if (won)
            {
                info.UsedTimes++;
                player.CurStrength = Math.Max(0, player.CurStrength - MissionRow(player.ActivityFightMission).Int("CostWin"));
                foreach (LJGoodsInfo drop in player.ActivityFightDrops)
                {
                    if (drop.TypeEnum == LJDropDownEnum.Gold)
                    {
                        player.Gold += drop.Num;
                    }
                }
                slots = Give(player.ActivityFightDrops);
                player.TaskEvent(LJTaskEventTypeEnum.ActivityNumber, 1);
            }
            player.ActivityFightType = 0;
            yield return PveChange(slots);

            LJActivityFightEndResultProtocol res = new LJActivityFightEndResultProtocol();
            res.Type = type;
            res.ActivityInfo = Activity(row);
            res.WarResult = won ? LJWarResult.Success : LJWarResult.Fail;
            res.WarRank = won ? rank : LJWarRankEnum.None;
            Console.WriteLine("activity end: type " + type + " level " + level + " " + res.WarResult + ", " + info.UsedTimes + " won today");
            yield return new Reply(LJProtocolCode.LJActivityFightEndResultCmd, res);
        }

        /// <summary>
        /// The player's state of a dungeon, its day's wins started again on a new day: open between
        /// its OpenTime and CloseTime ("hh:mm"), with the wins its DailyLimit gives the player's VIP
        /// level left; its cool-down ends CdTime minutes after its last fight.
        /// </summary>
        private LJActivityInfo Activity(ConfigRow row)
        {
            int type = row.Int("ActivityType");
            LJActivityInfo info;
            if (!player.Activities.TryGetValue(type, out info) || info.ResetTime <= DateTime.Now)
            {
                info = new LJActivityInfo();
                info.Type = type;
                info.CoolDownTime = DateTime.MinValue;
                player.Activities[type] = info;
            }
            info.ResetTime = DateTime.Today.AddDays(1);
            TimeSpan now = DateTime.Now.TimeOfDay;
            info.IsOpenTime = now >= DungeonTime(row.Text("OpenTime")) && now < DungeonTime(row.Text("CloseTime"));
            List<int> limits = DungeonNumbers(row.Text("DailyLimit"));
            int limit = (int)player.VipLevel < limits.Count ? limits[(int)player.VipLevel] : 0;
            info.RemainTimes = (short)Math.Max(0, limit - info.UsedTimes);
            return info;
        }

        #endregion

        #region expedition

        /// <summary>
        /// The expedition of today: the stage reached, the resets, the heroes' health and energy
        /// after their last stage and the current stage's enemy (none once all are passed).
        /// </summary>
        private IEnumerable<Reply> ExpeditionInfo(JsonElement request)
        {
            NewExpeditionDay();
            LJExpeditionInfoResultProtocol res = new LJExpeditionInfoResultProtocol();
            res.ResetTimes = player.ExpeditionResetTimes;
            res.CurrentMission = player.ExpeditionMission;
            res.HeroInfos = player.ExpeditionHeroes;
            res.LansquenetCharInfo = string.Empty;
            res.LansquenetOwnerInfo = string.Empty;
            res.EnemyBaseInfos = new List<string>();
            res.EnemyCharInfos = new List<string>();
            ExpeditionEnemy enemy = CurrentEnemy();
            if (enemy != null)
            {
                res.EnemyBaseInfos.Add(enemy.Icon.ToString());
                res.EnemyCharInfos.Add(SideRecord(enemy.CharId, enemy.Name, enemy.Level, enemy.Heroes));
                res.CurEnemyIcon = enemy.Icon;
                res.CurEnemyVip = enemy.Vip;
            }
            Console.WriteLine("expedition info: stage " + (player.ExpeditionMission + 1) + (enemy == null ? ", none left" : " against " + enemy.Name));
            yield return new Reply(LJProtocolCode.LJExpeditionInfoResultCmd, res);
        }

        /// <summary>
        /// A stage fight starts while a stage is left, with heroes the player owns, of the
        /// expedition's hero level (GameMaster's ExpeditionHeroLimit) and alive; they fight with
        /// the health and energy they kept. The battle's seed is the stage's number, so a stage
        /// fought again with the same heroes plays the same.
        /// </summary>
        private IEnumerable<Reply> ExpeditionFightPrepare(JsonElement request)
        {
            NewExpeditionDay();
            List<int> lineup = DungeonLineup(request);
            int limit = ConfigTable.Get("GameMaster").Rows[0].Int("ExpeditionHeroLimit");
            ExpeditionEnemy enemy = CurrentEnemy();
            if (enemy == null || lineup.Count == 0 || !lineup.TrueForAll(id =>
                player.Heroes.Exists(h => h.HeroId == id && h.Level >= limit) && HeroState(id).CurHealth > 0))
            {
                Console.WriteLine("expedition prepare: stage " + (player.ExpeditionMission + 1) + " refused");
                yield return Refusal(ErrExpeditionTeam);
                yield break;
            }
            player.ExpeditionFighting = true;
            LJExpeditionFightPrepareResultProtocol res = new LJExpeditionFightPrepareResultProtocol();
            res.RandomSpeed = player.ExpeditionMission + 1;
            res.FightItems = new List<List<LJFightDropItem>>();
            res.Challenger = SideRecord(player.CharId, player.Name, player.Level, OwnHeroes(lineup, true));
            res.Accepter = SideRecord(enemy.CharId, enemy.Name, enemy.Level, enemy.Heroes);
            Console.WriteLine("expedition prepare: stage " + (player.ExpeditionMission + 1) + " against " + enemy.Name);
            yield return new Reply(LJProtocolCode.LJExpeditionFightPrepareResultCmd, res);
        }

        /// <summary>
        /// The prepared stage fight ends: both sides keep the health and energy the client sends;
        /// a star rank passes the stage, which gives its gold and expedition coins and meets the
        /// next stage's enemy.
        /// </summary>
        private IEnumerable<Reply> ExpeditionFightEnd(JsonElement request)
        {
            ExpeditionEnemy enemy = CurrentEnemy();
            if (!player.ExpeditionFighting || enemy == null)
            {
                Console.WriteLine("expedition end: no stage fight prepared");
                yield return Refusal(ErrNoFight);
                yield break;
            }
            player.ExpeditionFighting = false;
            LJWarRankEnum rank = (LJWarRankEnum)GetInt(request, "WarRank");
            bool won = rank >= LJWarRankEnum.One && rank <= LJWarRankEnum.Three;
            foreach (LJFighterInfo fighter in Fighters(request, "Challenger"))
            {
                if (player.Heroes.Exists(h => h.HeroId == fighter.Id))
                {
                    player.ExpeditionHeroes.RemoveAll(h => h.Id == fighter.Id);
                    player.ExpeditionHeroes.Add(fighter);
                }
            }
            foreach (LJFighterInfo fighter in Fighters(request, "Accepter"))
            {
                LJParseHero hero = enemy.Heroes.Find(h => h.Id == fighter.Id);
                if (hero != null)
                {
                    hero.CurHealth = fighter.CurHealth;
                    hero.CurEnergy = fighter.CurEnergy;
                }
            }
            LJExpeditionFighteEndResultProtocol res = new LJExpeditionFighteEndResultProtocol();
            res.DrownItems = new List<LJGoodsInfo>();
            if (won)
            {
                ConfigRow stage = ConfigTable.Get("ExpeditionMission").Rows.Find(r => r.Int("MissionId") == player.ExpeditionMission + 1);
                ConfigRow vip = ConfigTable.Get("Vip").Rows.Find(r => r.Int("VipLevel") == (int)player.VipLevel);
                LJGoodsInfo gold = new LJGoodsInfo();
                gold.TypeEnum = LJDropDownEnum.Gold;
                gold.Num = (int)(stage.Int("GoldNumber") * player.Level * double.Parse(vip.Text("RewardRatio"), CultureInfo.InvariantCulture));
                LJGoodsInfo coins = new LJGoodsInfo();
                coins.TypeEnum = LJDropDownEnum.DragonCoin;
                coins.Num = stage.Int("ExpeditionNumber");
                res.DrownItems.Add(gold);
                res.DrownItems.Add(coins);
                player.Gold += gold.Num;
                player.DragonCoin += coins.Num;
                player.ExpeditionMission++;
                player.TaskEvent(LJTaskEventTypeEnum.Expedition, 1);
                LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
                change.Moneys = new Dictionary<string, int>() { { "10", player.Gold }, { "13", player.DragonCoin } };
                yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            }
            ExpeditionEnemy next = CurrentEnemy();
            res.CurrentMission = player.ExpeditionMission;
            res.CurEnemyCharInfo = next == null ? string.Empty : SideRecord(next.CharId, next.Name, next.Level, next.Heroes);
            res.CurEnemyIcon = next == null ? 0 : next.Icon;
            res.CurEnemyVip = next == null ? LJVipRankEnum.None : next.Vip;
            res.Challenger = player.ExpeditionHeroes;
            res.Accepter = new List<LJFighterInfo>();
            foreach (LJParseHero hero in enemy.Heroes)
            {
                res.Accepter.Add(new LJFighterInfo() { Id = hero.Id, CurHealth = hero.CurHealth, CurEnergy = hero.CurEnergy });
            }
            res.WarResult = won ? LJWarResult.Success : LJWarResult.Fail;
            res.WarRank = won ? rank : LJWarRankEnum.None;
            Console.WriteLine("expedition end: " + res.WarResult + ", " + player.ExpeditionMission + " stages passed");
            yield return new Reply(LJProtocolCode.LJExpeditionFightEndResultCmd, res);
        }

        /// <summary>
        /// Brings a fallen hero back to full health for GameMaster's ReviveSpend ("item id|count")
        /// of revive items.
        /// </summary>
        private IEnumerable<Reply> ExpeditionRelive(JsonElement request)
        {
            int heroId = GetInt(request, "HeroId");
            List<int> spend = DungeonNumbers(ConfigTable.Get("GameMaster").Rows[0].Text("ReviveSpend"));
            LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == heroId);
            if (hero == null || HeroState(heroId).CurHealth > 0 || player.ItemCount(spend[0]) < spend[1])
            {
                Console.WriteLine("expedition relive: hero " + heroId + " refused");
                yield return Refusal(ErrRevive);
                yield break;
            }
            LJBagItemDetailResult slot = player.TakeItem(spend[0], spend[1]);
            LJFighterInfo state = HeroState(heroId);
            state.CurHealth = HeroHealth(heroId, hero.Level, (int)hero.Star, (int)hero.Quality);
            state.CurEnergy = 0;
            state.IsReborn = true;
            LJExpeditionReliveResultProtocol res = new LJExpeditionReliveResultProtocol();
            res.IsLansquenet = false;
            res.HeroInfo = state;
            Console.WriteLine("expedition relive: hero " + heroId);
            yield return new Reply(LJProtocolCode.LJExpeditionReliveResultCmd, res);
            // after the answer, whose screen counts the item spent itself
            yield return PveChange(new List<LJBagItemDetailResult>() { slot });
        }

        /// <summary>
        /// Starts the day's expedition again from its first stage with every hero whole, as often a
        /// day as the VIP row's ExpeditionResetTimes.
        /// </summary>
        private IEnumerable<Reply> ExpeditionReset(JsonElement request)
        {
            NewExpeditionDay();
            ConfigRow vip = ConfigTable.Get("Vip").Rows.Find(r => r.Int("VipLevel") == (int)player.VipLevel);
            if (vip == null || player.ExpeditionResetTimes >= vip.Int("ExpeditionResetTimes"))
            {
                Console.WriteLine("expedition reset: refused after " + player.ExpeditionResetTimes);
                yield return Refusal(ErrNoMoreToday);
                yield break;
            }
            int resets = player.ExpeditionResetTimes + 1;
            player.ExpeditionDay = DateTime.MinValue;
            NewExpeditionDay();
            player.ExpeditionResetTimes = resets;
            Console.WriteLine("expedition reset: " + resets + " today");
            yield return new Reply(LJProtocolCode.LJExpeditionResetResultCmd, new LJExpeditionResetResultProtocol());
        }

        /// <summary>
        /// A new day's expedition starts at its first stage with no resets, heroes whole and no
        /// enemies met.
        /// </summary>
        private void NewExpeditionDay()
        {
            if (player.ExpeditionDay == DateTime.Today)
            {
                return;
            }
            player.ExpeditionDay = DateTime.Today;
            player.ExpeditionMission = 0;
            player.ExpeditionResetTimes = 0;
            player.ExpeditionHeroes.Clear();
            player.ExpeditionEnemies.Clear();
            player.ExpeditionFighting = false;
        }

        /// <summary>
        /// The current stage's enemy, met (and kept) the first time: the next other player with
        /// heroes and a name, each stage another, at full health; without other players, the Hero
        /// table's first hero at the stage's level under the stage's name. None once all stages are
        /// passed.
        /// </summary>
        private ExpeditionEnemy CurrentEnemy()
        {
            NewExpeditionDay();
            int stage = player.ExpeditionMission + 1;
            ConfigRow row = ConfigTable.Get("ExpeditionMission").Rows.Find(r => r.Int("MissionId") == stage);
            if (stage > ExpeditionStages || row == null)
            {
                return null;
            }
            while (player.ExpeditionEnemies.Count < stage)
            {
                List<Player> others = new List<Player>(store.All).FindAll(p => p != player && p.Heroes.Count > 0 && !string.IsNullOrEmpty(p.Name));
                ExpeditionEnemy enemy = new ExpeditionEnemy();
                if (others.Count > 0)
                {
                    Player other = others[(player.ExpeditionEnemies.Count) % others.Count];
                    enemy.CharId = other.CharId;
                    enemy.Name = other.Name;
                    enemy.Level = other.Level;
                    enemy.Vip = other.VipLevel;
                    enemy.Icon = int.Parse(other.HeadIcon);
                    foreach (LJHeroInfo hero in other.Heroes)
                    {
                        enemy.Heroes.Add(FullHero(hero.HeroId, hero.Level, (int)hero.Star, (int)hero.Quality));
                    }
                }
                else
                {
                    enemy.CharId = "0";
                    enemy.Name = row.Text("MissionName");
                    enemy.Level = stage;
                    ConfigRow hero = ConfigTable.Get("Hero").Rows[0];
                    enemy.Heroes.Add(FullHero(hero.Int("Id"), stage, (int)LJStarEnum.One, (int)LJQualityEnum.White));
                    enemy.Icon = hero.Int("IconResId");
                }
                player.ExpeditionEnemies.Add(enemy);
            }
            return player.ExpeditionEnemies[stage - 1];
        }

        /// <summary>
        /// A hero's expedition state, whole (full health, no energy) until it has fought.
        /// </summary>
        private LJFighterInfo HeroState(int heroId)
        {
            LJFighterInfo state = player.ExpeditionHeroes.Find(h => h.Id == heroId);
            if (state == null)
            {
                LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == heroId);
                state = new LJFighterInfo();
                state.Id = heroId;
                state.CurHealth = hero == null ? 0 : HeroHealth(heroId, hero.Level, (int)hero.Star, (int)hero.Quality);
                player.ExpeditionHeroes.Add(state);
            }
            return state;
        }

        private static LJParseHero FullHero(int id, int level, int star, int quality)
        {
            return new LJParseHero() { Id = id, Level = (short)level, Star = (LJStarEnum)star, Quality = (LJQualityEnum)quality, CurHealth = HeroHealth(id, level, star, quality) };
        }

        /// <summary>
        /// The lined-up heroes the player owns, with their expedition health and energy or (out of
        /// the expedition) none.
        /// </summary>
        private List<LJParseHero> OwnHeroes(List<int> lineup, bool expedition)
        {
            List<LJParseHero> heroes = new List<LJParseHero>();
            foreach (int id in lineup)
            {
                LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == id);
                if (hero != null)
                {
                    LJFighterInfo state = expedition ? HeroState(id) : new LJFighterInfo();
                    heroes.Add(new LJParseHero() { Id = id, Level = (short)hero.Level, Star = hero.Star, Quality = hero.Quality, CurHealth = state.CurHealth, CurEnergy = state.CurEnergy });
                }
            }
            return heroes;
        }

        /// <summary>
        /// A battle side as the record text the client parses (LJStringConvertPlayer's layout,
        /// version 0): the character, its heroes with health and energy, each hero's common skill.
        /// </summary>
        private static string SideRecord(string charId, string name, int level, List<LJParseHero> heroes)
        {
            List<string> parts = new List<string>();
            List<string> details = new List<string>();
            foreach (LJParseHero hero in heroes)
            {
                parts.Add(string.Join("|", hero.Id, (int)hero.Star, (int)hero.Quality, hero.Level, hero.CurHealth, hero.CurEnergy));
                details.Add(hero.Id + "@@" + (int)LJSkillTypeEnum.Common + "|1");
            }
            return string.Join("#", 0, (int)LJCharType.Player, string.Join("|", charId, name, level, 0, 0),
                string.Join("&", parts), string.Join("&", details));
        }

        /// <summary>
        /// A hero's full health as the client works it out for a hero without equipment: the
        /// Calculate table's health expression (10001) of its strength, the Hero row's Strength
        /// plus its StrengthAdd a level (times its star's StarAdds) and its quality's
        /// QualityReward.
        /// </summary>
        private static int HeroHealth(int heroId, int level, int star, int quality)
        {
            ConfigRow hero = ConfigTable.Get("Hero").Row(heroId);
            if (hero == null)
            {
                return 0;
            }
            double strength = DungeonReal(hero.Text("Strength")) +
                DungeonReal(hero.Text("StrengthAdd")) * level * DungeonEntry(hero.Text("StarAdds"), star, 1, 0) +
                DungeonEntry(hero.Text("QualityReward"), quality, 1, 0);
            string expression = ConfigTable.Get("Calculate").Rows.Find(r => r.Int("CalculateId") == 10001).Text("Expression");
            object health = new DataTable().Compute(expression.Replace("StrengthM", strength.ToString(CultureInfo.InvariantCulture)), null);
            return (int)Math.Round(Convert.ToDouble(health, CultureInfo.InvariantCulture));
        }

        #endregion

        /// <summary>
        /// A difficulty of a dungeon's MissionOpen1 ("difficulty|player level|mission id" entries,
        /// comma separated); null when it has none of that number.
        /// </summary>
        private static int[] ActivityDifficulty(ConfigRow row, int level)
        {
            foreach (string entry in row.Text("MissionOpen1").Split(','))
            {
                List<int> values = DungeonNumbers(entry);
                if (values.Count == 3 && values[0] == level)
                {
                    return values.ToArray();
                }
            }
            return null;
        }

        private static List<int> DungeonLineup(JsonElement request)
        {
            List<int> lineup = new List<int>();
            JsonElement ids;
            if (request.TryGetProperty("LineupHeroIds", out ids) && ids.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement id in ids.EnumerateArray())
                {
                    lineup.Add(id.GetInt32());
                }
            }
            return lineup;
        }

        private static List<LJFighterInfo> Fighters(JsonElement request, string name)
        {
            JsonElement list;
            if (!request.TryGetProperty(name, out list) || list.ValueKind != JsonValueKind.Array)
            {
                return new List<LJFighterInfo>();
            }
            return JsonSerializer.Deserialize<List<LJFighterInfo>>(list.GetRawText());
        }

        private static List<int> DungeonNumbers(string cell)
        {
            List<int> numbers = new List<int>();
            foreach (string part in cell.Split('|', ','))
            {
                if (part.Length > 0)
                {
                    numbers.Add(int.Parse(part));
                }
            }
            return numbers;
        }

        private static double DungeonReal(string cell)
        {
            return cell.Length == 0 ? 0 : double.Parse(cell, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value at index of the entry keyed key in a "key|value|value,..." cell; fallback
        /// without one.
        /// </summary>
        private static double DungeonEntry(string cell, int key, int index, double fallback)
        {
            foreach (string entry in cell.Split(','))
            {
                string[] values = entry.Split('|');
                if (values.Length > index && values[0] == key.ToString())
                {
                    return DungeonReal(values[index]);
                }
            }
            return fallback;
        }

        private static TimeSpan DungeonTime(string cell)
        {
            string[] parts = cell.Split(':');
            return new TimeSpan(int.Parse(parts[0]), int.Parse(parts[1]), 0);
        }
    }

    /// <summary>
    /// An expedition stage's enemy: the character and its heroes with their health and energy.
    /// </summary>
    public class ExpeditionEnemy
    {
        public string CharId;
        public string Name;
        public int Level;
        public int Icon;
        public LJVipRankEnum Vip;
        public List<LJParseHero> Heroes = new List<LJParseHero>();
    }
}
