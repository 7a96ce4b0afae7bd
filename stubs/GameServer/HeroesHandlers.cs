// Stand-in for the game's server: the heroes area's requests (star, star piece, quality, skill
// level, skill point purchase, summon from fragments), computed from the player and the config
// tables the client reads (Hero, NumberSetting, HeroLevel, GameMaster, Vip). What a request costs
// and changes goes back first as a character change (moneys, changed bag slots, new heroes), then
// the request's own result; a request the rules refuse changes nothing.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // the money type keys of a character change (the client's Money constants)
        private const string HeroMoneyDiamond = "4";
        private const string HeroMoneyGold = "10";

        partial void RegisterHeroes()
        {
            handlers[LJProtocolCode.LJHeroImproveStarCmd] = HeroImproveStar;
            handlers[LJProtocolCode.LJHeroImproveStarPieceCmd] = HeroImproveStarPiece;
            handlers[LJProtocolCode.LJHeroImproveQualityCmd] = HeroImproveQuality;
            handlers[LJProtocolCode.LJHeroSkillUpCmd] = HeroSkillUp;
            handlers[LJProtocolCode.LJCharBuySkillPointCmd] = CharBuySkillPoint;
            handlers[LJProtocolCode.LJLansquenetCallBackCmd] = LansquenetCallBack;
        }

        /// <summary>
        /// A star more for the fragments (StarLevelUpMerge) and gold (HeroGold) of the next star's
        /// NumberSetting row.
        /// </summary>
        private IEnumerable<Reply> HeroImproveStar(JsonElement request)
        {
            LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == GetInt(request, "HeroId"));
            ConfigRow next = hero == null ? null : HeroNumberRow((int)hero.Star + 1);
            if (hero == null || hero.Star >= LJStarEnum.Five || next == null ||
                player.ItemCount(HeroFragId(hero.HeroId)) < next.Int("StarLevelUpMerge") || player.Gold < next.Int("HeroGold"))
            {
                yield return Refusal(ErrHeroStar);
                yield break;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            HeroTakeGold(change, next.Int("HeroGold"));
            HeroTakeItem(change, HeroFragId(hero.HeroId), next.Int("StarLevelUpMerge"));
            hero.Star++;
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJHeroImproveStarResultProtocol res = new LJHeroImproveStarResultProtocol();
            res.HeroId = hero.HeroId;
            res.Star = hero.Star;
            yield return new Reply(LJProtocolCode.LJHeroImproveStarResultCmd, res);
        }

        /// <summary>
        /// A star piece more for the fragments (StarCost) of the hero's star row; the pieces of a
        /// star are the entries of the hero's StarValue column of the next star, and the last one
        /// raises the star.
        /// </summary>
        private IEnumerable<Reply> HeroImproveStarPiece(JsonElement request)
        {
            LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == GetInt(request, "HeroId"));
            ConfigRow row = hero == null ? null : HeroNumberRow((int)hero.Star);
            if (hero == null || hero.Star >= LJStarEnum.Five || row == null ||
                player.ItemCount(HeroFragId(hero.HeroId)) < row.Int("StarCost"))
            {
                yield return Refusal(ErrHeroStar);
                yield break;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            HeroTakeItem(change, HeroFragId(hero.HeroId), row.Int("StarCost"));
            string pieces = ConfigTable.Get("Hero").Row(hero.HeroId).Text("StarValue" + ((int)hero.Star + 1));
            hero.StarPiece++;
            if (hero.StarPiece >= pieces.Split(',', StringSplitOptions.RemoveEmptyEntries).Length)
            {
                hero.Star++;
                hero.StarPiece = 0;
            }
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJHeroImproveStarPieceResultProtocol res = new LJHeroImproveStarPieceResultProtocol();
            res.HeroId = hero.HeroId;
            res.Star = hero.Star;
            res.StarPiece = hero.StarPiece;
            yield return new Reply(LJProtocolCode.LJHeroImproveStarPieceResultCmd, res);
        }

        /// <summary>
        /// The next quality, below the game's HeroMaxQuality, for a hero of the level that the
        /// hero's QualityLevel column asks, wearing all six of its equipment, which it gives up.
        /// </summary>
        private IEnumerable<Reply> HeroImproveQuality(JsonElement request)
        {
            LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == GetInt(request, "HeroId"));
            int level;
            if (hero == null || (int)hero.Quality >= GameMaster().Int("HeroMaxQuality") ||
                !HeroPairs(ConfigTable.Get("Hero").Row(hero.HeroId).Text("QualityLevel")).TryGetValue((int)hero.Quality + 1, out level) ||
                hero.Level < level || hero.EquipInfos == null || hero.EquipInfos.Count < 6)
            {
                yield return Refusal(ErrHeroQuality);
                yield break;
            }
            hero.Quality++;
            hero.EquipInfos.Clear();
            LJHeroImproveQualityResultProtocol res = new LJHeroImproveQualityResultProtocol();
            res.HeroId = hero.HeroId;
            res.Quality = hero.Quality;
            yield return new Reply(LJProtocolCode.LJHeroImproveQualityResultCmd, res);
        }

        /// <summary>
        /// A skill level more for a skill point and the gold of the skill's column of the
        /// NumberSetting row of its level: the team at level 5 or more, the skill open at the
        /// hero's quality (GameMaster QualityOpenSkill) and below the cap of the hero's level
        /// (HeroLevel). The skill's config id is the one of the hero's column for the new level.
        /// </summary>
        private IEnumerable<Reply> HeroSkillUp(JsonElement request)
        {
            LJHeroInfo hero = player.Heroes.Find(h => h.HeroId == GetInt(request, "HeroId"));
            int type = GetInt(request, "SkillType");
            string key = type.ToString();
            LJHeroSkillInfo skill = null;
            if (hero != null && hero.SkillInfos != null)
            {
                hero.SkillInfos.TryGetValue(key, out skill);
            }
            int skillLevel = skill == null ? 1 : skill.Level;
            string[] opens = GameMaster().Text("QualityOpenSkill").Split('|');
            ConfigRow cap = hero == null ? null : ConfigTable.Get("HeroLevel").Rows.Find(r => r.Int("Level") == hero.Level);
            ConfigRow cost = HeroNumberRow(skillLevel);
            if (hero == null || type < (int)LJSkillTypeEnum.Active || type > (int)LJSkillTypeEnum.Skill3 || player.Level < 5 ||
                (int)hero.Quality < int.Parse(opens[type - 2]) || cap == null || skillLevel >= cap.Int("Skill" + (type - 1)) ||
                player.SkillPoint <= 0 || cost == null || player.Gold < cost.Int("Skill" + (type - 1) + "Gold"))
            {
                yield return Refusal(ErrSkillUp);
                yield break;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            HeroTakeGold(change, cost.Int("Skill" + (type - 1) + "Gold"));
            player.SkillPoint--;
            if (skill == null)
            {
                skill = new LJHeroSkillInfo();
                hero.SkillInfos[key] = skill;
            }
            skill.Level = (short)(skillLevel + 1);
            skill.ConfigId = HeroSkillAt(hero.HeroId, type, skill.Level);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJHeroSkillUpResultProtocol res = new LJHeroSkillUpResultProtocol();
            res.HeroId = hero.HeroId;
            res.SkillType = (LJSkillTypeEnum)type;
            res.SkillId = skill.ConfigId;
            res.Level = skill.Level;
            res.SkillPoint = player.SkillPoint;
            yield return new Reply(LJProtocolCode.LJHeroSkillUpResultCmd, res);
        }

        /// <summary>
        /// GameMaster's SkillBuyNum skill points for the diamonds of the NumberSetting tier of
        /// this purchase (SkillBuy "from purchase|cost"), up to the VIP row's SkillBuyLimit a day.
        /// </summary>
        private IEnumerable<Reply> CharBuySkillPoint(JsonElement request)
        {
            if (player.BuySkillPointDay != DateTime.Today)
            {
                player.BuySkillPointDay = DateTime.Today;
                player.BuySkillPointTimes = 0;
            }
            int price = -1;
            foreach (ConfigRow row in ConfigTable.Get("NumberSetting").Rows)
            {
                string[] tier = row.Text("SkillBuy").Split('|');
                if (tier.Length == 2 && int.Parse(tier[0]) <= player.BuySkillPointTimes + 1)
                {
                    price = int.Parse(tier[1]);
                }
            }
            ConfigRow vip = VipRow();
            if (price < 0 || vip == null || player.BuySkillPointTimes >= vip.Int("SkillBuyLimit") || player.Diamond < price)
            {
                yield return Refusal(ErrSkillPoints);
                yield break;
            }
            player.Diamond -= price;
            player.BuySkillPointTimes++;
            player.SkillPoint += GameMaster().Int("SkillBuyNum");
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.Moneys = new Dictionary<string, int>() { { HeroMoneyDiamond, player.Diamond } };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJCharBuySkillPointResultProtocol res = new LJCharBuySkillPointResultProtocol();
            res.SkillPoint = player.SkillPoint;
            res.BuySkillPointTimes = player.BuySkillPointTimes;
            yield return new Reply(LJProtocolCode.LJCharBuySkillPointResultCmd, res);
        }

        /// <summary>
        /// Summons a hero of the summon list that the player lacks, for the fragments
        /// (HeroMerge) and gold (HeroGold) of its first star's NumberSetting row; the new hero
        /// comes back in the character change.
        /// </summary>
        private IEnumerable<Reply> LansquenetCallBack(JsonElement request)
        {
            int heroId = GetInt(request, "HeroId");
            ConfigRow tab = ConfigTable.Get("Hero").Row(heroId);
            ConfigRow row = tab == null ? null : HeroNumberRow(tab.Int("InitStar"));
            if (row == null || tab.Int("ShowInSummon") != 1 || player.Heroes.Exists(h => h.HeroId == heroId) ||
                player.ItemCount(tab.Int("FragId")) < row.Int("HeroMerge") || player.Gold < row.Int("HeroGold"))
            {
                yield return Refusal(ErrSummon);
                yield break;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            HeroTakeGold(change, row.Int("HeroGold"));
            HeroTakeItem(change, tab.Int("FragId"), row.Int("HeroMerge"));
            LJHeroInfo hero = new LJHeroInfo();
            hero.HeroId = heroId;
            hero.Level = 1;
            hero.Quality = LJQualityEnum.White;
            hero.Star = (LJStarEnum)tab.Int("InitStar");
            hero.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
            hero.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
            player.Heroes.Add(hero);
            change.HeroAllInfos = new Dictionary<string, LJHeroInfo>() { { heroId.ToString(), hero } };
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
        }

        private static ConfigRow HeroNumberRow(int num)
        {
            return ConfigTable.Get("NumberSetting").Rows.Find(r => r.Int("Num") == num);
        }

        private static int HeroFragId(int heroId)
        {
            return ConfigTable.Get("Hero").Row(heroId).Int("FragId");
        }

        /// <summary>
        /// "key|value,key|value" as numbers.
        /// </summary>
        private static Dictionary<int, int> HeroPairs(string text)
        {
            Dictionary<int, int> pairs = new Dictionary<int, int>();
            foreach (string pair in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('|');
                pairs[int.Parse(kv[0])] = int.Parse(kv[1]);
            }
            return pairs;
        }

        /// <summary>
        /// The skill of a type at a level: the hero's column of the type ("from level|skill id"),
        /// the entry of the highest level not above it.
        /// </summary>
        private static int HeroSkillAt(int heroId, int type, int level)
        {
            string[] columns = { "ActiveSkill", "Skill1", "Skill2", "Skill3" };
            int from = -1;
            int skill = 0;
            foreach (KeyValuePair<int, int> pair in HeroPairs(ConfigTable.Get("Hero").Row(heroId).Text(columns[type - 2])))
            {
                if (pair.Key <= level && pair.Key > from)
                {
                    from = pair.Key;
                    skill = pair.Value;
                }
            }
            return skill;
        }

        private void HeroTakeGold(LJCharChangeResultProtocol change, int gold)
        {
            player.Gold -= gold;
            change.Moneys = new Dictionary<string, int>() { { HeroMoneyGold, player.Gold } };
        }

        /// <summary>
        /// Takes items and notes their slot in the change, null when it emptied.
        /// </summary>
        private void HeroTakeItem(LJCharChangeResultProtocol change, int itemId, int count)
        {
            LJBagItemDetailResult slot = player.TakeItem(itemId, count);
            if (slot == null)
            {
                return;
            }
            change.ChangeBags = new Dictionary<string, LJBagItemDetailResult>() { { slot.Pos.ToString(), slot.Number == 0 ? null : slot } };
        }
    }
}
