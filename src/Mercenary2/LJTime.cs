/*
 * Keeps a real-time delta for each frame and an estimate of server time, all in static state.
 * Start seeds both. Update must run once per frame for RealDelta to cover a single frame, and
 * SetServerTime re-anchors the server clock whenever a server time arrives.
 */
using System;
using UnityEngine;

namespace Cymevel.Mercenary2
{
    public static class LJTime
    {
        public static float RealTime { get { return UnityEngine.Time.realtimeSinceStartup; } }

        private static bool isPlaying = UnityEngine.Application.isPlaying;

        private static float lastRealTime;

        private static float realDelta;

        private static DateTime lastServerTime;

        public static float RealDelta { get { return realDelta; } }

        public static void Start()
        {
            lastRealTime = UnityEngine.Time.realtimeSinceStartup;
            realDelta = 0f;
            // Until SetServerTime is called, ServerTime is the local clock at Start plus the real
            // time elapsed since then.
            lastServerTime = DateTime.Now;
            lastServerRealTime = UnityEngine.Time.realtimeSinceStartup;
        }

        public static void Update()
        {
            // Measures from the previous Update or Start. If neither has run, lastRealTime is 0
            // and the first delta is the whole time since startup.
            realDelta = UnityEngine.Time.realtimeSinceStartup - lastRealTime;
            lastRealTime = UnityEngine.Time.realtimeSinceStartup;
        }

        #region 用于性能分析时，计算与服务器对账的时间
        /// <summary>
        /// 最后一次先后器的包发送时刻
        /// </summary>
        /// <value>The last server real time.</value>
        public static float lastServerRealTime { get; private set; }

        /// <summary>
        ///  设置服务器时间
        ///  收到服务器时间包之后这个也需要时刻进行设置
        /// </summary>
        /// <param name="serverTime">Server time.</param>
        public static void SetServerTime(DateTime serverTime)
        {
            lastServerTime = serverTime;
            lastServerRealTime = UnityEngine.Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 计算出服务器时乱
        /// 使用本地收到上一次服务器时间的时间差来计算
        /// </summary>
        /// <value>The server time.</value>
        public static DateTime ServerTime
        {
            get
            {
                // Adds the real seconds elapsed since the last anchor: a time set at 12:00:00 and
                // read 30.5 s later gives 12:00:30.5.
                return lastServerTime + TimeSpan.FromSeconds(UnityEngine.Time.realtimeSinceStartup - lastServerRealTime);
            }
        }
        #endregion
    }
}
