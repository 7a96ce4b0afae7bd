// Stand-in for the game's server: the shops and their refresh, the mall, the money exchanges and
// the wheel, priced from the config tables that the client reads.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        private const int WheelSlots = 8;


        partial void RegisterShops()
        {
            handlers[LJProtocolCode.LJCharExchangeMoneyCmd] = ExchangeMoney;
            handlers[LJProtocolCode.LJShopInfoCmd] = ShopInfo;
            handlers[LJProtocolCode.LJShopBuyGoodsCmd] = ShopBuy;
            handlers[LJProtocolCode.LJShopSpecialInfoCmd] = MallInfo;
            handlers[LJProtocolCode.LJShopSpecialBuyGoodsCmd] = MallBuy;
            handlers[LJProtocolCode.LJExchangeGetInfoCmd] = PanInfo;
            handlers[LJProtocolCode.LJExchangeGoldStartCmd] = PanOpen;
            handlers[LJProtocolCode.LJExchangeGoldCmd] = PanSpin;
            handlers[LJProtocolCode.LJExchangeGetAwardCmd] = PanAward;
            handlers[LJProtocolCode.LJExchangeAddEnergyCmd] = PanAddEnergy;
        }

        private bool CanPay(int moneyType, int cost)
        {
            return moneyType == MoneyDiamond ? player.Diamond >= cost : moneyType == MoneyGold && player.Gold >= cost;
        }

        private void Pay(int moneyType, int cost)
        {
            if (moneyType == MoneyDiamond)
            {
                player.Diamond -= cost;
            }
            else
            {
                player.Gold -= cost;
            }
        }

        /// <summary>
        /// The character change notice of the player's diamonds, gold and strength, and of bag
        /// slots (a slot taken out of the bag goes as null).
        /// </summary>
        private Reply MoneyAndBagChange(params LJBagItemDetailResult[] slots)
        {
            LJCharChangeResultProtocol res = new LJCharChangeResultProtocol();
            res.Moneys = new Dictionary<string, int>();
            res.Moneys[MoneyDiamondTotal.ToString()] = player.Diamond;
            res.Moneys[MoneyGold.ToString()] = player.Gold;
            res.Moneys[MoneyStrength.ToString()] = player.CurStrength;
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

        private static Reply Refused(byte errorId, string why)
        {
            Console.WriteLine("shops: refused, " + why);
            return Refusal(errorId);
        }

        #region money exchange

        /// <summary>
        /// Diamonds for gold (Diamond2Gold) or for strength (Diamond2XDL), Times at once: each
        /// exchange of the day is priced by the number table (ExchangeGold "from which exchange|
        /// diamonds|gold", the last row at or below it; ExchangePhysical "exchange|diamonds|
        /// strength", the row of that exchange), the day's count limited by the VIP table's GoldBuy
        /// and PhysicalBuy.
        /// </summary>
        private IEnumerable<Reply> ExchangeMoney(JsonElement request)
        {
            player.NewShopsDay();
            LJExchangeMoneyTypeEnum type = (LJExchangeMoneyTypeEnum)GetInt(request, "type");
            int times = GetInt(request, "Times");
            bool gold = type == LJExchangeMoneyTypeEnum.Diamond2Gold;
            int done;
            player.ExchangeTimes.TryGetValue(type, out done);
            ConfigRow vip = VipRow();
            int limit = vip == null ? 0 : vip.Int(gold ? "GoldBuy" : "PhysicalBuy");
            if (times <= 0 || done + times > limit)
            {
                yield return Refused(ErrNoMoreToday, "exchange " + type + " x" + times + ": " + done + " of " + limit + " done today");
                yield break;
            }
            List<LJExchangeInfo> infos = new List<LJExchangeInfo>();
            int cost = 0;
            for (int n = done + 1; n <= done + times; n++)
            {
                int[] price = gold ? GoldPrice(n) : Numbers(NumberRow(n) == null ? null : NumberRow(n).Text("ExchangePhysical"));
                if (price.Length < 3)
                {
                    yield return Refused(ErrNoMoreToday, "exchange " + type + ": no price for exchange " + n);
                    yield break;
                }
                LJExchangeInfo info = new LJExchangeInfo();
                info.PayMoney = price[1];
                info.GainMoney = price[2];
                info.Critical = 1;
                infos.Add(info);
                cost += price[1];
            }
            if (player.Diamond < cost)
            {
                yield return Refused(ErrDiamondsTooFew, "exchange " + type + ": " + cost + " diamonds, " + player.Diamond + " held");
                yield break;
            }
            player.Diamond -= cost;
            foreach (LJExchangeInfo info in infos)
            {
                if (gold)
                {
                    player.Gold += info.GainMoney * info.Critical;
                }
                else
                {
                    player.CurStrength += info.GainMoney;
                }
            }
            player.ExchangeTimes[type] = done + times;
            player.LastExchangeTime[type] = DateTime.Now;
            yield return MoneyAndBagChange();
            LJCharExchangeMoneyResultProtocol res = new LJCharExchangeMoneyResultProtocol();
            res.type = type;
            res.ExchangeTimes = done + times;
            res.LastExchangeTime = player.LastExchangeTime[type];
            res.ExchangeInfos = infos;
            yield return new Reply(LJProtocolCode.LJCharExchangeMoneyResultCmd, res);
        }

        /// <summary>
        /// The gold exchange price of the n-th exchange: the last ExchangeGold row that starts at
        /// or before it (the rows end at the first empty one).
        /// </summary>
        private static int[] GoldPrice(int n)
        {
            int[] price = new int[0];
            for (int num = 1; ; num++)
            {
                ConfigRow row = NumberRow(num);
                int[] tier = Numbers(row == null ? null : row.Text("ExchangeGold"));
                if (tier.Length < 3 || tier[0] > n)
                {
                    return price;
                }
                price = tier;
            }
        }

        #endregion

        #region shops

        // the goods table of each shop type
        private static readonly Dictionary<LJShopTypeEnum, string> shopTables = new Dictionary<LJShopTypeEnum, string>()
        {
            { (LJShopTypeEnum)1, "ShopGoods" }, { (LJShopTypeEnum)2, "ShopExpedition" }, { (LJShopTypeEnum)3, "ShopMatch" },
            { (LJShopTypeEnum)4, "ShopMysticCastle" }, { (LJShopTypeEnum)6, "ShopAlliance" },
        };

        /// <summary>
        /// A shop's shelf: a slot for each goods row of its table that the player's VIP level
        /// reaches, stocked with the row's count (GoodsInfo "type|item|count", or one of ItemId).
        /// It restocks at the day's end, or at once when the player pays the refresh that the
        /// shop setting table prices ("from which refresh|money type|cost", the last tier at or
        /// below the refresh).
        /// </summary>
        private IEnumerable<Reply> ShopInfo(JsonElement request)
        {
            player.NewShopsDay();
            LJShopTypeEnum type = (LJShopTypeEnum)GetInt(request, "ShopType");
            if (!shopTables.ContainsKey(type))
            {
                yield return Refused(ErrInvalid, "no shop of type " + type);
                yield break;
            }
            LJShopInfo shelf;
            bool stock = !player.Shelves.TryGetValue(type, out shelf) || DateTime.Now >= shelf.NextRefreshTime;
            if (GetBool(request, "Refresh"))
            {
                int[] cost = RefreshCost(type, shelf == null ? 1 : shelf.RefreshTimes + 1);
                if (shelf == null || cost.Length < 3 || !CanPay(cost[1], cost[2]))
                {
                    yield return Refused(ErrPriceTooHigh, "shop refresh: not affordable");
                    yield break;
                }
                Pay(cost[1], cost[2]);
                shelf.RefreshTimes++;
                stock = true;
                yield return MoneyAndBagChange();
            }
            if (stock)
            {
                shelf = Restock(type, shelf);
            }
            LJShopInfoResultProtocol res = new LJShopInfoResultProtocol();
            res.ShopInfo = shelf;
            yield return new Reply(LJProtocolCode.LJShopInfoResultCmd, res);
        }

        private int[] RefreshCost(LJShopTypeEnum type, int refresh)
        {
            ConfigRow setting = ConfigTable.Get("ShopSetting").Rows.Find(r => r.Int("ShopType") == (int)type);
            int[] cost = new int[0];
            foreach (string tier in (setting == null ? string.Empty : setting.Text("Refresh")).Split(','))
            {
                int[] t = Numbers(tier);
                if (t.Length == 3 && t[0] <= refresh && (cost.Length == 0 || t[0] > cost[0]))
                {
                    cost = t;
                }
            }
            return cost;
        }

        private LJShopInfo Restock(LJShopTypeEnum type, LJShopInfo old)
        {
            LJShopInfo shelf = new LJShopInfo();
            shelf.ShopType = type;
            shelf.RefreshTimes = old == null ? (short)0 : old.RefreshTimes;
            shelf.NextRefreshTime = DateTime.Today.AddDays(1);
            shelf.NextResetTime = DateTime.Today.AddDays(1);
            shelf.Items = new Dictionary<string, LJItemInfo>();
            foreach (ConfigRow row in ConfigTable.Get(shopTables[type]).Rows)
            {
                if (row.Int("VipLevel") > (int)player.VipLevel)
                {
                    continue;
                }
                LJItemInfo item = new LJItemInfo();
                item.Index = shelf.Items.Count + 1;
                item.GoodsId = row.Int("GoodsId");
                int[] goods = Numbers(row.Text("GoodsInfo"));
                item.Num = goods.Length == 3 ? goods[2] : 1;
                shelf.Items["fixed_" + item.Index] = item;
            }
            player.Shelves[type] = shelf;
            return shelf;
        }

        /// <summary>
        /// Buys a slot's whole stock at its goods row's price (SellMoneys "money type|cost").
        /// </summary>
        private IEnumerable<Reply> ShopBuy(JsonElement request)
        {
            LJShopTypeEnum type = (LJShopTypeEnum)GetInt(request, "ShopType");
            int index = GetInt(request, "Index");
            LJShopInfo shelf;
            LJItemInfo item = null;
            if (player.Shelves.TryGetValue(type, out shelf))
            {
                item = new List<LJItemInfo>(shelf.Items.Values).Find(i => i.Index == index);
            }
            ConfigRow row = item == null ? null : ConfigTable.Get(shopTables[type]).Rows.Find(r => r.Int("GoodsId") == item.GoodsId);
            if (row == null || item.Num <= 0)
            {
                yield return Refused(ErrSoldOut, "shop buy: slot " + index + " of shop " + type + " is empty");
                yield break;
            }
            int[] price = Numbers(row.Text("SellMoneys"));
            if (price.Length < 2 || !CanPay(price[0], price[1]))
            {
                yield return Refused(ErrPriceTooHigh, "shop buy: goods " + item.GoodsId + " not affordable");
                yield break;
            }
            int[] goods = Numbers(row.Text("GoodsInfo"));
            Pay(price[0], price[1]);
            LJBagItemDetailResult slot = player.AddItem(goods.Length == 3 ? goods[1] : row.Int("ItemId"), item.Num);
            item.Num = 0;
            yield return MoneyAndBagChange(slot);
            LJShopBuyGoodsResultProtocol res = new LJShopBuyGoodsResultProtocol();
            res.ShopType = type;
            res.Index = index;
            res.Num = item.Num;
            yield return new Reply(LJProtocolCode.LJShopBuyGoodsResultCmd, res);
        }

        #endregion

        #region mall

        /// <summary>
        /// The mall: every goods row of the special shop table, with what the player bought of it
        /// today.
        /// </summary>
        private IEnumerable<Reply> MallInfo(JsonElement request)
        {
            player.NewShopsDay();
            LJShopSpecialInfoResultProtocol res = new LJShopSpecialInfoResultProtocol();
            res.Items = new Dictionary<string, LJShopSpecialInfo>();
            foreach (ConfigRow row in ConfigTable.Get("ShopSpecial").Rows)
            {
                int bought;
                player.MallBought.TryGetValue(row.Int("GoodsId"), out bought);
                LJShopSpecialInfo info = new LJShopSpecialInfo();
                info.AlreadyNum = bought;
                info.IsShow = true;
                res.Items[row.Int("GoodsId").ToString()] = info;
            }
            yield return new Reply(LJProtocolCode.LJShopSpecialInfoResultCmd, res);
        }

        /// <summary>
        /// Buys Num of a mall goods: each at the price of its BuyLimit tier ("up to which
        /// purchase of the day|cost", no more after the last tier), or at BuyMoney's cost where it
        /// has no tiers; paid in BuyMoney's money type.
        /// </summary>
        private IEnumerable<Reply> MallBuy(JsonElement request)
        {
            player.NewShopsDay();
            int goodsId = GetInt(request, "GoodsId");
            int num = GetInt(request, "Num");
            ConfigRow row = ConfigTable.Get("ShopSpecial").Rows.Find(r => r.Int("GoodsId") == goodsId);
            int bought;
            player.MallBought.TryGetValue(goodsId, out bought);
            int[] money = Numbers(row == null ? null : row.Text("BuyMoney"));
            if (money.Length < 2 || num <= 0)
            {
                yield return Refused(ErrInvalid, "mall buy: no goods " + goodsId);
                yield break;
            }
            int cost = 0;
            for (int n = bought + 1; n <= bought + num; n++)
            {
                int price = MallPrice(row.Text("BuyLimit"), n, money[1]);
                if (price < 0)
                {
                    yield return Refused(ErrNoMoreToday, "mall buy: goods " + goodsId + " has no purchase " + n + " today");
                    yield break;
                }
                cost += price;
            }
            if (!CanPay(money[0], cost))
            {
                yield return Refused(ErrPriceTooHigh, "mall buy: " + cost + " of money " + money[0] + " not held");
                yield break;
            }
            Pay(money[0], cost);
            player.MallBought[goodsId] = bought + num;
            yield return MoneyAndBagChange(player.AddItem(row.Int("ItemId"), num));
            LJShopSpecialBuyGoodsResultProtocol res = new LJShopSpecialBuyGoodsResultProtocol();
            res.GoodId = goodsId;
            res.BuyNums = bought + num;
            yield return new Reply(LJProtocolCode.LJShopSpecialBuyGoodsResultCmd, res);
        }

        /// <summary>
        /// The price of the n-th purchase: the first tier that reaches it; -1 past the last.
        /// </summary>
        private static int MallPrice(string limits, int n, int flat)
        {
            if (string.IsNullOrEmpty(limits))
            {
                return flat;
            }
            foreach (string tier in limits.Split(','))
            {
                int[] t = Numbers(tier);
                if (t[0] >= n)
                {
                    return t[1];
                }
            }
            return -1;
        }

        #endregion

        #region wheel

        /// <summary>
        /// The wheel: a round opens for diamonds (the number table's CoronaCost of the day's
        /// open, as many opens a day as the VIP table's GoldBuy); each spin hits one of its eight
        /// slots, all alike; a round ends after the game master's ParameterCount spins or on slot
        /// 0; its award is the slots' sum times the game master's first CoronaBase, in gold.
        /// </summary>
        private IEnumerable<Reply> PanInfo(JsonElement request)
        {
            player.NewShopsDay();
            LJExchangeGetInfoResultProtocol res = new LJExchangeGetInfoResultProtocol();
            res.Randoms = player.PanRandoms;
            res.RemainFreeNum = PanOpensLeft();
            res.TodayAddNum = player.PanEnergyPuts;
            res.CurrentValue = player.PanEnergy;
            res.StartType = player.PanRandoms == null ? LJEGStartType.UnStart : LJEGStartType.Start;
            yield return new Reply(LJProtocolCode.LJExchangeGetInfoResultCmd, res);
        }

        private int PanOpensLeft()
        {
            ConfigRow vip = VipRow();
            return Math.Max(0, (vip == null ? 0 : vip.Int("GoldBuy")) - player.PanOpens);
        }

        private IEnumerable<Reply> PanOpen(JsonElement request)
        {
            player.NewShopsDay();
            ConfigRow cost = NumberRow(player.PanOpens + 1);
            if (player.PanRandoms != null || PanOpensLeft() == 0 || cost == null || player.Diamond < cost.Int("CoronaCost"))
            {
                yield return Refused(ErrWheelClosed, "wheel open: a round is open, none left today or not affordable");
                yield break;
            }
            player.Diamond -= cost.Int("CoronaCost");
            player.PanOpens++;
            player.PanRandoms = new List<int>();
            yield return MoneyAndBagChange();
            LJExchangeGoldStartResultProtocol res = new LJExchangeGoldStartResultProtocol();
            res.RemainFreeNum = PanOpensLeft();
            yield return new Reply(LJProtocolCode.LJExchangeGoldStartResultCmd, res);
        }

        private IEnumerable<Reply> PanSpin(JsonElement request)
        {
            List<int> spins = player.PanRandoms;
            if (spins == null || spins.Count >= GameMaster().Int("ParameterCount") || (spins.Count > 0 && spins[spins.Count - 1] == 0))
            {
                yield return Refused(ErrNoWheelRound, "wheel spin: no round open, or it is over");
                yield break;
            }
            int slot = random.Next(WheelSlots);
            spins.Add(slot);
            LJCharExchangeGoldResultProtocol res = new LJCharExchangeGoldResultProtocol();
            res.Randoms = new List<int>() { slot };
            yield return new Reply(LJProtocolCode.LJExchangeGoldResultCmd, res);
        }

        private IEnumerable<Reply> PanAward(JsonElement request)
        {
            if (player.PanRandoms == null || player.PanRandoms.Count == 0)
            {
                yield return Refused(ErrNothingToTake, "wheel award: nothing spun");
                yield break;
            }
            int sum = 0;
            player.PanRandoms.ForEach(s => sum += s);
            player.Gold += sum * Numbers(GameMaster().Text("CoronaBase"))[0];
            player.PanRandoms = null;
            yield return MoneyAndBagChange();
            yield return new Reply(LJProtocolCode.LJExchangeGetAwardResultCmd, new LJExchangeGetAwardResultProtocol());
        }

        /// <summary>
        /// Puts bag items into the wheel as energy: each item gives the number table's Energy of
        /// the row of its quality.
        /// </summary>
        private IEnumerable<Reply> PanAddEnergy(JsonElement request)
        {
            player.NewShopsDay();
            List<KeyValuePair<int, int>> items = new List<KeyValuePair<int, int>>();
            JsonElement list;
            if (request.TryGetProperty("EnergyItems", out list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement e in list.EnumerateArray())
                {
                    items.Add(new KeyValuePair<int, int>(GetInt(e, "ConfigId"), GetInt(e, "Number")));
                }
            }
            if (items.Count == 0 || items.Exists(i => i.Value <= 0 || player.ItemCount(i.Key) < i.Value))
            {
                yield return Refused(ErrItemsTooFew, "wheel energy: items not held");
                yield break;
            }
            List<LJBagItemDetailResult> slots = new List<LJBagItemDetailResult>();
            foreach (KeyValuePair<int, int> i in items)
            {
                ConfigRow item = ConfigTable.Get("Item").Row(i.Key) ?? ConfigTable.Get("Equip").Row(i.Key);
                ConfigRow energy = NumberRow(item == null ? 0 : item.Int("Quality"));
                player.PanEnergy += (energy == null ? 0 : energy.Int("Energy")) * i.Value;
                slots.Add(player.TakeItem(i.Key, i.Value));
            }
            player.PanEnergyPuts++;
            yield return MoneyAndBagChange(slots.ToArray());
            LJExchangeAddEnergyResultProtocol res = new LJExchangeAddEnergyResultProtocol();
            res.TodayNum = player.PanEnergyPuts;
            res.CurrentValue = player.PanEnergy;
            yield return new Reply(LJProtocolCode.LJExchangeAddEnergyResultCmd, res);
        }

        #endregion

        private static bool GetBool(JsonElement request, string name)
        {
            JsonElement value;
            return request.ValueKind == JsonValueKind.Object && request.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.True;
        }
    }
}
