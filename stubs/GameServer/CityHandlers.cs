// Stand-in for the game's server: the requests of the city and its common screens: the city
// boxes, the failed recharge log, the account switch across platforms (its codes are also
// confirmed over http, as the account server would), the account binding and the shares.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // the drop bag (DropBag table, ShowList "id|drop type|count,...") that a city box gives
        private const int CityBoxDropBag = 17001;
        private static readonly TimeSpan SwitchCodeLife = TimeSpan.FromMinutes(30);
        // the switch codes made on this server, by code: the player they move and their end
        private static readonly Dictionary<string, KeyValuePair<Player, DateTime>> switchCodes =
            new Dictionary<string, KeyValuePair<Player, DateTime>>();

        partial void RegisterCity()
        {
            handlers[LJProtocolCode.LJCharPickCityBoxCmd] = PickCityBox;
            handlers[LJProtocolCode.LJRechargeFaildLogCmd] = RechargeFaildLog;
            handlers[LJProtocolCode.LJGeneratePlatformSwitchCodeCmd] = GenerateSwitchCode;
            handlers[LJProtocolCode.LJPlatformSwitchQueryCmd] = PlatformSwitchQuery;
            handlers[LJProtocolCode.LJPlatformSwitchCmd] = PlatformSwitch;
            handlers[LJProtocolCode.LJCharBindCmd] = CharBind;
            handlers[LJProtocolCode.LJCharShareCmd] = CharShare;
        }

        /// <summary>
        /// A city box opens while the player has one left: its drop bag's goods are added to the
        /// player, listed in the answer, and the changed money and level follow as a change.
        /// </summary>
        private IEnumerable<Reply> PickCityBox(JsonElement request)
        {
            ConfigRow bag = ConfigTable.Get("DropBag").Row(CityBoxDropBag);
            if (player.CityBoxCount <= 0 || bag == null)
            {
                yield return Refusal(ErrNoCityBox);
                yield break;
            }
            player.CityBoxCount--;
            LJCharPickCityBoxResultProtocol res = new LJCharPickCityBoxResultProtocol();
            res.CityBoxes = new List<LJGoodsInfo>();
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.Moneys = new Dictionary<string, int>();
            foreach (string entry in bag.Text("ShowList").Split(','))
            {
                string[] parts = entry.Split('|');
                LJGoodsInfo goods = new LJGoodsInfo();
                goods.ConfigId = int.Parse(parts[0]);
                goods.TypeEnum = (LJDropDownEnum)int.Parse(parts[1]);
                goods.Num = int.Parse(parts[2]);
                res.CityBoxes.Add(goods);
                switch (goods.TypeEnum)
                {
                    case LJDropDownEnum.Gold:
                        player.Gold += goods.Num;
                        change.Moneys["10"] = player.Gold;
                        break;
                    case LJDropDownEnum.Diamond:
                        player.Diamond += goods.Num;
                        change.Moneys["4"] = player.Diamond;
                        break;
                    case LJDropDownEnum.CharExp:
                        AddCharExp(goods.Num);
                        change.Char = new LJCharChangeInfo();
                        change.Char.Level = player.Level;
                        change.Char.Exp = (int)player.Exp;
                        break;
                    case LJDropDownEnum.Item:
                        player.AddItem(goods.ConfigId, goods.Num);
                        break;
                }
            }
            Console.WriteLine("city box picked by " + player.CharId + ", " + player.CityBoxCount + " left");
            yield return new Reply(LJProtocolCode.LJCharPickCityBoxResultCmd, res);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
        }

        /// <summary>
        /// Team experience: each level's row of CharLevelSetting gives the experience to the next.
        /// </summary>
        private void AddCharExp(int exp)
        {
            player.Exp += (uint)exp;
            List<ConfigRow> levels = ConfigTable.Get("CharLevelSetting").Rows;
            ConfigRow row = levels.Find(r => r.Int("Level") == player.Level);
            while (row != null && levels.Exists(r => r.Int("Level") == player.Level + 1) && player.Exp >= row.Int("Exp"))
            {
                player.Exp -= (uint)row.Int("Exp");
                player.Level++;
                row = levels.Find(r => r.Int("Level") == player.Level);
            }
        }

        /// <summary>
        /// The client gave up on an unpaid order: it is kept on the player's log.
        /// </summary>
        private IEnumerable<Reply> RechargeFaildLog(JsonElement request)
        {
            string orderId = GetString(request, "OrderId");
            if (string.IsNullOrEmpty(orderId))
            {
                yield return Refusal(ErrInvalid);
                yield break;
            }
            player.FailedOrders.Add(orderId + "," + GetString(request, "GoodsId"));
            Console.WriteLine("recharge failed: order " + orderId + " of " + player.CharId);
            LJRechargeFaildLogResultProtocol res = new LJRechargeFaildLogResultProtocol();
            res.OrderId = orderId;
            yield return new Reply(LJProtocolCode.LJRechargeFaildLogResultCmd, res);
        }

        /// <summary>
        /// A new switch code for the player, in place of an older one, good for half an hour.
        /// </summary>
        private IEnumerable<Reply> GenerateSwitchCode(JsonElement request)
        {
            lock (switchCodes)
            {
                foreach (string old in new List<string>(switchCodes.Keys))
                {
                    if (switchCodes[old].Key == player)
                    {
                        switchCodes.Remove(old);
                    }
                }
                string code;
                do
                {
                    code = random.Next(10000000, 100000000).ToString();
                }
                while (switchCodes.ContainsKey(code));
                switchCodes[code] = new KeyValuePair<Player, DateTime>(player, DateTime.Now + SwitchCodeLife);
                LJGeneratePlatformSwitchCodeResultProtocol res = new LJGeneratePlatformSwitchCodeResultProtocol();
                res.Code = code;
                res.ExpireTime = switchCodes[code].Value;
                Console.WriteLine("switch code " + code + " for " + player.CharId);
                yield return new Reply(LJProtocolCode.LJGeneratePlatformSwitchCodeResultCmd, res);
            }
        }

        /// <summary>
        /// The player a switch code moves while it is good; null for an unknown or old code.
        /// </summary>
        public static Player FindSwitchCode(string code)
        {
            lock (switchCodes)
            {
                KeyValuePair<Player, DateTime> found;
                if (code == null || !switchCodes.TryGetValue(code, out found) || found.Value < DateTime.Now)
                {
                    return null;
                }
                return found.Key;
            }
        }

        /// <summary>
        /// Before its login, a device asks what its account plays now: nothing, or a named
        /// character that the switch would leave.
        /// </summary>
        private IEnumerable<Reply> PlatformSwitchQuery(JsonElement request)
        {
            string account = GetString(request, "Account");
            Player current = null;
            foreach (Player p in store.All)
            {
                if (p.Account == account && !string.IsNullOrEmpty(p.Name))
                {
                    current = p;
                }
            }
            LJPlatformSwitchQueryResultProtocol res = new LJPlatformSwitchQueryResultProtocol();
            if (current != null)
            {
                res.AccountInfo = new LJAccountInfo();
                res.AccountInfo.CharId = current.CharId;
                res.AccountInfo.Account = current.Account;
                res.AccountInfo.AccountType = LJAccountTypeEnum.Guid;
                res.AccountInfo.IsCharge = current.VipExp > 0;
            }
            yield return new Reply(LJProtocolCode.LJPlatformSwitchQueryResultCmd, res);
        }

        /// <summary>
        /// Before its login, a device's account takes the character of a good switch code; the
        /// code is used up. A wrong or old code changes nothing.
        /// </summary>
        private IEnumerable<Reply> PlatformSwitch(JsonElement request)
        {
            string code = GetString(request, "Code");
            string account = GetString(request, "LoginKey");
            Player moved = FindSwitchCode(code);
            LJPlatformSwitchResultProtocol res = new LJPlatformSwitchResultProtocol();
            if (moved == null || string.IsNullOrEmpty(account))
            {
                res.ErrorCode = 1;
            }
            else
            {
                lock (switchCodes)
                {
                    switchCodes.Remove(code);
                }
                Console.WriteLine("switch code " + code + ": " + moved.CharId + " moves from '" + moved.Account + "' to '" + account + "'");
                store.Rebind(account, moved);
            }
            yield return new Reply(LJProtocolCode.LJPlatformSwitchResultCmd, res);
        }

        /// <summary>
        /// Links a platform account to the player, unless another character has it: then the
        /// answer names that character and nothing changes.
        /// </summary>
        private IEnumerable<Reply> CharBind(JsonElement request)
        {
            string account = GetString(request, "Account");
            LJCharBindResultProtocol res = new LJCharBindResultProtocol();
            Player other = null;
            foreach (Player p in store.All)
            {
                if (p != player && p.BoundAccounts.Contains(account))
                {
                    other = p;
                }
            }
            if (string.IsNullOrEmpty(account) || other != null)
            {
                res.ErrorCode = 1;
                if (other != null)
                {
                    res.NewInfo = new LJCaldalioCharInfo();
                    res.NewInfo.Guid = other.Account;
                    res.NewInfo.Level = other.Level;
                }
            }
            else if (!player.BoundAccounts.Contains(account))
            {
                player.BoundAccounts.Add(account);
            }
            yield return new Reply(LJProtocolCode.LJCharBindResultCmd, res);
        }

        /// <summary>
        /// A share is counted; the request has no answer of its own.
        /// </summary>
        private IEnumerable<Reply> CharShare(JsonElement request)
        {
            player.ShareTimes++;
            player.LastShareTime = DateTime.Now;
            Console.WriteLine("share " + player.ShareTimes + " by " + player.CharId);
            yield break;
        }
    }
}
