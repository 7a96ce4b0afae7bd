namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 请求活动信息列表协议
    /// </summary>
    public class LJActivityInfosProtocol : LJClientSendProtocolBase { }

    /// <summary>
    /// 进入活动副本协议
    /// </summary>
    public class LJActivityFightPrepareProtocol : LJFightPrepareBase
    {
        /// <summary>
        /// 活动类型
        /// eg：探险 远征 竞技场...
        /// </summary>
        public int ActivityType { get; set; }

        /// <summary>
        /// 活动难度
        /// eg： 1 2 3
        /// </summary>
        public int HardLevel { get; set; }
    }

    /// <summary>
    /// 活动副本结束协议
    /// </summary>
    public class LJActivityFightEndProtocol : LJFighteEndBase
    {
        /// <summary>
        /// 活动类型
        /// eg：探险 远征 竞技场...
        /// </summary>
        public int ActivityType { get; set; }

        /// <summary>
        /// 活动难度
        /// eg： 1 2 3
        /// </summary>
        public int HardLevel { get; set; }
    }
}
