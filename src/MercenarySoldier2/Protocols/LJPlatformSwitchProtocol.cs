#region Using derectives

using System;

#endregion Using derectives

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 登录后告知账号被踢协议
    /// </summary>
    public class LJKickByManagerProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 提示消息（不需要弹出，直接显示在界面提示处）
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// 生成平台切换码返回
    /// </summary>
    public class LJGeneratePlatformSwitchCodeResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 切换码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 失效时间
        /// </summary>
        public DateTime ExpireTime { get; set; }
    }

    /// <summary>
    /// The Serializable attribute does not reach Unity's own serializer (JsonUtility, the
    /// inspector), which skips properties. These auto-properties only round-trip through
    /// serializers that read properties or their backing fields.
    /// </summary>
    [Serializable]
    public class LJPlatformSwitchInfo
    {
        /// <summary>
        /// 账号ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// This is the one member here without a description. It is an int, while the account ID
        /// above is a long.
        /// </summary>
        public int ServerId { get; set; }

        /// <summary>
        /// 平台切换码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 切换码失效时间
        /// </summary>
        public DateTime ExpireTime { get; set; }
    }


}
