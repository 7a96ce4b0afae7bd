/*
 * Keeps two kinds of daily task in step with the server clock and the player's month cards. The
 * constructor asks for the daily task config, the player's base data and the task data.
 * OnDataQuery stores each one and, once all three are held, runs CheckRed. OnUpdate repeats
 * CheckRed about every ten seconds of server time. CheckRed changes no task itself: when a task's
 * state should change, it posts a task change result to the task data.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2
{
    public class LJUICDDailyTaskTime : LJUICDTime
    {
        private LJDtTaskDailyCfg cfgTask;
        private LJDtTask task;
        private LJDtPlayerMe playerMe;
        /// <summary>
        /// Server time of the last check. MinValue makes the first OnUpdate check at once.
        /// </summary>
        private DateTime oldTime = DateTime.MinValue;
        private DateTime newTime = DateTime.MinValue;

        public LJUICDDailyTaskTime()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(
                        LJDataGlobal.IdDtCfgTaskDaily,
                        OnDataQuery, new LJDtTask.QPTaskDailyInfo()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                   new LJMsgDtQuery(
                       LJDataGlobal.IdDtPlayerMe,
                       OnDataQuery, new LJDtPlayer.QPBase()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(
                    LJDataGlobal.IdDtTask,
                    OnDataQuery, new LJData.QPAll()));
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtTaskDailyCfg)
            {
                cfgTask = data as LJDtTaskDailyCfg;
            }
            else if (data is LJDtTask)
            {
                task = data as LJDtTask;
            }
            else if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (cfgTask != null && task != null && playerMe != null)
            {
                CheckRed();
            }
        }
        
        public override void OnUpdate()
        {
            newTime = LJTime.ServerTime;
            // Checks at most once per ten seconds. For example, after a check at 10:00:00 the next
            // one happens on the first tick after 10:00:10. The timestamp moves on even while data
            // is still missing.
            if ((newTime - oldTime).TotalSeconds > 10)
            {
                if (cfgTask != null && task != null && playerMe != null)
                {
                    CheckRed();
                }
                oldTime = LJTime.ServerTime;
            }
        }

        /// <summary>
        /// Walks every daily task the player holds and compares its state with what its config says
        /// it should be now. Tasks without a config tab, or with other event types, are left alone.
        /// </summary>
        private void CheckRed()
        {
            foreach (var t in task.TaskDailyInfos)
            {
                var cfg = cfgTask.GetTab(t.TaskId) as LJDtTaskDailyTab;
                // EventType 100 marks a task complete while the server hour lies in the window
                // given by Parameters, and undoes that outside the window.
                if (cfg != null && cfg.EventType == 100)//每日B2
                {
                    if (cfg.Parameters == null || cfg.Parameters.Length == 0)
                    {
                        continue;
                    }
                    // Parameters must be two comma-separated hours. Any other count skips the
                    // task, and a part that is not a number makes int.Parse throw.
                    var ps = cfg.Parameters.Split(new char[]{','});
                    if(ps.Length != 2)
                    {
                        continue;
                    }
                    int hour = LJTime.ServerTime.Hour;
                    int stime = int.Parse(ps[0]);
                    int etime = int.Parse(ps[1]);
                    // Start is inclusive and end is exclusive. For example, "12,14" covers 12:00
                    // through 13:59 server time.
                    if (hour >= stime && hour < etime)
                    { 
                        if (!t.IsAward && !t.IsComplete)
                        {
                            // The change marks the task complete, keeps its award flag and sets
                            // its progress value to 0. The dictionary is keyed by the task id as
                            // text.
                            var result = new LJDtTask.OPTaskDailyMonitorRes();
                            result.TaskChanges = new Dictionary<string,LJTaskInfo>();
                            var tt = new LJTaskInfo();
                            tt.TaskId = t.TaskId;
                            tt.IsComplete = true;
                            tt.IsAward = t.IsAward;
                            tt.CurrentValue = 0;
                            result.TaskChanges.Add(t.TaskId.ToString(),tt);
                            LJGame.Instance.SendMessage(
                                this, MsgTarget.Data, 
                                new LJMsgDtOpSetChangeResult(
                                    LJDataGlobal.IdDtTask, result));
                        }
                    }
                    if (hour < stime || hour >= etime)
                    {
                        // Outside the window a completed task is set back to not complete, whether
                        // or not it was awarded.
                        if (t.IsComplete)
                        {
                            var result = new LJDtTask.OPTaskDailyMonitorRes();
                            result.TaskChanges = new Dictionary<string, LJTaskInfo>();
                            var tt = new LJTaskInfo();
                            tt.TaskId = t.TaskId;
                            tt.IsComplete = false;
                            tt.IsAward = t.IsAward;
                            tt.CurrentValue = 0;
                            result.TaskChanges.Add(t.TaskId.ToString(), tt);
                            LJGame.Instance.SendMessage(
                                this, MsgTarget.Data,
                                new LJMsgDtOpSetChangeResult(
                                    LJDataGlobal.IdDtTask, result));
                        }
                    }
                }
                else if (cfg != null && cfg.EventType == 101)//月卡
                {
                    // EventType 101 completes a task once the player holds any month card. Nothing
                    // here reverts it.
                    if (playerMe.MonthCards > 0 && !t.IsComplete)
                    {
                        var result = new LJDtTask.OPTaskDailyMonitorRes();
                        result.TaskChanges = new Dictionary<string, LJTaskInfo>();
                        var tt = new LJTaskInfo();
                        tt.TaskId = t.TaskId;
                        tt.IsComplete = true;
                        tt.IsAward = t.IsAward;
                        tt.CurrentValue = 0;
                        result.TaskChanges.Add(t.TaskId.ToString(), tt);
                        LJGame.Instance.SendMessage(
                            this, MsgTarget.Data,
                            new LJMsgDtOpSetChangeResult(
                                    LJDataGlobal.IdDtTask, result));
                    }
                }

            }
        }
    }
}
