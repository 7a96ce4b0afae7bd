/*
 * Carries the replies to logging in: the account login result with its CharId, and the platform
 * login result, which has no fields. LJCaldalioCharInfo describes one character under a platform
 * account by Guid and Level; it is a plain data class, not a reply.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 登陆结果
    /// </summary>
    public class LJClientLoginResultProtocol : LJClientReicveProtocolBase
    {
        public LJClientLoginResultProtocol()
        {
        }

        /// <summary>
        /// A string id, null until the reply fills it.
        /// </summary>
        public string CharId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 平台账号下的角色信息
    /// </summary>
    public class LJCaldalioCharInfo
    {
        public LJCaldalioCharInfo()
        {
        }

        /// <summary>
        /// 角色登陆用的Guid
        /// </summary>
        public string Guid
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 平台登陆结果: 收到即平台登陆完成, 之后再用账号登陆
    /// </summary>
    public class LJCaldalioClientLoginResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// No fields, so only the arrival of this reply carries meaning.
        /// </summary>
        public LJCaldalioClientLoginResultProtocol()
        {
        }
    }
}
