/*
 * Declares the login-side state, namely the connection state, the logged-in character id and the
 * server time, along with the parameter classes for connecting, disconnecting, account or channel
 * login, time checks and account binding. ConnectState has a public setter, while only derived
 * classes can set CharId and ServerTime. Query classes carry request inputs, and each OP class
 * ending in Res carries one server reply in Res.
 */
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 登陆数据: 与服务器的连接, 账号登陆, 服务器时间和账号绑定.
    /// </summary>
    public abstract class LJDtLogin : LJData
    {
        #region Properties
        /// <summary>
        /// 连接状态, 连接查询的结果
        /// </summary>
        public ConnectStateEnum ConnectState { get; set; }

        /// <summary>
        /// 登陆后的角色Id
        /// </summary>
        public string CharId { get; protected set; }

        /// <summary>
        /// 服务器时间, DateTime 的二进制形式(DateTime.ToBinary)
        /// </summary>
        public long ServerTime { get; protected set; }
        #endregion

        #region 查询参数
        /// <summary>
        /// 连接服务器
        /// </summary>
        public class QPConnectState : LJDtQueryParam
        {
            /// <summary>
            /// Address, port and server id travel together in one query; none of them has a default
            /// beyond null or 0.
            /// </summary>
            public string ServerIp { get; set; }
            public int ServerPort { get; set; }
            public int ServerId { get; set; }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public class QPDisConnect : LJDtQueryParam
        {
        }

        /// <summary>
        /// 账号登陆
        /// </summary>
        public class QPLoginResult : LJDtQueryParam
        {
            public string Account { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// 渠道登陆
        /// </summary>
        public class QPGusoLogin : LJDtQueryParam
        {
            public string LoginKey { get; set; }
            public string ChannelId { get; set; }
        }

        /// <summary>
        /// 查询服务器时间, ClientTime 为发送时的本地时间
        /// </summary>
        public class QPCheckServerTime : LJDtQueryParam
        {
            public long ClientTime { get; set; }
        }
        #endregion

        #region 操作参数
        public class OPLoginResultRes : LJDtOperationParam
        {
            public LJNetResLogin Res { get; set; }
        }

        public class OPCaldalioLoginRes : LJDtOperationParam
        {
            public LJNetResCaldalioLogin Res { get; set; }
        }

        /// <summary>
        /// Read ServerTime with DateTime.FromBinary, the inverse of ToBinary, which restores both
        /// the ticks and the Kind.
        /// </summary>
        public class OPCheckServerTimeRes : LJDtOperationParam
        {
            public LJNetResServerTime Res { get; set; }
        }

        /// <summary>
        /// 绑定账号
        /// </summary>
        public class OPBindAccount : LJDtOperationParam
        {
            /// <summary>
            /// Account is the identifier to bind and AccountType says which kind it is; the reply
            /// comes back as OPBindAccountRes.
            /// </summary>
            public string Account { get; set; }
            public LJAccountTypeEnum AccountType { get; set; }
        }

        public class OPBindAccountRes : LJDtOperationParam
        {
            public LJNetResCharBind Res { get; set; }
        }
        #endregion
    }
}
