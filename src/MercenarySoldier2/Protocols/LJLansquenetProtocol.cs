using UnityEngine;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 请求派遣雇佣兵的协议
    /// </summary>
    public class LJLansquenetDispatchingProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄配置ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary> 
    /// 请求召回出征雇佣兵
    /// </summary>
    public class LJLansquenetCallBackProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 英雄配置ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 雇佣英雄的协议
    /// </summary>
    public class LJLansquenetEngageHeroProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 角色
        /// </summary>
        public string CharId { get; set; }

        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId { get; set; }
    }
}
