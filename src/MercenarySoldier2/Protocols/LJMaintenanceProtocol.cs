using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 请求游戏总体维护信息返回
    /// </summary>
    public class LJMaintenanceTimeResultProtocol:LJClientReicveProtocolBase
    {
        /// <summary>
        /// 维护信息
        /// </summary>
        public LJMaintenanceTime MaintenanceTime { get; set; }
    }

    /// <summary>
    /// 维护时间
    /// </summary>
    public class LJMaintenanceTime
    {
        /// <summary>
        /// 维护截止时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}
