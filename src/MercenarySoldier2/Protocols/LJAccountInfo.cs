namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 账号信息
    /// </summary>
    public class LJAccountInfo
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// 是否充值过
        /// </summary>
        public bool IsCharge { get; set; }

        /// <summary>
        /// 账号类型
        /// </summary>
        public LJAccountTypeEnum AccountType { get; set; }

        /// <summary>
        /// 游戏内账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// UIN
        /// </summary>
        public string Uin { get; set; }

        /// <summary>
        /// FaceBook号
        /// </summary>
        public string FacebookId { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int DeviceOSType { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// MAC地址
        /// </summary>
        public string Mac { get; set; }

        /// <summary>
        /// Apple Identifier for Advertising
        /// </summary>
        public string IDFA { get; set; }

        /// <summary>
        /// Apple Identifier for Vendor
        /// </summary>
        public string IDFV { get; set; }
    }
}
