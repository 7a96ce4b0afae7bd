namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 平台切换返回
    /// </summary>
    public class LJPlatformSwitchResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 错误码（0为成功）
        /// </summary>
        public int ErrorCode { get; set; }
    }
}
