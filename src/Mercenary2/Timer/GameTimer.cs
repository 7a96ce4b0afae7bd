namespace Cymevel.Mercenary2.Timer {
    /// <summary>
    /// One interval timer record owned by LJTimer.
    /// </summary>
    public class GameTimer {
        public GameTimer() { }

        /// <summary>
        /// 定时器 Id.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        /// 定时步长.
        /// </summary>
        /// <value>The step.</value>
        public float Step { get; set; }

        /// <summary>
        /// 上一次定时器触发的时间.
        /// </summary>
        /// <value>The last time.</value>
        public float LastTime { get; set; }

        /// <summary>
        /// 定时器回调.
        /// </summary>
        /// <value>The listener.</value>
        public TimerListener Listener { get; set; }
    }
}
