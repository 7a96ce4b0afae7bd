/*
 * Base countdown timer. SetTimeParam stores a deadline, and Start restarts the timer only when
 * IsOver is already true. While IsOver is false, OnUpdate calls UpdateCB with false at most once
 * per deltaTime seconds. Once the deadline has passed, it calls UpdateCB with true.
 */
using System;

namespace Cymevel.Mercenary2
{
    public class LJUICDTime
    {
        /// <summary>
        /// update 回调函数
        /// </summary>
        /// <param name="obj"></param>
        public delegate void CDTimeUpdateCallBack(object obj);

        public CDTimeUpdateCallBack UpdateCB;

        protected DateTime lastTime;
        public bool IsOver { get; set; }
        protected DateTime deadLineTime;
        /// <summary>
        /// Minimum number of seconds between tick callbacks.
        /// </summary>
        protected float deltaTime = 1;
        
        public object UserData { get; set; }

        public LJUICDTime()
        {
            
        }
        

        /// <summary>
        /// 设置截止时间
        /// </summary>
        /// <param name="time"></param>
        public void SetTimeParam(DateTime time)
        {
            deadLineTime = time;
        } 

        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            // A new instance has IsOver false, so Start does nothing until IsOver is set true.
            if (!IsOver)
            {
                return;
            }
            IsOver = false;
            lastTime = LJTime.ServerTime;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public virtual void OnUpdate()
        {
            if (IsOver )
            {
                return;
            } 
            TimeSpan span = deadLineTime - LJTime.ServerTime;
            if (span < TimeSpan.Zero)
            {
                if (UpdateCB != null)
                {
                    // IsOver is not set here, so every later update repeats the callback with true
                    // until something else sets IsOver.
                    UpdateCB.Invoke(true);
                }
                return;
            } 
            if ((LJTime.ServerTime - lastTime).TotalSeconds > deltaTime)
            {
                if (UpdateCB != null)
                {
                    UpdateCB.Invoke(false);
                } 
                // Reset only after a tick callback, so ticks are spaced by at least deltaTime.
                lastTime = LJTime.ServerTime;
            }
        }
    } 
}
