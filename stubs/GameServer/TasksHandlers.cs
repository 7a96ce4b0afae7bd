// Stand-in for the game's server: the tasks, sign-in, activities and boxes area's requests. The
// tasks, their awards, the prices and the prizes come from the config tables the client reads
// (TaskMain, TaskDaily, DropBag, Box, Sign); what a box draw gives comes, by weight, from BoxDrop,
// the operating activities from OperatingActivity and the gift codes from GiftCode, tables of the
// stand-in's own.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // the lottery's chest and the key that opens it (the lottery screen's items)
        private const int LotteryChest = 21002;
        private const int LotteryKey = 21001;

        partial void RegisterTasks()
        {
            handlers[LJProtocolCode.LJGetMasterTasksCmd] = MasterTasks;
            handlers[LJProtocolCode.LJGetMasterTaskAwardCmd] = MasterTaskAward;
            handlers[LJProtocolCode.LJGetDailyTasksCmd] = DailyTasks;
            handlers[LJProtocolCode.LJGetDailyTaskAwardCmd] = DailyTaskAward;
            handlers[LJProtocolCode.LJCharBoxInfosCmd] = BoxInfos;
            handlers[LJProtocolCode.LJCharBoxDrawCmd] = BoxDraw;
            handlers[LJProtocolCode.LJCharBoxAcquireGoodsCmd] = BoxAcquireGoods;
            handlers[LJProtocolCode.LJCharSigninCmd] = Signin;
            handlers[LJProtocolCode.LJOperatingActivityReceiveCmd] = ActivityReceive;
            handlers[LJProtocolCode.LJCharDrawGiftCmd] = DrawGift;
            // the lottery chest opens here; any other item's use goes where it went before
            Func<JsonElement, IEnumerable<Reply>> useItem;
            handlers.TryGetValue(LJProtocolCode.LJWarehouseUseItemCmd, out useItem);
            handlers[LJProtocolCode.LJWarehouseUseItemCmd] = request => GetInt(request, "ItemId") == LotteryChest ? LotteryOpen(request)
                : useItem != null ? useItem(request) : new Reply[] { new Reply(LJProtocolCode.LJWarehouseUseItemResultCmd, new object()) };
        }

        #region tasks

        private IEnumerable<Reply> MasterTasks(JsonElement request)
        {
            LJGetMasterTasksResultProtocol res = new LJGetMasterTasksResultProtocol();
            res.TaskInfos = player.Tasks("TaskMain", false);
            yield return new Reply(LJProtocolCode.LJGetMasterTasksResultCmd, res);
        }

        private IEnumerable<Reply> DailyTasks(JsonElement request)
        {
            LJGetDailyTaskInfosResultProtocol res = new LJGetDailyTaskInfosResultProtocol();
            res.TaskInfos = player.Tasks("TaskDaily", true);
            yield return new Reply(LJProtocolCode.LJGetDailyTasksResultCmd, res);
        }

        /// <summary>
        /// A finished task's award (its AwardId, a DropBag row), once; the gains go to the player
        /// as a character change. Null when the task is unknown, unfinished or already awarded.
        /// </summary>
        private List<LJGoodsInfo> TaskAward(string table, bool daily, int taskId, LJCharChangeResultProtocol change)
        {
            LJTaskInfo task = player.Tasks(table, daily).Find(t => t.TaskId == taskId);
            if (task == null || !task.IsComplete || task.IsAward)
            {
                return null;
            }
            (daily ? player.DailyTasksAwarded : player.MainTasksAwarded).Add(taskId);
            List<LJGoodsInfo> goods = TasksDropBag(ConfigTable.Get(table).Row(taskId).Int("AwardId"));
            TasksGive(goods, change);
            return goods;
        }

        private IEnumerable<Reply> MasterTaskAward(JsonElement request)
        {
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            List<LJGoodsInfo> goods = TaskAward("TaskMain", false, GetInt(request, "TaskId"), change);
            if (goods == null)
            {
                yield return Refusal(ErrNothingToTake);
                yield break;
            }
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJGetMasterTaskAwardResultProtocol res = new LJGetMasterTaskAwardResultProtocol();
            res.TaskList = player.Tasks("TaskMain", false);
            LJTaskInfo next = res.TaskList.Find(t => !t.IsComplete);
            res.TaskId = next == null ? 0 : next.TaskId;
            res.GoodsInfos = goods;
            yield return new Reply(LJProtocolCode.LJGetMasterTaskAwardResultCmd, res);
        }

        private IEnumerable<Reply> DailyTaskAward(JsonElement request)
        {
            int taskId = GetInt(request, "TaskId");
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            if (TaskAward("TaskDaily", true, taskId, change) == null)
            {
                yield return Refusal(ErrNothingToTake);
                yield break;
            }
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJGetDailyTaskAwardResultProtocol res = new LJGetDailyTaskAwardResultProtocol();
            res.TaskId = taskId;
            yield return new Reply(LJProtocolCode.LJGetDailyTaskAwardResultCmd, res);
        }

        #endregion

        #region boxes

        private LJCharBoxInfo TasksBoxInfo(int type)
        {
            LJCharBoxInfo box = new LJCharBoxInfo();
            box.BoxType = (LJBoxTypeEnum)type;
            // no free silver draws; the gold box's one free draw comes at its free time
            box.FreeTimes = 0;
            box.NextFreeTime = box.BoxType == LJBoxTypeEnum.BoxGold ? player.GoldBoxFreeTime : DateTime.Now;
            box.NextResetTime = DateTime.Today.AddDays(1);
            return box;
        }

        /// <summary>
        /// The box types of the Box table, and the goods of the last ten-box draw still waiting.
        /// </summary>
        private IEnumerable<Reply> BoxInfos(JsonElement request)
        {
            LJCharBoxInfosResultProtocol res = new LJCharBoxInfosResultProtocol();
            res.CharBoxInfos = new List<LJCharBoxInfo>();
            foreach (ConfigRow row in ConfigTable.Get("Box").Rows)
            {
                res.CharBoxInfos.Add(TasksBoxInfo(row.Int("Type")));
            }
            if (player.BoxGoods != null)
            {
                res.GoodsInfos = player.BoxGoods;
                res.DropBoxType = player.BoxGoodsType;
                res.AcquiredGoodsIndex = player.BoxGoodsTaken;
            }
            yield return new Reply(LJProtocolCode.LJCharBoxInfosResultCmd, res);
        }

        /// <summary>
        /// A draw of one or ten boxes at the Box table's price ("money type|amount"; one gold box
        /// is free once its free time has come, and the next comes a day later), each box's goods
        /// chosen by weight among its type's BoxDrop rows. One box goes to the bag at once; ten
        /// wait in their boxes until taken (what an earlier draw left in them goes to the bag).
        /// </summary>
        private IEnumerable<Reply> BoxDraw(JsonElement request)
        {
            int type = GetInt(request, "BoxType");
            int times = GetInt(request, "Times");
            ConfigRow box = ConfigTable.Get("Box").Rows.Find(r => r.Int("Type") == type);
            List<ConfigRow> drops = ConfigTable.Get("BoxDrop").Rows.FindAll(r => r.Int("BoxType") == type);
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            bool free = type == (int)LJBoxTypeEnum.BoxGold && times == 1 && player.GoldBoxFreeTime <= DateTime.Now;
            if (box == null || drops.Count == 0 || (times != 1 && times != 10) ||
                !(free || TasksPay(box.Text(times == 1 ? "OneMoney" : "TenMoney"), change)))
            {
                yield return Refusal(ErrPriceTooHigh);
                yield break;
            }
            if (free)
            {
                player.GoldBoxFreeTime = DateTime.Now.AddDays(1);
            }
            List<LJGoodsInfo> goods = TasksDraw(drops, times);
            if (player.BoxGoods != null)
            {
                TasksGive(player.BoxGoods.FindAll(g => !player.BoxGoodsTaken.Contains(player.BoxGoods.IndexOf(g))), change);
                player.BoxGoods = null;
            }
            if (times == 1)
            {
                TasksGive(goods, change);
            }
            else
            {
                player.BoxGoods = goods;
                player.BoxGoodsType = (LJBoxTypeEnum)type;
                player.BoxGoodsTaken = new List<int>();
            }
            player.TaskEvent(LJTaskEventTypeEnum.BoxDraw, 1);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJCharBoxDrawResultProtocol res = new LJCharBoxDrawResultProtocol();
            res.CharBoxInfo = TasksBoxInfo(type);
            res.GoodsInfos = goods;
            yield return new Reply(LJProtocolCode.LJCharBoxDrawResultCmd, res);
        }

        /// <summary>
        /// Each draw's goods, chosen by weight among the rows.
        /// </summary>
        private static List<LJGoodsInfo> TasksDraw(List<ConfigRow> drops, int times)
        {
            int total = 0;
            drops.ForEach(r => total += r.Int("Weight"));
            List<LJGoodsInfo> goods = new List<LJGoodsInfo>();
            for (int i = 0; i < times; i++)
            {
                int roll = random.Next(total);
                ConfigRow drop = drops.Find(r => (roll -= r.Int("Weight")) < 0);
                LJGoodsInfo good = new LJGoodsInfo();
                good.TypeEnum = (LJDropDownEnum)drop.Int("DropType");
                good.ConfigId = drop.Int("ItemId");
                good.Num = drop.Int("Num");
                goods.Add(good);
            }
            return goods;
        }

        /// <summary>
        /// Opens lottery chests (1 to 10, Num), each with a key, both taken from the bag; each
        /// chest gives a draw of the chest's BoxDrop rows, into the bag.
        /// </summary>
        private IEnumerable<Reply> LotteryOpen(JsonElement request)
        {
            int count = GetInt(request, "Num");
            List<ConfigRow> drops = ConfigTable.Get("BoxDrop").Rows.FindAll(r => r.Int("BoxType") == LotteryChest);
            if (count < 1 || count > 10 || drops.Count == 0 || player.ItemCount(LotteryChest) < count || player.ItemCount(LotteryKey) < count)
            {
                yield return Refusal(ErrChestsTooFew);
                yield break;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.ChangeBags = new Dictionary<string, LJBagItemDetailResult>();
            foreach (int item in new int[] { LotteryChest, LotteryKey })
            {
                LJBagItemDetailResult slot = player.TakeItem(item, count);
                change.ChangeBags[slot.Pos.ToString()] = slot.Number == 0 ? null : slot;
            }
            List<LJGoodsInfo> goods = TasksDraw(drops, count);
            TasksGive(goods, change);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJWarehouseUseItemResultProtocol res = new LJWarehouseUseItemResultProtocol();
            res.DrownItems = goods;
            yield return new Reply(LJProtocolCode.LJWarehouseUseItemResultCmd, res);
        }

        /// <summary>
        /// Takes one waiting box's goods (its index), or all that wait (-1), into the bag.
        /// </summary>
        private IEnumerable<Reply> BoxAcquireGoods(JsonElement request)
        {
            int index = GetInt(request, "Index");
            List<LJGoodsInfo> goods = player.BoxGoods;
            if (goods == null || index < -1 || index >= goods.Count || player.BoxGoodsTaken.Contains(index))
            {
                yield return Refusal(ErrNothingToTake);
                yield break;
            }
            List<LJGoodsInfo> taken = new List<LJGoodsInfo>();
            for (int i = 0; i < goods.Count; i++)
            {
                if ((index == -1 || index == i) && !player.BoxGoodsTaken.Contains(i))
                {
                    taken.Add(goods[i]);
                    player.BoxGoodsTaken.Add(i);
                }
            }
            if (player.BoxGoodsTaken.Count == goods.Count)
            {
                player.BoxGoods = null;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            TasksGive(taken, change);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJCharBoxAcquireGoodsResultProtocol res = new LJCharBoxAcquireGoodsResultProtocol();
            res.Index = (short)index;
            yield return new Reply(LJProtocolCode.LJCharBoxAcquireGoodsResultCmd, res);
        }

        #endregion

        #region sign-in and activities

        /// <summary>
        /// The day's sign-in, SignTimes the month's count after it: the next day of the month,
        /// once a day, with its Sign row's award (row (month - 1) * 31 + day, the month as the
        /// client counts it, five hours back); twice over for a VIP of the row's DoubleLevel. A
        /// day signed already signs again, once, when the player has since reached that level.
        /// </summary>
        private IEnumerable<Reply> Signin(JsonElement request)
        {
            int times = GetInt(request, "SignTimes");
            DateTime month = DateTime.Now.AddHours(-5);
            if (player.LastSigninTime == DateTime.MinValue || player.LastSigninTime.AddHours(-5).Month != month.Month ||
                player.LastSigninTime.AddHours(-5).Year != month.Year)
            {
                player.SigninTimes = 0;
                player.SigninDouble = 0;
            }
            ConfigRow row = ConfigTable.Get("Sign").Row((month.Month - 1) * 31 + times);
            bool signed = player.LastSigninTime.Date == DateTime.Today;
            bool vip = row != null && row.Int("DoubleLevel") != 0 && (int)player.VipLevel >= row.Int("DoubleLevel");
            bool first = !signed && times == player.SigninTimes + 1;
            if (row == null || !(first || (signed && vip && times == player.SigninTimes && player.SigninDouble != times)))
            {
                yield return Refusal(ErrSigned);
                yield break;
            }
            LJGoodsInfo award = new LJGoodsInfo();
            award.TypeEnum = (LJDropDownEnum)row.Int("AwardType");
            award.ConfigId = row.Int("AwardID");
            award.Num = row.Int("AwardNum") * (first && vip ? 2 : 1);
            if (first)
            {
                player.SigninTimes = times;
                player.LastSigninTime = DateTime.Now;
            }
            if (vip)
            {
                player.SigninDouble = times;
            }
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            TasksGive(new List<LJGoodsInfo>() { award }, change);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJCharSigninResultProtocol res = new LJCharSigninResultProtocol();
            res.LastSigninTime = player.LastSigninTime;
            res.SigninTimes = player.SigninTimes;
            res.SigninDouble = player.SigninDouble;
            yield return new Reply(LJProtocolCode.LJCharSigninResultCmd, res);
        }

        /// <summary>
        /// Takes an operating activity's reward tier (Id, Index) once its level is reached, once;
        /// the answer carries the activity's new content.
        /// </summary>
        private IEnumerable<Reply> ActivityReceive(JsonElement request)
        {
            long id = GetLong(request, "Id");
            int index = GetInt(request, "Index");
            LJOperatingActivitySingleItem tier = player.ActivityTiers(id).Items.Find(t => t.Index == index);
            if (tier == null || tier.State != 3)
            {
                yield return Refusal(ErrNothingToTake);
                yield break;
            }
            player.ActivityRewardsTaken.Add(id + "|" + index);
            List<LJGoodsInfo> goods = TasksRewards(tier.Rewards);
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            TasksGive(goods, change);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJOperatingActivityReceiveResultProtocol res = new LJOperatingActivityReceiveResultProtocol();
            res.Id = id;
            res.Index = index;
            res.GoodsInfo = goods;
            res.Changes = new LJOperatingActivityChange();
            res.Changes.Changes = new Dictionary<string, string>();
            res.Changes.Changes[id.ToString()] = JsonSerializer.Serialize(player.ActivityTiers(id));
            yield return new Reply(LJProtocolCode.LJOperatingActivityReceiveResultCmd, res);
        }

        /// <summary>
        /// A gift code of the GiftCode table gives its rewards, once a player.
        /// </summary>
        private IEnumerable<Reply> DrawGift(JsonElement request)
        {
            string code = GetString(request, "GiftCode");
            ConfigRow row = ConfigTable.Get("GiftCode").Rows.Find(r => r.Text("Code") == code);
            if (row == null || player.GiftCodesUsed.Contains(code))
            {
                yield return Refusal(ErrGiftCode);
                yield break;
            }
            player.GiftCodesUsed.Add(code);
            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            List<LJGoodsInfo> goods = TasksRewards(row.Text("Rewards"));
            TasksGive(goods, change);
            yield return new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
            LJCharDrawGiftResultProtocol res = new LJCharDrawGiftResultProtocol();
            res.GoodsInfo = goods;
            yield return new Reply(LJProtocolCode.LJCharDrawGiftResultCmd, res);
        }

        #endregion

        #region goods

        /// <summary>
        /// Rewards written "drop type|id|count", comma-separated (the activity screen's form).
        /// </summary>
        private static List<LJGoodsInfo> TasksRewards(string rewards)
        {
            List<LJGoodsInfo> goods = new List<LJGoodsInfo>();
            foreach (string entry in rewards.Split(','))
            {
                string[] parts = entry.Split('|');
                LJGoodsInfo good = new LJGoodsInfo();
                good.TypeEnum = (LJDropDownEnum)int.Parse(parts[0]);
                good.ConfigId = int.Parse(parts[1]);
                good.Num = int.Parse(parts[2]);
                goods.Add(good);
            }
            return goods;
        }

        /// <summary>
        /// A DropBag row's goods: its ShowList, "item id|drop type|count" entries.
        /// </summary>
        private static List<LJGoodsInfo> TasksDropBag(int id)
        {
            List<LJGoodsInfo> goods = new List<LJGoodsInfo>();
            ConfigRow row = ConfigTable.Get("DropBag").Row(id);
            if (row != null)
            {
                foreach (string entry in row.Text("ShowList").Split(','))
                {
                    string[] parts = entry.Split('|');
                    LJGoodsInfo good = new LJGoodsInfo();
                    good.ConfigId = int.Parse(parts[0]);
                    good.TypeEnum = (LJDropDownEnum)int.Parse(parts[1]);
                    good.Num = int.Parse(parts[2]);
                    goods.Add(good);
                }
            }
            return goods;
        }

        /// <summary>
        /// Gives the goods to the player (gold, diamonds, items into the bag) and notes the new
        /// totals and bag slots in the change the client is sent (money keys as the client reads
        /// them: 10 gold, 4 diamonds).
        /// </summary>
        private void TasksGive(List<LJGoodsInfo> goods, LJCharChangeResultProtocol change)
        {
            foreach (LJGoodsInfo good in goods)
            {
                switch (good.TypeEnum)
                {
                    case LJDropDownEnum.Gold:
                        player.Gold += good.Num;
                        break;
                    case LJDropDownEnum.Diamond:
                    case LJDropDownEnum.Diamond2:
                        player.Diamond += good.Num;
                        break;
                    case LJDropDownEnum.Item:
                    case LJDropDownEnum.Equipment:
                        LJBagItemDetailResult slot = player.AddItem(good.ConfigId, good.Num);
                        change.ChangeBags = change.ChangeBags ?? new Dictionary<string, LJBagItemDetailResult>();
                        change.ChangeBags[slot.Pos.ToString()] = slot;
                        continue;
                    default:
                        continue;
                }
                TasksMoneys(change);
            }
        }

        private void TasksMoneys(LJCharChangeResultProtocol change)
        {
            change.Moneys = change.Moneys ?? new Dictionary<string, int>();
            change.Moneys["10"] = player.Gold;
            change.Moneys["4"] = player.Diamond;
        }

        /// <summary>
        /// Takes a price, "money type|amount" (LJMoneyTypeEnum: 10 gold, 1 to 4 diamonds); false,
        /// taking nothing, when the player has too little.
        /// </summary>
        private bool TasksPay(string price, LJCharChangeResultProtocol change)
        {
            string[] parts = price.Split('|');
            LJMoneyTypeEnum type = (LJMoneyTypeEnum)int.Parse(parts[0]);
            int amount = int.Parse(parts[1]);
            if (type == LJMoneyTypeEnum.Gold && player.Gold >= amount)
            {
                player.Gold -= amount;
            }
            else if (type >= LJMoneyTypeEnum.Diamond && type <= LJMoneyTypeEnum.DiamondTotal && player.Diamond >= amount)
            {
                player.Diamond -= amount;
            }
            else
            {
                return false;
            }
            TasksMoneys(change);
            return true;
        }

        #endregion
    }
}
