// Stand-in for the game's server: the player's part for tasks, sign-in, activities and boxes:
// what the player did that tasks count, the awards, activity rewards and gift codes taken, and
// the goods of a box draw that wait in their boxes to be taken.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cymevel.MercenarySoldier2.Protocols;
using Socket.Client;

namespace GameServer
{
    public partial class Player
    {
        // what the player did, by task event type: all told (main tasks) and today (daily tasks)
        public Dictionary<int, int> TasksDone = new Dictionary<int, int>();
        public Dictionary<int, int> TasksDoneToday = new Dictionary<int, int>();
        public DateTime TasksDay = DateTime.Today;
        public List<int> MainTasksAwarded = new List<int>();
        public List<int> DailyTasksAwarded = new List<int>();

        // a ten-box draw's goods, each waiting in its box until taken (null: none waiting)
        public List<LJGoodsInfo> BoxGoods;
        public LJBoxTypeEnum BoxGoodsType;
        public List<int> BoxGoodsTaken = new List<int>();
        // the gold box's next free draw
        public DateTime GoldBoxFreeTime = DateTime.Today.AddDays(1);
        // the day signed twice (a VIP's double sign-in)
        public int SigninDouble = 0;
        // the operating activities' reward tiers taken, as "activity id|tier index"
        public List<string> ActivityRewardsTaken = new List<string>();
        // the gift codes taken
        public List<string> GiftCodesUsed = new List<string>();

        /// <summary>
        /// Something the tasks count was done (a PVE battle fought, a box drawn): the progress of
        /// the tasks of that event goes to the player's client as a character change.
        /// </summary>
        public void TaskEvent(LJTaskEventTypeEnum type, int count)
        {
            NewTasksDay();
            int done;
            TasksDone.TryGetValue((int)type, out done);
            TasksDone[(int)type] = done + count;
            TasksDoneToday.TryGetValue((int)type, out done);
            TasksDoneToday[(int)type] = done + count;

            LJCharChangeResultProtocol change = new LJCharChangeResultProtocol();
            change.MasterTaskChanges = TaskChanges("TaskMain", false, type);
            change.DailyTaskChanges = TaskChanges("TaskDaily", true, type);
            if (Session != null)
            {
                Reply reply = new Reply(LJProtocolCode.LJCharChangeResultCmd, change);
                Session.Send(new Message(reply.Code, reply.Body));
            }
        }

        private Dictionary<string, LJTaskInfo> TaskChanges(string table, bool daily, LJTaskEventTypeEnum type)
        {
            Dictionary<string, LJTaskInfo> changes = new Dictionary<string, LJTaskInfo>();
            foreach (ConfigRow row in ConfigTable.Get(table).Rows)
            {
                if (row.Int("EventType") == (int)type)
                {
                    changes[row.Text("Id")] = Tasks(table, daily).Find(t => t.TaskId == row.Int("Id"));
                }
            }
            return changes;
        }

        /// <summary>
        /// Every task of the table (TaskMain, TaskDaily) with the player's progress on it.
        /// </summary>
        public List<LJTaskInfo> Tasks(string table, bool daily)
        {
            List<LJTaskInfo> tasks = new List<LJTaskInfo>();
            foreach (ConfigRow row in ConfigTable.Get(table).Rows)
            {
                LJTaskInfo task = new LJTaskInfo();
                task.TaskId = row.Int("Id");
                task.CurrentValue = TaskProgress(row.Int("EventType"), daily);
                task.IsComplete = task.CurrentValue >= row.Int("CompleteValue");
                task.IsAward = (daily ? DailyTasksAwarded : MainTasksAwarded).Contains(task.TaskId);
                tasks.Add(task);
            }
            return tasks;
        }

        /// <summary>
        /// A task's progress: the team level for a level task, else how often its event was done
        /// (today, for a daily task).
        /// </summary>
        private int TaskProgress(int eventType, bool daily)
        {
            if (eventType == (int)LJTaskEventTypeEnum.CharLevelUp)
            {
                return Level;
            }
            NewTasksDay();
            int done;
            (daily ? TasksDoneToday : TasksDone).TryGetValue(eventType, out done);
            return done;
        }

        /// <summary>
        /// A new day starts the daily tasks over.
        /// </summary>
        private void NewTasksDay()
        {
            if (TasksDay != DateTime.Today)
            {
                TasksDay = DateTime.Today;
                TasksDoneToday.Clear();
                DailyTasksAwarded.Clear();
            }
        }

        /// <summary>
        /// The operating activities of the OperatingActivity table, each tier's state in its content
        /// as the activity screen reads it: 1 taken, 2 its level not reached, 3 to be taken.
        /// </summary>
        public List<LJOperatingActivity> OperatingActivities()
        {
            List<LJOperatingActivity> activities = new List<LJOperatingActivity>();
            foreach (ConfigRow row in ConfigTable.Get("OperatingActivity").Rows)
            {
                if (activities.Exists(a => a.Id == row.Int("ActivityId")))
                {
                    continue;
                }
                LJOperatingActivity activity = new LJOperatingActivity();
                activity.Id = row.Int("ActivityId");
                activity.TypeEnum = (LJOperatingActivityTypeEnum)row.Int("Type");
                activity.OrderId = row.Int("OrderId");
                activity.Title = row.Text("Title");
                activity.BeginTime = DateTime.Today;
                if (activity.TypeEnum == LJOperatingActivityTypeEnum.Rechage)
                {
                    // sells its VipPay goods at their price; a purchase answers unpaid, so it stays to be bought (2)
                    ConfigRow pay = ConfigTable.Get("VipPay").Row(row.Int("Value"));
                    LJOperatingActivityRecharge recharge = new LJOperatingActivityRecharge();
                    recharge.GoodId = pay.Text("GoodId");
                    recharge.USD = pay.Int("DollarNum");
                    recharge.Content = activity.Title;
                    recharge.Rewards = row.Text("Rewards");
                    recharge.State = 2;
                    activity.Content = JsonSerializer.Serialize(recharge);
                    activities.Add(activity);
                    continue;
                }
                LJOperatingActivitySingleList tiers = ActivityTiers(activity.Id);
                activity.Content = JsonSerializer.Serialize(tiers);
                activity.ShowRedDot = tiers.Items.Exists(t => t.State == 3);
                activities.Add(activity);
            }
            return activities;
        }

        public LJOperatingActivitySingleList ActivityTiers(long activityId)
        {
            LJOperatingActivitySingleList tiers = new LJOperatingActivitySingleList();
            tiers.Items = new List<LJOperatingActivitySingleItem>();
            foreach (ConfigRow row in ConfigTable.Get("OperatingActivity").Rows)
            {
                if (row.Int("ActivityId") != activityId)
                {
                    continue;
                }
                LJOperatingActivitySingleItem tier = new LJOperatingActivitySingleItem();
                tier.Index = row.Int("Index");
                tier.Value = row.Int("Value");
                tier.Rewards = row.Text("Rewards");
                int level = row.Int("Type") == (int)LJOperatingActivityTypeEnum.Vip ? (int)VipLevel : Level;
                tier.State = ActivityRewardsTaken.Contains(activityId + "|" + tier.Index) ? 1 : level >= tier.Value ? 3 : 2;
                tiers.Items.Add(tier);
            }
            return tiers;
        }
    }
}
