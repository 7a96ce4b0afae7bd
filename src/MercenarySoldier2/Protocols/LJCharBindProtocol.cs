namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 绑定账号
    /// </summary>
    public class LJCharBindProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 账号类型
        /// </summary>
        public LJAccountTypeEnum AccountType { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }
    }
}
