using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 平台切换
    /// </summary>
    public class LJPlatformSwitchProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 账号code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 渠道ID
        /// </summary>
        public string ChannelId { get; set; }

        /// <summary>
        /// 登录的key
        /// </summary>
        public string LoginKey { get; set; }
    }

    /// <summary>
    /// 平台切换
    /// </summary>
    public class LJPlatformSwitchQueryProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 账号类型
        /// </summary>
        public LJAccountTypeEnum AccountType { get; set; }

        /// <summary>
        /// 要切换的平台账号
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 渠道
        /// </summary>
        public string ChannelId { get; set; }
    }


    /// <summary>
    /// 下载资源并且刷新
    /// </summary>
    public class LJCharUpdateFileProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LJCharUpdateFileProtocol()
        {
            // Numeric fields start at -1 so that "not reported" differs from a real 0, which
            // default initialisation would give.
            NetSpeed = -1;
            PreUpdateFileNum = -1;
            ErrorFileNum = -1;
            // State is a short set to -1, so the cast is implicit. Version stays null and both
            // flags stay false until they are assigned.
            State = -1;
        }
        /// <summary>
        /// 状态
        /// </summary>
        public short State { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public String Version { get; set; }

        /// <summary>
        /// 网速
        /// </summary>
        public float NetSpeed { get; set; }

        /// <summary>
        /// 预下载的数量
        /// </summary>
        public int PreUpdateFileNum { get; set; }

        /// <summary>
        /// 是否预下载时间
        /// </summary>
        public bool PreUpdateTime { get; set; }

        /// <summary>
        ///是否更新后台时间
        /// </summary>
        public bool UpdateAfterTime { get; set; }

        /// <summary>
        /// 选择资源更新的错误类型
        /// </summary>
        public int ErrorFileNum { get; set; }
        

    }
}
