/*
 * Tracks the cooldown and red badge of one daily fight for the UI, chosen by Type. The constructor
 * asks the data layer for the player's daily fights and for the activity mission config, and
 * registers for player changes. The answers may come in either order, so UpdateData runs only once
 * both are held. UpdateData fills the tries left, next free time, reset time and open flag, and
 * OnUpdate reads these each tick to drive the countdown, the badge and the callback. When the
 * fight is over or closed, OnUpdate watches the reset manager and asks once for refreshed fight
 * data; that answer comes back through OnDataQuery, which clears the one-shot flag.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using System;

namespace Cymevel.Mercenary2
{
    public class LJUICDActivityTime : LJUICDTime
    {
        /// <summary>
        /// Config and player data as last delivered. UpdateData reads the config tab for the
        /// player's fight, so both must be set before it runs.
        /// </summary>
        private LJDtActivityMissionCfg aCfg;
        private LJDtPlayerMe pdt;

        #region 属性
        public Data.LJDtEveryDayFight.FightType Type { get; set; }

        public bool IsOpen { get; set; }

        public bool IsNotice { get; set; }

        /// <summary>
        /// Tries left today, worked out in UpdateData. Zero ends the countdown in OnUpdate.
        /// </summary>
        private byte LeftTimes { get; set; }

        private DateTime NextFreeTime { get; set; }

        private DateTime? NextResetTime { get; set; }

        /// <summary>
        /// Set after a refresh query is sent, so OnUpdate sends only one per reset. UpdateData
        /// clears it when the new data arrives.
        /// </summary>
        private bool IsSendFresh { get; set; }

        #endregion

        public LJUICDActivityTime()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(
                    LJDataGlobal.IdDtPlayerMe,
                    OnDataQuery, 
                    new LJDtPlayerMe.QPGetEveryDayFight()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(
                    LJDataGlobal.IdDtPlayerMe,
                    OnDataChange));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                 new LJMsgDtQuery(
                     LJDataGlobal.IdDtCfgActivityMission,
                     OnDataQuery,
                     new LJData.QPAll()));
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                pdt = (LJDtPlayerMe)data;
            }
            else if (data is LJDtActivityMissionCfg)
            {
                aCfg = (LJDtActivityMissionCfg)data;
            }
            // Until both halves are held there is nothing to work out, so whichever answer arrives
            // second triggers UpdateData.
            if (pdt == null || aCfg == null) return;
            UpdateData(pdt);
        }

        private void SetActivityNotice(bool flag)
        {
            // Only a change is passed on to LJUIDataMain, so calling this every tick does not send
            // the same badge state again.
            if (IsNotice != flag)
            {
                IsNotice = flag;
                // The badges of the daily fights run from ExpFight in the order of the fight types,
                // which start at 1. So fight type value 2 uses the badge one entry after ExpFight.
                var index = (byte)LJUIDataMain.NoticeType.ExpFight - 1 + Type;
                LJUIDataMain.Instance.SetNoticeType((LJUIDataMain.NoticeType)index, IsNotice);
            }
        }

        public override void OnUpdate()
        {
            if (!IsOver && IsOpen)
            {
                if (LeftTimes != 0)
                {
                    TimeSpan timeSpan = NextFreeTime - LJTime.ServerTime;
                    // A negative gap means the cooldown has passed. For example, free at 12:00:00
                    // with server time 12:00:05 gives -5 s, so the badge goes on and UpdateCB is
                    // told true instead of counting down.
                    if (timeSpan < TimeSpan.Zero)
                    {
                        SetActivityNotice(true);
                        if(UpdateCB != null)
                        {
                            UpdateCB(true);
                        }
                    }
                    else
                    {
                        SetActivityNotice(false);
                        base.OnUpdate();
                    }
                }
                else
                {
                    // With no tries left the timer is marked over, so later ticks fall through to
                    // the reset branch.
                    IsOver = true;
                    SetActivityNotice(false);
                } 
            }
            else if (NextResetTime != null)
            {
                // This runs when the fight is over or closed and a reset time is known. The query
                // is marked Refresh and its answer goes back through OnDataQuery.
                var state=LJResetManager.Instance.GetState(LJResetManager.ResetType.ActivityFight);
                if (state && !IsSendFresh)
                {
                    var result = new LJDtPlayerMe.QPGetEveryDayFight();
                    result.Refresh = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                new LJMsgDtQuery(
                                    LJDataGlobal.IdDtPlayerMe,
                                    OnDataQuery,
                                    result));
                    IsSendFresh = true;
                }
            }
        }

        private void OnDataChange(LJData data,System.Collections.Generic.List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                var playerMe = (LJDtPlayerMe)data;
                // Each end notice in the batch triggers its own UpdateData.
                foreach (var op in changeParams)
                {
                    if (op is LJDtPlayerMe.OPActivityFightEndNotice)
                    {
                        UpdateData(playerMe);
                    }
                }
            }
        }

        private void UpdateData(LJDtPlayerMe pdt)
        {
            // Only the fight whose type matches Type is used. If the player has none, nothing
            // changes.
            var task = pdt.EveryDayFights.Find(fight => { return fight.Type == Type; });
            if (task != null)
            {
                var cfg = aCfg.GetTab((byte)task.Type) as LJDtActivityMissionTab;
                bool isLevel = true;
                // Each entry overwrites isLevel, so the last entry of MissionOpen1 decides, and
                // the player's level must be strictly above that entry's first value. With no
                // entries the level check passes.
                foreach (var tms in cfg.MissionOpen1)
                {
                    if (tms.Value[0] < pdt.Level)
                    {
                        isLevel = true;
                    }
                    else
                    {
                        isLevel = false;
                    }
                }
                // The daily limit is looked up by VIP level and reduced by the tries used. For
                // example, a limit of 5 with 2 used gives 3. The result is cast to byte, so it
                // must stay within 0 to 255.
                LeftTimes = (byte)(cfg.DailyLimit[(byte)pdt.VipLevel] - task.UsedTimes);
                NextFreeTime = task.CoolDownTime;
                NextResetTime = task.ResetTime;
                if (task.IsOpenTime && isLevel)
                {
                    IsOpen = true;
                }
                else
                {
                    IsOpen = false;
                }
                // New data restarts the countdown and lets a later reset trigger another refresh.
                IsOver = false;
                IsSendFresh = false;
            }
        }
    }
}
