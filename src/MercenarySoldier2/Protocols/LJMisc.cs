namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 改名协议
    /// </summary>
    public class LJCharRenameProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 新名字
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 修改图标数据
    /// </summary>
    public class LJCharChangeIconProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 修改的头像
        /// </summary>
        public int HeroId { get; set; }
    }

    /// <summary>
    /// 改变语言
    /// </summary>
    public class LJCharChangeLanguageProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 语言类型
        /// </summary>
        public int Language { get; set; }
    }

    /// <summary>
    /// 兑换金币银币
    /// </summary>
    public class LJCharExchangeMoneyProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This property name is lower case, unlike the others. Renaming it changes the field name
        /// whenever the serializer uses property names.
        /// </summary>
        public LJExchangeMoneyTypeEnum type { get; set; }

        /// <summary>
        /// 兑换次数
        /// </summary>
        public int Times { get; set; }
    }

    /// <summary>
    /// 签到
    /// </summary>
    public class LJCharSigninProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 签到天数
        /// </summary>
        public int SignTimes { get; set; }
    }

    /// <summary>
    /// 完成的引导标识
    /// </summary>
    public class LJCharGuideFinishProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 引导ID
        /// </summary>
        public string GuideIds { get; set; }
    }

    /// <summary>
    /// 剧情结束的协议
    /// </summary>
    public class LJCharStoryFinishProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 剧情id
        /// </summary>
        public int StoryId { get; set; }
    }

    /// <summary>
    /// 拾取前线城镇宝箱
    /// </summary>
    public class LJCharPickCityBoxProtocol : LJClientSendProtocolBase
    {
    }

    /// <summary>
    /// 领取礼包
    /// </summary>
    public class LJCharDrawGiftProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 领取码
        /// </summary>
        public string GiftCode { get; set; }
    }
}
