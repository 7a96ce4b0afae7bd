/*
 * Request payloads for hero exclusive equipment: querying hero info, raising star or strength,
 * composing from material and using stamina items. A rob flow uses two requests:
 * LJExclusiveRobProtocol starts the fight and LJExclusiveRobFightEndProtocol reports the result.
 * Several requests have no fields and are told apart by their type alone.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 请求英雄信息
    /// </summary>
    public class LJExclusiveGetHeroInfoProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// Hero config ID, the same key that the star and improve requests use.
        /// </summary>
        public int HeroConfigId { get; set; }
    }

    /// <summary>
    /// 请求玩家专属晶拥有信息
    /// </summary>
    public class LJExclusiveGetRobRecodeProtocol : LJClientSendProtocolBase
    {
    }

    /// <summary>
    /// 请求开位防守位置
    /// </summary>
    public class LJExclusiveOpenDefendProtocol : LJClientSendProtocolBase
    {
    }

    /// <summary>
    /// 请求专属升阶协议
    /// </summary>
    public class LJExclusiveUpStarProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 协议请求专属英雄ID
        /// </summary>
        public int HeroConfigId { get; set; }
    }

    /// <summary>
    /// 请求专属强化协议
    /// </summary>
    public class LJExclusiveImproveProtocol : LJClientSendProtocolBase
    {
        public int HeroConfigId { get; set; }
    }

    /// <summary>
    /// 请求专属合成碎片协议
    /// </summary>
    public class LJExclusiveComposeProtocol : LJClientSendProtocolBase
    {
        public int MaterialId { get; set; }
    }


    /// <summary>
    /// 请求专属人员守护刷新购入的列表
    /// </summary>
    public class LJExclusiveRefreshProtocol : LJClientSendProtocolBase
    {
        public int MaterialChipId { get; set; }
    }

    /// <summary>
    /// 请求专属人员守护掠夺列表
    /// </summary>
    public class LJExclusiveRobProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// The target's position in the list. The fight-end request carries its own Index alongside
        /// the result.
        /// </summary>
        public int Index { get; set; }

        public int MaterialChipId { get; set; }

        public bool IsAutoWar { get; set; }

        /// <summary>
        /// Fight setup data held as a nested property here, while the activity fight requests
        /// inherit LJFightPrepareBase instead.
        /// </summary>
        public LJFightPrepareBase FightPrepareBase { get; set; }
    }

    /// <summary>
    /// 请求专属人员守护掠夺列表完成请求
    /// </summary>
    public class LJExclusiveRobFightEndProtocol : LJClientSendProtocolBase
    {
        public int Index { get; set; }

        /// <summary>
        /// The fight result is held as a nested LJFighteEndBase, matching the nested prepare data
        /// in the rob request.
        /// </summary>
        public LJFighteEndBase FighteEndBase { get; set; }
    }

    /// <summary>
    /// 请求专属材料详细数据
    /// </summary>
    public class LJExclusiveGetMaterialDetailsProtocol : LJClientSendProtocolBase
    {
    }

    /// <summary>
    /// 消耗专属资源体力道具
    /// </summary>
    public class LJExclusiveUseStaminaItemProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// Number of stamina items to use in one request.
        /// </summary>
        public int UseNum { get; set; }
    }
}
