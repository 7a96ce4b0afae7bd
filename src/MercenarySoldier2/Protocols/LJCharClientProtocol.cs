using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 兑换体力协议
    /// </summary>
    public class LJExchangeAddEnergyProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// One request can carry several item kinds, each as a config ID with a count. A null or
        /// empty list sends no items.
        /// </summary>
        public List<LJEnergyItem> EnergyItems { get; set; }
    }

    /// <summary>
    /// 协议体力物品
    /// </summary>
    public class LJEnergyItem
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public int ConfigId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Number { get; set; }
    }

    /// <summary>
    /// 消耗心豆
    /// </summary>
    public class LJCharExchangeGoldProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This is the only field of the request. If it is never set it goes out as false.
        /// </summary>
        public bool IsChoose { get; set; }
    }

    /// <summary>
    /// 远征复活协议
    /// </summary>
    public class LJExpeditionReliveProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 是否是雇佣兵单位
        /// </summary>
        public bool IsLansquenet { get; set; }

        /// <summary>
        /// 死亡的英雄配置ID
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 请求远征战斗
    /// </summary>
    public class LJExpeditionFightPrepareProtocol : LJFightPrepareBase { }

    /// <summary>
    /// 远征战斗结果
    /// </summary>
    public class LJExpeditionFightEndProtocol : LJFighteEndBase { }
}
