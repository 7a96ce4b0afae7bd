// Stand-in for the game's server: exclusive equipment and plunder. A hero's exclusive equipment
// goes through the stages of its hero row's ExclusiveEquipment ("equipment enum|hero quality|
// equipment id", from None on): engraving raises its star (StrengthRank) with the equipment's
// EngraveMaterial and the gold of the stage's NumberSetting EngraveCost, improving moves it to the
// next stage with that stage's MergeFormula and MergeCostGold. Materials compose from their item
// row's MergeFormula of chips. Plunder targets are the other players who hold the chip; a plunder
// costs the game master's RobConsumeStaminaPoint, and a won one moves a chip and is recorded for
// both players.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;
using Socket.Client;

namespace GameServer
{
    public partial class RequestHandler
    {
        private const int ExclusiveFunction = 18;

        partial void RegisterPlunder()
        {
            handlers[LJProtocolCode.LJExclusiveGetMaterialDetailsCmd] = ExclusiveMaterials;
            handlers[LJProtocolCode.LJExclusiveComposeCmd] = ExclusiveCompose;
            handlers[LJProtocolCode.LJExclusiveUpStarCmd] = ExclusiveUpStar;
            handlers[LJProtocolCode.LJExclusiveImproveCmd] = ExclusiveImprove;
            handlers[LJProtocolCode.LJExclusiveOpenDefendCmd] = ExclusiveOpenDefend;
            handlers[LJProtocolCode.LJExclusiveUseStaminaItemCmd] = ExclusiveUseStaminaItem;
            handlers[LJProtocolCode.LJExclusiveRefreshCmd] = ExclusiveRefresh;
            handlers[LJProtocolCode.LJExclusiveRobCmd] = ExclusiveRob;
            handlers[LJProtocolCode.LJExclusiveRobFightEndCmd] = ExclusiveRobFightEnd;
            handlers[LJProtocolCode.LJExclusiveGetRobRecodeCmd] = ExclusiveRobRecodes;
        }

        /// <summary>
        /// A table cell of entries, "a|b|c,d|e|f", as one number array an entry.
        /// </summary>
        internal static List<int[]> Entries(string cell)
        {
            List<int[]> entries = new List<int[]>();
            foreach (string entry in (cell ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                entries.Add(Array.ConvertAll(entry.Split('|'), int.Parse));
            }
            return entries;
        }

        private static ConfigRow Master()
        {
            return ConfigTable.Get("GameMaster").Rows[0];
        }

        private static Reply PlunderRefused(byte errorId, string why)
        {
            Console.WriteLine("plunder: refused, " + why);
            return Refusal(errorId);
        }

        private static Dictionary<string, LJMaterialDetail> MaterialDetails(Player who, IEnumerable<int> ids)
        {
            Dictionary<string, LJMaterialDetail> details = new Dictionary<string, LJMaterialDetail>();
            foreach (int id in ids)
            {
                details[id.ToString()] = new LJMaterialDetail() { Number = who.MaterialCount(id) };
            }
            return details;
        }

        /// <summary>
        /// The character change of the player's gold and stamina, of exclusive materials and of
        /// bag slots (a slot taken out of the bag goes as null).
        /// </summary>
        private static Reply PlunderChange(Player who, IEnumerable<int> materials, params LJBagItemDetailResult[] slots)
        {
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.Moneys = new Dictionary<string, int>();
            res.Moneys[((int)LJMoneyTypeEnum.Gold).ToString()] = who.Gold;
            res.Moneys[((int)LJMoneyTypeEnum.StaminaPoint).ToString()] = who.Stamina();
            res.MaterialDetail = MaterialDetails(who, materials);
            if (slots.Length > 0)
            {
                res.ChangeBags = new Dictionary<string, LJBagItemDetailResult>();
                foreach (LJBagItemDetailResult slot in slots)
                {
                    res.ChangeBags[slot.Pos.ToString()] = slot.Number > 0 ? slot : null;
                }
            }
            return new Reply(LJProtocolCode.LJCharChangeResultCmd, res);
        }

        private bool HasMaterials(List<int[]> needs)
        {
            return needs.All(n => player.MaterialCount(n[0]) >= n[1]);
        }

        private void TakeMaterials(List<int[]> needs)
        {
            foreach (int[] need in needs)
            {
                player.Materials[need[0]] = player.MaterialCount(need[0]) - need[1];
            }
        }

        private IEnumerable<Reply> ExclusiveMaterials(JsonElement request)
        {
            LJExclusiveGetMaterialDetailsResultProtocol res = new LJExclusiveGetMaterialDetailsResultProtocol();
            res.MaterialDetails = MaterialDetails(player, player.Materials.Keys);
            yield return new Reply(LJProtocolCode.LJExclusiveGetMaterialDetailsResultCmd, res);
        }

        /// <summary>
        /// A material (MaterialType 1) from its MergeFormula's chips and its MergeCostGold.
        /// </summary>
        private IEnumerable<Reply> ExclusiveCompose(JsonElement request)
        {
            int id = GetInt(request, "MaterialId");
            ConfigRow row = ConfigTable.Get("Item").Row(id);
            List<int[]> needs = row == null ? null : Entries(row.Text("MergeFormula"));
            if (row == null || row.Int("MaterialType") != 1 || needs.Count == 0)
            {
                yield return PlunderRefused(ErrInvalid, "no material " + id);
                yield break;
            }
            int gold = row.Int("MergeCostGold");
            if (!HasMaterials(needs) || player.Gold < gold)
            {
                yield return PlunderRefused(ErrMaterialsTooFew, "too few chips or gold to compose " + id);
                yield break;
            }
            TakeMaterials(needs);
            player.Gold -= gold;
            player.Materials[id] = player.MaterialCount(id) + 1;
            yield return PlunderChange(player, needs.Select(n => n[0]).Concat(new int[] { id }));
            LJExclusiveComposeResultProtocol res = new LJExclusiveComposeResultProtocol();
            res.MaterialId = id;
            yield return new Reply(LJProtocolCode.LJExclusiveComposeResultCmd, res);
        }

        /// <summary>
        /// The stages of a hero's exclusive equipment and the one it is at (-1 when the function is
        /// shut to it: the player's level under the function's, or the hero's quality under the
        /// game master's EffectQuality or the stage's).
        /// </summary>
        private int ExclusiveStage(LJHeroInfo hero, out List<int[]> stages)
        {
            ConfigRow heroRow = ConfigTable.Get("Hero").Row(hero.HeroId);
            stages = heroRow == null ? new List<int[]>() : Entries(heroRow.Text("ExclusiveEquipment"));
            ConfigRow function = ConfigTable.Get("FunctionOpen").Row(ExclusiveFunction);
            LJEquipmentEnum current = hero.ExclusiveInfo == null ? LJEquipmentEnum.None : hero.ExclusiveInfo.EquipEnum;
            int stage = stages.FindIndex(s => s[0] == (int)current);
            if (stage < 0 || (function != null && player.Level < function.Int("Level")) ||
                (int)hero.Quality < Master().Int("EffectQuality") || (int)hero.Quality < stages[stage][1])
            {
                return -1;
            }
            return stage;
        }

        /// <summary>
        /// A stage's engrave steps, NumberSetting row stage + 1's EngraveCost ("step|gold|percent").
        /// </summary>
        private static List<int[]> EngraveSteps(int stage)
        {
            ConfigRow row = ConfigTable.Get("NumberSetting").Rows.Find(r => r.Int("Num") == stage + 1);
            return row == null ? new List<int[]>() : Entries(row.Text("EngraveCost"));
        }

        private LJHeroInfo FindHero(JsonElement request)
        {
            int heroId = GetInt(request, "HeroConfigId");
            return player.Heroes.Find(h => h.HeroId == heroId);
        }

        private IEnumerable<Reply> ExclusiveUpStar(JsonElement request)
        {
            LJHeroInfo hero = FindHero(request);
            List<int[]> stages = null;
            int stage = hero == null ? -1 : ExclusiveStage(hero, out stages);
            if (stage < 0)
            {
                yield return PlunderRefused(ErrNoExclusive, "no exclusive equipment to engrave");
                yield break;
            }
            int rank = hero.ExclusiveInfo == null ? 0 : hero.ExclusiveInfo.StrengthRank;
            List<int[]> steps = EngraveSteps(stage);
            // the engrave material's key counts the steps of the stages before and of this one
            int key = 1 + rank;
            for (int i = 0; i < stage; i++)
            {
                key += EngraveSteps(i).Count;
            }
            ConfigRow equip = ConfigTable.Get("Equip").Row(stages[stage][2]);
            int[] materials = equip == null ? null : Entries(equip.Text("EngraveMaterial")).Find(m => m[0] == key);
            if (rank >= steps.Count || materials == null)
            {
                yield return PlunderRefused(ErrStarsFull, "the stage's stars are full");
                yield break;
            }
            List<int[]> needs = new List<int[]>();
            for (int i = 1; i + 1 < materials.Length; i += 2)
            {
                needs.Add(new int[] { materials[i], materials[i + 1] });
            }
            int gold = steps[rank].Length > 1 ? steps[rank][1] : 0;
            if (!HasMaterials(needs) || player.Gold < gold)
            {
                yield return PlunderRefused(ErrMaterialsTooFew, "too few materials or gold to engrave");
                yield break;
            }
            TakeMaterials(needs);
            player.Gold -= gold;
            hero.ExclusiveInfo = new LJHeroExclusiveInfo() { EquipEnum = (LJEquipmentEnum)stages[stage][0], StrengthRank = rank + 1 };
            yield return PlunderChange(player, needs.Select(n => n[0]));
            LJExclusiveUpStarResultProtocol res = new LJExclusiveUpStarResultProtocol();
            res.HeroConfigId = hero.HeroId;
            res.StrengthRank = rank + 1;
            yield return new Reply(LJProtocolCode.LJExclusiveUpStarResultCmd, res);
        }

        private IEnumerable<Reply> ExclusiveImprove(JsonElement request)
        {
            LJHeroInfo hero = FindHero(request);
            List<int[]> stages = null;
            int stage = hero == null ? -1 : ExclusiveStage(hero, out stages);
            if (stage < 0 || stage + 1 >= stages.Count)
            {
                yield return PlunderRefused(ErrNoNextStage, "no next stage of exclusive equipment");
                yield break;
            }
            int rank = hero.ExclusiveInfo == null ? 0 : hero.ExclusiveInfo.StrengthRank;
            int[] next = stages[stage + 1];
            ConfigRow equip = ConfigTable.Get("Equip").Row(next[2]);
            if (equip == null || rank < EngraveSteps(stage).Count || (int)hero.Quality < next[1])
            {
                yield return PlunderRefused(ErrStarsNotFull, "the stage's stars are not full");
                yield break;
            }
            List<int[]> needs = Entries(equip.Text("MergeFormula"));
            int gold = equip.Int("MergeCostGold");
            if (!HasMaterials(needs) || player.Gold < gold)
            {
                yield return PlunderRefused(ErrMaterialsTooFew, "too few materials or gold to improve");
                yield break;
            }
            TakeMaterials(needs);
            player.Gold -= gold;
            hero.ExclusiveInfo = new LJHeroExclusiveInfo() { EquipEnum = (LJEquipmentEnum)next[0], StrengthRank = 0 };
            yield return PlunderChange(player, needs.Select(n => n[0]));
            LJExclusiveImproveResultProtocol res = new LJExclusiveImproveResultProtocol();
            res.HeroConfigId = hero.HeroId;
            res.EquipEnum = hero.ExclusiveInfo.EquipEnum;
            yield return new Reply(LJProtocolCode.LJExclusiveImproveResultCmd, res);
        }

        /// <summary>
        /// The game master's DefendItemId protects for its item row's Params hours.
        /// </summary>
        private IEnumerable<Reply> ExclusiveOpenDefend(JsonElement request)
        {
            int itemId = Master().Int("DefendItemId");
            LJBagItemDetailResult slot = player.TakeItem(itemId, 1);
            if (slot == null)
            {
                yield return PlunderRefused(ErrItemsTooFew, "no defence item");
                yield break;
            }
            DateTime from = player.DefendEndTime > DateTime.Now ? player.DefendEndTime : DateTime.Now;
            player.DefendEndTime = from.AddHours(ConfigTable.Get("Item").Row(itemId).Int("Params"));
            yield return PlunderChange(player, new int[0], slot);
            LJExclusiveOpenDefendResultProtocol res = new LJExclusiveOpenDefendResultProtocol();
            res.DefendEndTime = player.DefendEndTime;
            yield return new Reply(LJProtocolCode.LJExclusiveOpenDefendResultCmd, res);
        }

        /// <summary>
        /// Each of the game master's RobConsumeItemId gives its item row's Params stamina.
        /// </summary>
        private IEnumerable<Reply> ExclusiveUseStaminaItem(JsonElement request)
        {
            int count = GetInt(request, "UseNum");
            int itemId = Master().Int("RobConsumeItemId");
            LJBagItemDetailResult slot = count > 0 ? player.TakeItem(itemId, count) : null;
            if (slot == null)
            {
                yield return PlunderRefused(ErrItemsTooFew, "too few stamina items");
                yield break;
            }
            player.StaminaPoint = player.Stamina() + count * ConfigTable.Get("Item").Row(itemId).Int("Params");
            yield return PlunderChange(player, new int[0], slot);
            yield return new Reply(LJProtocolCode.LJExclusiveUseStaminaItemResultCmd, new LJExclusiveUseStaminaItemResultProtocol());
        }

        private static int FightValue(IEnumerable<LJHeroInfo> heroes)
        {
            return heroes.Sum(h => Master().Int("HeroInitFighteValue") + Master().Int("HeroLevelFighteValue") * h.Level);
        }

        /// <summary>
        /// A player's side of a fight as the client's LJStringConvertPlayer reads it:
        /// "0#1#id|name|level|fight value|0#hero|star|quality|level|0|0&amp;...#hero@pos|equip|exp,...@skill type|level,...&amp;...".
        /// </summary>
        private static string WarInfo(Player who, List<LJHeroInfo> heroes)
        {
            StringBuilder text = new StringBuilder();
            text.Append("0#").Append((int)LJCharType.Player).Append('#');
            text.Append(who.CharId).Append('|').Append(who.Name).Append('|').Append(who.Level).Append('|')
                .Append(FightValue(heroes)).Append("|0#");
            text.Append(string.Join("&", heroes.Select(h => h.HeroId + "|" + (int)h.Star + "|" + (int)h.Quality + "|" + h.Level + "|0|0")));
            text.Append('#');
            text.Append(string.Join("&", heroes.Select(h => h.HeroId + "@" +
                string.Join(",", (h.EquipInfos ?? new Dictionary<string, LJHeroEquipInfo>()).Values.Select(e => (int)e.Position + "|" + e.Config + "|" + e.EnhanceExp)) + "@" +
                string.Join(",", (h.SkillInfos ?? new Dictionary<string, LJHeroSkillInfo>()).Select(s => s.Key + "|" + s.Value.Level)))));
            return text.ToString();
        }

        private static List<LJHeroInfo> Defenders(Player who)
        {
            return who.Heroes.Take(5).ToList();
        }

        /// <summary>
        /// The other players who hold the chip and are not protected.
        /// </summary>
        private IEnumerable<Reply> ExclusiveRefresh(JsonElement request)
        {
            int chip = GetInt(request, "MaterialChipId");
            ConfigRow row = ConfigTable.Get("Item").Row(chip);
            if (row == null || row.Int("MaterialType") == 0)
            {
                yield return PlunderRefused(ErrInvalid, "no exclusive material " + chip);
                yield break;
            }
            player.RobChip = chip;
            player.RobTargets = store.All.Where(p => p != player && !string.IsNullOrEmpty(p.Name) &&
                p.MaterialCount(chip) > 0 && p.DefendEndTime <= DateTime.Now).Select(p => p.CharId).ToList();
            LJExclusiveRefreshResultProtocol res = new LJExclusiveRefreshResultProtocol();
            res.MaterialChipId = chip;
            res.RobableInfos = new List<LJRobableInfo>();
            for (int i = 0; i < player.RobTargets.Count; i++)
            {
                Player target = store.FindByCharId(player.RobTargets[i]);
                LJRobableInfo info = new LJRobableInfo();
                info.Index = i;
                info.Icon = int.Parse(target.HeadIcon);
                info.FightValue = FightValue(Defenders(target));
                info.WarCharInfo = WarInfo(target, Defenders(target));
                res.RobableInfos.Add(info);
            }
            yield return new Reply(LJProtocolCode.LJExclusiveRefreshResultCmd, res);
        }

        /// <summary>
        /// Prepares a plunder of a target of the last refresh with the lineup: takes the stamina
        /// and ends the player's own protection. An auto war is settled at once, won when the
        /// lineup's fight value is not under the target's.
        /// </summary>
        private IEnumerable<Reply> ExclusiveRob(JsonElement request)
        {
            int index = GetInt(request, "Index");
            int chip = GetInt(request, "MaterialChipId");
            JsonElement prepare, lineupIds;
            List<int> lineup = new List<int>();
            if (request.TryGetProperty("FightPrepareBase", out prepare) && prepare.ValueKind == JsonValueKind.Object &&
                prepare.TryGetProperty("LineupHeroIds", out lineupIds) && lineupIds.ValueKind == JsonValueKind.Array)
            {
                lineup = lineupIds.EnumerateArray().Select(e => e.GetInt32()).ToList();
            }
            List<LJHeroInfo> heroes = player.Heroes.Where(h => lineup.Contains(h.HeroId)).ToList();
            Player target = chip == player.RobChip && index >= 0 && index < player.RobTargets.Count
                ? store.FindByCharId(player.RobTargets[index]) : null;
            int cost = Master().Int("RobConsumeStaminaPoint");
            if (target == null || target.MaterialCount(chip) == 0 || target.DefendEndTime > DateTime.Now ||
                heroes.Count == 0 || heroes.Count != lineup.Count)
            {
                yield return PlunderRefused(ErrNoPlunder, "no such target or lineup");
                yield break;
            }
            if (player.Stamina() < cost)
            {
                yield return PlunderRefused(ErrStaminaTooLow, "too little stamina");
                yield break;
            }
            player.StaminaPoint -= cost;
            player.DefendEndTime = DateTime.MinValue;
            JsonElement autoWar;
            bool auto = request.TryGetProperty("IsAutoWar", out autoWar) && autoWar.ValueKind == JsonValueKind.True;

            LJRobRecodeInfo record = new LJRobRecodeInfo();
            record.RobberName = player.Name;
            record.TargetName = target.Name;
            record.MaterialChipId = chip;
            record.IsAuto = auto;
            record.RandomSpeed = new Random().Next(1, int.MaxValue);
            record.RobberWarInfo = WarInfo(player, heroes);
            record.VictimWarInfo = WarInfo(target, Defenders(target));
            player.Robbing = new Player.RobFight() { Index = index, Target = target, Record = record };

            LJExclusiveRobResultProtocol res = new LJExclusiveRobResultProtocol();
            res.IsAutoWar = auto;
            res.DefendEndTime = player.DefendEndTime;
            res.FightePrepareResult = new LJFightePrepareResultProtocol();
            res.FightePrepareResult.RandomSpeed = record.RandomSpeed;
            res.FightePrepareResult.FightItems = new List<List<LJFightDropItem>>();
            res.FightePrepareResult.Challenger = record.RobberWarInfo;
            res.FightePrepareResult.Accepter = record.VictimWarInfo;
            res.GoodsInfos = new List<LJGoodsInfo>();
            if (auto)
            {
                bool win = FightValue(heroes) >= FightValue(Defenders(target));
                LJExclusiveRobFightEndResultProtocol end = EndRob(win ? LJWarRankEnum.Three : LJWarRankEnum.None, null);
                res.IsRobSuccess = end.IsRobSuccess;
                res.GoodsInfos = end.GoodsInfos;
                res.FightEndResult = end;
            }
            yield return PlunderChange(player, new int[] { chip });
            yield return new Reply(LJProtocolCode.LJExclusiveRobResultCmd, res);
        }

        /// <summary>
        /// Ends the prepared plunder: a won one (three stars) moves a chip from the target, who is
        /// told when online, and is recorded for both; a fought plunder counts for the tasks.
        /// </summary>
        private LJExclusiveRobFightEndResultProtocol EndRob(LJWarRankEnum rank, LJFighteEndBase fight)
        {
            Player.RobFight robbing = player.Robbing;
            player.Robbing = null;
            LJRobRecodeInfo record = robbing.Record;
            int chip = record.MaterialChipId;
            LJExclusiveRobFightEndResultProtocol res = new LJExclusiveRobFightEndResultProtocol();
            res.WarRank = rank;
            res.WarResult = rank >= LJWarRankEnum.One ? LJWarResult.Success : LJWarResult.Fail;
            res.IsRobSuccess = res.WarResult == LJWarResult.Success && robbing.Target.MaterialCount(chip) > 0;
            res.GoodsInfos = new List<LJGoodsInfo>();
            if (res.IsRobSuccess)
            {
                robbing.Target.Materials[chip] -= 1;
                player.Materials[chip] = player.MaterialCount(chip) + 1;
                res.GoodsInfos.Add(new LJGoodsInfo() { TypeEnum = LJDropDownEnum.Item, ConfigId = chip, Num = 1 });
                record.RecodeTime = DateTime.Now;
                record.OperateMsg = fight;
                player.RobRecodes.Add(record);
                robbing.Target.RobRecodes.Add(record);
                Push(robbing.Target, PlunderChange(robbing.Target, new int[] { chip }));
            }
            player.TaskEvent(LJTaskEventTypeEnum.ExclusiveRob, 1);
            return res;
        }

        private IEnumerable<Reply> ExclusiveRobFightEnd(JsonElement request)
        {
            JsonElement end;
            LJFighteEndBase fight = request.TryGetProperty("FighteEndBase", out end) && end.ValueKind == JsonValueKind.Object
                ? (LJFighteEndBase)JsonBody.Deserialize(Encoding.UTF8.GetBytes(end.GetRawText()), typeof(LJFighteEndBase)) : null;
            if (player.Robbing == null || player.Robbing.Index != GetInt(request, "Index") || fight == null)
            {
                yield return PlunderRefused(ErrNoFight, "no plunder fight");
                yield break;
            }
            int chip = player.Robbing.Record.MaterialChipId;
            LJExclusiveRobFightEndResultProtocol res = EndRob(fight.WarRank, fight);
            yield return PlunderChange(player, new int[] { chip });
            yield return new Reply(LJProtocolCode.LJExclusiveRobFightEndResultCmd, res);
        }

        private IEnumerable<Reply> ExclusiveRobRecodes(JsonElement request)
        {
            LJExclusiveGetRobRecodeResultProtocol res = new LJExclusiveGetRobRecodeResultProtocol();
            res.RobRecodes = player.RobRecodes;
            yield return new Reply(LJProtocolCode.LJExclusiveGetRobRecodeResultCmd, res);
        }
    }
}
