/*
 * Declares the request and result types for platform switching. Each request type pairs with a
 * Res-suffixed type of the same stem, whose Res holds the server reply.
 */
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 切换平台数据: 查询可切换的账号, 生成切换码, 用切换码切换; 服务器的回应交给变化处理器.
    /// </summary>
    public abstract class LJDtSwitchPlatform : LJData
    {
        /// <summary>
        /// Carries no fields of its own.
        /// </summary>
        public class QPBase : LJDtQueryParam
        {
        }

        /// <summary>
        /// 用切换码切换平台
        /// </summary>
        public class OPSwitchPlatform : LJDtOperationParam
        {
            /// <summary>
            /// This is the only field on any request here; the query and get-code requests send
            /// nothing.
            /// </summary>
            public string code;
        }

        public class OPSwitchPlatformRes : LJDtOperationParam
        {
            public LJNetResSwitchPlatform Res { get; set; }
        }

        /// <summary>
        /// 查询切换码对应的账号
        /// </summary>
        public class OPSwitchPlatformQuery : LJDtOperationParam
        {
        }

        public class OPSwitchPlatformQueryRes : LJDtOperationParam
        {
            public LJNetResSwitchPlatformQuery Res { get; set; }
        }

        /// <summary>
        /// 生成切换码
        /// </summary>
        public class OPSwitchPlatformGetCode : LJDtOperationParam
        {
        }

        public class OPSwitchPlatformGetCodeRes : LJDtOperationParam
        {
            public LJNetResSwitchPlatformGetCode Res { get; set; }
        }
    }
}
