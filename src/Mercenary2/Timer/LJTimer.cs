/*
 * Runs repeating callbacks at fixed intervals of game time, driven by one Update call per frame.
 * SetTimer and CancelTimer only stage changes in addTimerList and delTimerList, and Update applies
 * them before it checks any timer, so callbacks that add or cancel timers never change timerList
 * while it is being enumerated. ClearAllTimer instead empties every list at once and raises a flag
 * that keeps Update from firing anything until the next SetTimer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Cymevel.Mercenary2.Timer
{
    /// <summary>
    /// 游戏中的计时器
    /// </summary>
    public class LJTimer
    {
        public void Start()
        {
        }
        #region Wining
        /// <summary>
        /// 定时器唯一 Id.
        /// </summary>
        private int TimerId = 0;

        /// <summary>
        /// Stays true after ClearAllTimer until the next SetTimer, and while it is true each Update
        /// only empties the lists.
        /// </summary>
        private bool isClearAllTimer = false;

        /// <summary>
        /// Raised by every ClearAllTimer, so Update can tell that a clear happened during its loop
        /// even if a SetTimer in a callback has since reset the flag.
        /// </summary>
        private int clearAllCount = 0;

        /// <summary>
        /// 定时器的列表.
        /// </summary>
        private Dictionary<int, GameTimer> timerList = new Dictionary<int, GameTimer>();

        /// <summary>
        /// 要删除定时器的列表.
        /// </summary>
        private List<int> delTimerList = new List<int>();

        /// <summary>
        /// 要增加的定时器.
        /// </summary>
        private Dictionary<int, GameTimer> addTimerList = new Dictionary<int, GameTimer>();

        /// <summary>
        /// 帧更新函数.
        /// </summary>
        public void Update()
        {
            if (isClearAllTimer)
            {
                addTimerList.Clear();
                delTimerList.Clear();
                timerList.Clear();
                return;
            }
            // 先加入新添加的定时器.
            foreach (var timer in addTimerList)
            {
                timerList.Add(timer.Key, timer.Value);
            }
            addTimerList.Clear();

            // 并从列表中删除已删除的定时器.
            if (delTimerList.Count != 0)
            {
                for (int i = 0; i < delTimerList.Count; ++i)
                {
                    int id = delTimerList[i];
                    // A timer cancelled during a callback stays in timerList for the rest of that
                    // pass and can still fire there. It is removed here on the next Update.
                    if (timerList.ContainsKey(id)) { timerList.Remove(id); }
                }
                delTimerList.Clear();
            }
            if (timerList.Count == 0)
            {
                return;
            }

            // 检查定时器是否触发，并且只触发已经在列表中的定时器
            var enumerator = timerList.GetEnumerator();
            int clearAllCountAtStart = clearAllCount;
            // Rechecking the flag and the clear count stops the loop if a listener clears all timers mid-frame.
            while (!isClearAllTimer && clearAllCount == clearAllCountAtStart && enumerator.MoveNext())
            {
                var timer = enumerator.Current.Value;

                // Fires at most once per pass, after at least Step seconds of Time.time, then
                // counts again from the current time, so missed intervals are not caught up. With
                // Step 1, LastTime 10 and Time.time 12.5, it fires once and sets LastTime to 12.5.
                // Timers with no listener never fire but stay listed.
                if (Time.time - timer.LastTime >= timer.Step && timer.Listener != null)
                {
                    timer.Listener(timer);
                    timer.LastTime = Time.time;
                }
            }
        }
        /// <summary>
        /// 设置计时器.
        /// </summary>
        /// <returns>返回定时器Id.</returns>
        /// <param name="step">Step.</param>
        /// <param name="listener">Listener.</param>
        public int SetTimer(float step, TimerListener listener)
        {
            GameTimer timer = new GameTimer();
            // Ids count up from 0 for each LJTimer and are not reused. Because LastTime starts at
            // the current time, a new timer first waits a full Step.
            timer.Id = TimerId++;
            timer.LastTime = Time.time;
            timer.Listener = listener;
            timer.Step = step;

            addTimerList.Add(timer.Id, timer);

            this.isClearAllTimer = false;
            return timer.Id;
        }

        /// <summary>
        /// 撤消定时器.
        /// </summary>
        /// <param name="id">Identifier.</param>
        protected void CancelTimer(int id)
        {
            if (timerList.ContainsKey(id) && !delTimerList.Contains(id))
            {
                delTimerList.Add(id);
            }
            else if (addTimerList.ContainsKey(id))
            {
                addTimerList.Remove(id);
            }
        }

        /// <summary>
        ///clear All Timer
        /// </summary>
        protected void ClearAllTimer()
        {
            this.isClearAllTimer = true;
            clearAllCount++;

            addTimerList.Clear();
            delTimerList.Clear();
            timerList.Clear();

        }
        #endregion
    }
}
