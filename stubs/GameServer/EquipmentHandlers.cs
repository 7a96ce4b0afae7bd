// Stand-in for the game's server: the equipment and bag requests (sell, use, compose; put on,
// put on the best, strengthen), computed from the player's bag and heroes and the config tables.
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // the client's money kinds in a character change (LJPDtPlayerMe's Money constants)
        private const string EquipMoneyGold = "10";
        private const string EquipMoneyDiamond = "4";

        partial void RegisterEquipment()
        {
            handlers[LJProtocolCode.LJWarehouseSellGoodsCmd] = SellGoods;
            handlers[LJProtocolCode.LJWarehouseUseItemCmd] = UseItem;
            handlers[LJProtocolCode.LJHeroPutOnEquipmentCmd] = PutOnEquipment;
            handlers[LJProtocolCode.LJHeroAutoPutOnEquCmd] = AutoPutOnEquipment;
            handlers[LJProtocolCode.LJHeroEquipEnhanceCmd] = EquipEnhance;
            handlers[LJProtocolCode.LJWarehouseMergeEquipCmd] = MergeEquip;
        }

        /// <summary>
        /// Sells a count of one item for the price its table row gives (SellMoneys: money kind|price);
        /// item 0 and count 0 sell every gold-kind item (the auto-sell screen). Nothing to sell is
        /// refused.
        /// </summary>
        private IEnumerable<Reply> SellGoods(JsonElement request)
        {
            int itemId = GetInt(request, "ConfigId");
            int num = GetInt(request, "Num");
            List<LJBagItemDetailResult> sold = new List<LJBagItemDetailResult>();
            if (itemId == 0 && num == 0)
            {
                sold = player.Bag.FindAll(i => i.ResType == LJItemTypeEnum.Gold);
            }
            else if (num > 0 && player.ItemCount(itemId) >= num)
            {
                sold.Add(player.Bag.Find(i => i.ItemId == itemId));
            }
            if (sold.Count == 0)
            {
                yield return Refusal(ErrInvalid);
                yield break;
            }
            List<LJBagItemDetailResult> changed = new List<LJBagItemDetailResult>();
            foreach (LJBagItemDetailResult slot in sold)
            {
                int count = num == 0 ? slot.Number : num;
                player.Gold += SellPrice(slot) * count;
                changed.Add(player.TakeItem(slot.ItemId, count));
            }
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, CharChange(changed, true));
        }

        /// <summary>
        /// Uses a count of an experience item on the heroes it names: each gets the experience of
        /// its table row (Params) once a use, levelling up by the hero level table up to the level
        /// the character's level allows (CharLevelSetting), as the client's use screen counts it.
        /// Too few items, or a hero the player lacks, is refused.
        /// </summary>
        private IEnumerable<Reply> UseItem(JsonElement request)
        {
            int itemId = GetInt(request, "ItemId");
            int num = GetInt(request, "Num");
            ConfigRow row = ConfigTable.Get("Item").Row(itemId);
            List<KeyValuePair<LJHeroInfo, int>> targets = new List<KeyValuePair<LJHeroInfo, int>>();
            JsonElement param, list;
            if (request.TryGetProperty("Param", out param) && param.ValueKind == JsonValueKind.Object &&
                param.TryGetProperty("Target", out list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement target in list.EnumerateArray())
                {
                    targets.Add(new KeyValuePair<LJHeroInfo, int>(player.Hero(GetInt(target, "Id")), GetInt(target, "Num")));
                }
            }
            if (row == null || num <= 0 || player.ItemCount(itemId) < num || targets.Count == 0 ||
                targets.Exists(t => t.Key == null))
            {
                yield return Refusal(ErrItemUse);
                yield break;
            }
            int exp;
            int.TryParse(row.Text("Params"), out exp);
            int maxLevel = ConfigTable.Get("CharLevelSetting").Rows.Find(r => r.Int("Level") == player.Level).Int("HeroLevel");
            LJCharChangeResultProtocol change = CharChange(new[] { player.TakeItem(itemId, num) }, false);
            change.HeroInfos = new Dictionary<string, LJHeroInfoBase>();
            foreach (KeyValuePair<LJHeroInfo, int> target in targets)
            {
                LJHeroInfo hero = target.Key;
                hero.Exp += exp * target.Value;
                int levelExp = ConfigTable.Get("HeroLevel").Rows.Find(r => r.Int("Level") == hero.Level).Int("Exp");
                while (hero.Exp >= levelExp && hero.Level < maxLevel)
                {
                    hero.Exp -= levelExp;
                    hero.Level++;
                    levelExp = ConfigTable.Get("HeroLevel").Rows.Find(r => r.Int("Level") == hero.Level).Int("Exp");
                }
                if (hero.Exp > levelExp)
                {
                    hero.Exp = levelExp;
                }
                LJHeroInfoBase info = new LJHeroInfoBase();
                info.HeroId = hero.HeroId;
                info.Level = hero.Level;
                info.Exp = hero.Exp;
                info.StarPiece = hero.StarPiece;
                change.HeroInfos[hero.HeroId.ToString()] = info;
            }
            LJWarehouseUseItemResultProtocol res = new LJWarehouseUseItemResultProtocol();
            yield return new Reply(LJProtocolCode.LJWarehouseUseItemResultCmd, res);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
        }

        /// <summary>
        /// Puts a bag item on a hero's empty slot: the item must be the slot's equipment in the hero
        /// table for the hero's quality, of a level the hero has reached. It leaves the bag.
        /// </summary>
        private IEnumerable<Reply> PutOnEquipment(JsonElement request)
        {
            LJHeroInfo hero = player.Hero(GetInt(request, "HeroId"));
            int pos = GetInt(request, "EquipPos");
            int itemId = GetInt(request, "ItemId");
            if (hero == null || !CanPutOn(hero, pos, itemId))
            {
                yield return Refusal(ErrCannotWear);
                yield break;
            }
            LJBagItemDetailResult slot = PutOn(hero, pos, itemId);
            LJHeroPutOnEquipmentResultProtocol res = new LJHeroPutOnEquipmentResultProtocol();
            res.HeroId = hero.HeroId;
            res.EquipId = itemId;
            res.Pos = (LJEquipmentPositionEnum)pos;
            yield return new Reply(LJProtocolCode.LJHeroPutOnEquipmentResultCmd, res);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, CharChange(new[] { slot }, false));
        }

        /// <summary>
        /// Puts on every empty slot of a hero the equipment that the slot takes, where the bag holds
        /// it; nothing to put on is refused.
        /// </summary>
        private IEnumerable<Reply> AutoPutOnEquipment(JsonElement request)
        {
            LJHeroInfo hero = player.Hero(GetInt(request, "HeroId"));
            LJHeroAutoPutOnEquResultProtocol res = new LJHeroAutoPutOnEquResultProtocol();
            res.AddEquipments = new Dictionary<string, int>();
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            for (int pos = 1; hero != null && pos <= 6; pos++)
            {
                int itemId = SlotEquipment(hero, pos);
                if (CanPutOn(hero, pos, itemId))
                {
                    slots.Add(PutOn(hero, pos, itemId));
                    res.AddEquipments[pos.ToString()] = itemId;
                }
            }
            if (slots.Count == 0)
            {
                yield return Refusal(ErrNothingToWear);
                yield break;
            }
            res.HeroId = hero.HeroId;
            yield return new Reply(LJProtocolCode.LJHeroAutoPutOnEquResultCmd, res);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, CharChange(slots, false));
        }

        /// <summary>
        /// The equipment a hero's slot takes at the hero's quality (Hero table, EquipmentPos1..6:
        /// quality|equipment id, comma separated); 0 when none.
        /// </summary>
        private static int SlotEquipment(LJHeroInfo hero, int pos)
        {
            ConfigRow row = ConfigTable.Get("Hero").Row(hero.HeroId);
            foreach (string pair in (row == null ? string.Empty : row.Text("EquipmentPos" + pos)).Split(','))
            {
                string[] cells = pair.Split('|');
                int equipId;
                if (cells.Length > 1 && cells[0] == ((int)hero.Quality).ToString() && int.TryParse(cells[1], out equipId))
                {
                    return equipId;
                }
            }
            return 0;
        }

        private bool CanPutOn(LJHeroInfo hero, int pos, int itemId)
        {
            ConfigRow equip = ConfigTable.Get("Equip").Row(itemId);
            return pos >= 1 && pos <= 6 && !hero.EquipInfos.ContainsKey(pos.ToString()) && itemId != 0 &&
                SlotEquipment(hero, pos) == itemId && player.ItemCount(itemId) > 0 && equip.Int("EquipLevel") <= hero.Level;
        }

        private LJBagItemDetailResult PutOn(LJHeroInfo hero, int pos, int itemId)
        {
            LJHeroEquipInfo info = new LJHeroEquipInfo();
            info.Config = itemId;
            info.Position = (LJEquipmentPositionEnum)pos;
            hero.EquipInfos[pos.ToString()] = info;
            return player.TakeItem(itemId, 1);
        }

        /// <summary>
        /// Composes an equipment (or an item) from its table row's MergeFormula (material id|count,
        /// comma separated) for its MergeCostGold: the materials and the gold are taken and the
        /// piece is added to the bag. An item's missing materials are bought with diamonds at the
        /// price the client's combine screen quotes (the material's SpecialShopId row of
        /// ShopSpecial, BuyMoney: count|diamonds). Too few materials, gold or diamonds is refused.
        /// </summary>
        private IEnumerable<Reply> MergeEquip(JsonElement request)
        {
            int equipId = GetInt(request, "EquipId");
            ConfigRow row = ConfigTable.Get("Equip").Row(equipId) ?? ConfigTable.Get("Item").Row(equipId);
            Dictionary<int, int> formula = new Dictionary<int, int>();
            foreach (string pair in (row == null ? string.Empty : row.Text("MergeFormula")).Split(','))
            {
                string[] cells = pair.Split('|');
                if (cells.Length > 1)
                {
                    formula[int.Parse(cells[0])] = int.Parse(cells[1]);
                }
            }
            int cost = row == null ? 0 : row.Int("MergeCostGold");
            bool item = ConfigTable.Get("Equip").Row(equipId) == null;
            int diamonds = 0;
            foreach (KeyValuePair<int, int> material in formula)
            {
                int lack = material.Value - player.ItemCount(material.Key);
                ConfigRow stuff = ConfigTable.Get("Item").Row(material.Key);
                ConfigRow goods = stuff == null ? null : ConfigTable.Get("ShopSpecial").Rows.Find(r => r.Int("GoodsId") == stuff.Int("SpecialShopId"));
                string[] price = goods == null ? new string[0] : goods.Text("BuyMoney").Split('|');
                if (lack > 0 && (!item || price.Length != 2))
                {
                    diamonds = int.MaxValue;
                    break;
                }
                if (lack > 0)
                {
                    diamonds += (int)(int.Parse(price[1]) * 1.0f / int.Parse(price[0]) * lack);
                }
            }
            if (formula.Count == 0 || player.Gold < cost || player.Diamond < diamonds)
            {
                yield return Refusal(ErrComposeCost);
                yield break;
            }
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            foreach (KeyValuePair<int, int> material in formula)
            {
                int count = System.Math.Min(material.Value, player.ItemCount(material.Key));
                if (count > 0)
                {
                    slots.Add(player.TakeItem(material.Key, count));
                }
            }
            player.Gold -= cost;
            player.Diamond -= diamonds;
            slots.Add(player.AddItem(equipId, 1));
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, CharChange(slots, true));
        }

        /// <summary>
        /// Strengthens a hero's worn equipment with bag items: each gives its table's EnhanceEnergy
        /// (the equipment table first, then the item table) as experience, and the gold is what
        /// the client's attach screen prices it at: the equipment's EnhanceSpend share of the new
        /// experience less that of the old (NumberSetting's EnhanceExp steps for its quality).
        /// Too few items or too little gold is refused.
        /// </summary>
        private IEnumerable<Reply> EquipEnhance(JsonElement request)
        {
            LJHeroInfo hero = player.Hero(GetInt(request, "HeroId"));
            int pos = GetInt(request, "EquipPos");
            LJHeroEquipInfo worn = null;
            if (hero != null)
            {
                hero.EquipInfos.TryGetValue(pos.ToString(), out worn);
            }
            Dictionary<int, int> stuff = new Dictionary<int, int>();
            JsonElement list;
            if (request.TryGetProperty("EnhanceStuff", out list) && list.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty item in list.EnumerateObject())
                {
                    stuff[int.Parse(item.Name)] = item.Value.GetInt32();
                }
            }
            int exp = 0;
            foreach (KeyValuePair<int, int> item in stuff)
            {
                ConfigRow row = ConfigTable.Get("Equip").Row(item.Key) ?? ConfigTable.Get("Item").Row(item.Key);
                exp += (row == null ? 0 : row.Int("EnhanceEnergy")) * item.Value;
            }
            ConfigRow equip = worn == null ? null : ConfigTable.Get("Equip").Row(worn.Config);
            int cost = 0;
            if (equip != null)
            {
                int quality = equip.Int("Quality");
                float spend = equip.Int("EnhanceSpend");
                cost = (int)MagicShare(quality, worn.EnhanceExp + exp, spend) - (int)MagicShare(quality, worn.EnhanceExp, spend);
            }
            if (equip == null || stuff.Count == 0 || player.Gold < cost ||
                new List<KeyValuePair<int, int>>(stuff).Exists(i => i.Value <= 0 || player.ItemCount(i.Key) < i.Value))
            {
                yield return Refusal(ErrMaterialsTooFew);
                yield break;
            }
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            foreach (KeyValuePair<int, int> item in stuff)
            {
                slots.Add(player.TakeItem(item.Key, item.Value));
            }
            player.Gold -= cost;
            worn.EnhanceExp += exp;
            LJHeroEquipEnhanceResultProtocol res = new LJHeroEquipEnhanceResultProtocol();
            res.HeroId = hero.HeroId;
            res.Pos = (LJEquipmentPositionEnum)pos;
            res.Exp = worn.EnhanceExp;
            yield return new Reply(LJProtocolCode.LJHeroEquipEnhanceResultCmd, res);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, CharChange(slots, true));
        }

        /// <summary>
        /// The share of a total that an equipment of this quality has at this experience, as the
        /// client's LJUIUtils.CalculateMagicAttrAdd counts it: the steps of NumberSetting's
        /// EnhanceExp (star|experience|percent) passed whole, and the one reached in part.
        /// </summary>
        private static float MagicShare(int quality, int exp, float total)
        {
            ConfigRow row = ConfigTable.Get("NumberSetting").Rows.Find(r => r.Int("Num") == quality);
            if (quality <= 1 || row == null)
            {
                return total;
            }
            string[] steps = row.Text("EnhanceExp").Split(',');
            float share = 0;
            int reached = 0;
            for (int i = 0; i < steps.Length; i++)
            {
                string[] cells = steps[i].Split('|');
                int stepExp = int.Parse(cells[1]);
                float percent = float.Parse(cells[2], System.Globalization.CultureInfo.InvariantCulture);
                reached += stepExp;
                if (exp <= reached)
                {
                    int left = reached - exp;
                    if (i == steps.Length - 1 && left == 0)
                    {
                        return total;
                    }
                    return share + total * percent * ((stepExp - left) / (float)stepExp) / 100;
                }
                share += total * percent / 100;
            }
            return total;
        }

        private static int SellPrice(LJBagItemDetailResult slot)
        {
            ConfigRow row = ConfigTable.Get(slot.ResType == LJItemTypeEnum.Equip ? "Equip" : "Item").Row(slot.ItemId);
            string[] money = row == null ? new string[0] : row.Text("SellMoneys").Split('|');
            int price;
            return money.Length > 1 && int.TryParse(money[1], out price) ? price : 0;
        }

        /// <summary>
        /// The character change notice of changed bag slots (an emptied slot goes as none), and
        /// the gold and diamonds when money changed.
        /// </summary>
        private LJCharChangeResultProtocol CharChange(IEnumerable<LJBagItemDetailResult> slots, bool money)
        {
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.ChangeBags = new Dictionary<string, LJBagItemDetailResult>();
            foreach (LJBagItemDetailResult slot in slots)
            {
                res.ChangeBags[slot.Pos.ToString()] = slot.Number == 0 ? null : slot;
            }
            if (money)
            {
                res.Moneys = new Dictionary<string, int>() { { EquipMoneyGold, player.Gold }, { EquipMoneyDiamond, player.Diamond } };
            }
            return res;
        }
    }
}
