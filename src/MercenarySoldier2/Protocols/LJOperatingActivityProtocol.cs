using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 活动信息变化
    /// </summary>
    public class LJOperatingActivityChange
    {
        /// <summary>
        /// 新添加的活动信息
        /// </summary>
        public List<LJOperatingActivity> News { get; set; }

        /// <summary>
        /// 删除的活动信息
        /// </summary>
        public List<long> Deletes { get; set; }

        /// <summary>
        /// 改变的活动信息
        /// </summary>
        public Dictionary<string, string> Changes { get; set; }
    }

    /// <summary>
    /// 运营活动
    /// </summary>
    public class LJOperatingActivity
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public LJOperatingActivityTypeEnum TypeEnum { get; set; }

        /// <summary>
        /// 排序ID
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 领取过期时间
        /// </summary>
        public DateTime? ExpireTime { get; set; }

        /// <summary>
        /// 是否显示红点
        /// </summary>
        public bool ShowRedDot { get; set; }
    }

    /// <summary>
    /// 活动奖励基础信息
    /// </summary>
    public class LJOperatingActivityReward
    {
        /// <summary>
        /// 奖励物品
        /// </summary>
        public string Rewards { get; set; }

        /// <summary>
        /// 状态：0未累计;1累计结束=》未领取;2累计结束=》已领取
        /// </summary>
        public int State { get; set; }
    }

    /// <summary>
    /// 累计充值送奖励信息
    /// </summary>
    public class LJOperatingActivityRecharge : LJOperatingActivityReward
    {
        /// <summary>
        /// 物品Id
        /// </summary>
        public string GoodId { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 充值额度（美元）
        /// </summary>
        public int USD { get; set; }
    }

    /// <summary>
    /// 限时名将招募元宝返利
    /// </summary>
    public class LJOperatingActivitySingleList
    {
        /// <summary>
        /// 单次充值信息
        /// </summary>
        public List<LJOperatingActivitySingleItem> Items { get; set; }
    }

    /// <summary>
    /// 限时名将招募元宝返利 
    /// </summary>
    public class LJOperatingActivitySingleItem : LJOperatingActivityReward
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 单笔充值数额
        /// </summary>
        public int Value { get; set; }
    }

    /// <summary>
    /// 限时名将招募元宝返利
    /// </summary>
    public class LJOperatingActivitySpends
    {
        /// <summary>
        /// 消费数字
        /// </summary>
        public List<LJOperatingActivitySpendItem> Items { get; set; }

        /// <summary>
        /// 当前情况日期
        /// </summary>
        public Dictionary<string, int> Cur { get; set; }
    }

    /// <summary>
    /// This is one tier of spend-based rewards. Values holds a running total per money type, so one
    /// tier can track several currencies. State comes from the base class.
    /// </summary>
    public class LJOperatingActivitySpendItem : LJOperatingActivityReward
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        ///  消费情况
        /// </summary>
        public List<LJOperatingActivityValue> Values { get; set; }
    }

    /// <summary>
    /// 单个情况信息
    /// </summary>
    public class LJOperatingActivityValue
    {
        /// <summary>
        /// 货币类型
        /// </summary>
        public LJMoneyTypeEnum MoneyType { get; set; }

        /// <summary>
        /// 总计花费量
        /// </summary>
        public int Total { get; set; }
    }

    /// <summary>
    /// 英雄战力
    /// </summary>
    public class LJHeroPower : LJOperatingActivityReward
    {
        /// <summary>
        /// 英雄数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 英雄战力
        /// </summary>
        public int Power { get; set; }

        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 英雄列表
        /// </summary>
        public List<LJHeroPowerItem> Heros { get; set; }
    }
    /// <summary>
    /// 英雄战力的单项
    /// </summary>
    public class LJHeroPowerItem
    {
        /// <summary>
        /// 英雄Id
        /// </summary>
        public int HeroId { get; set; }

        /// <summary>
        /// 英雄战力
        /// </summary>
        public int Power { get; set; }
    }

    /// <summary>
    /// 领取活动奖励返回
    /// </summary>
    public class LJOperatingActivityReceiveResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 活动ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 领取奖励索引位置
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 领取的物品信息
        /// </summary>
        public List<LJGoodsInfo> GoodsInfo { get; set; }

        /// <summary>
        /// 变动的活动情况
        /// </summary>
        public LJOperatingActivityChange Changes { get; set; }
    }

    /// <summary>
    /// 超值购
    /// </summary>
    public class LJOperatingActivityUplevelRecharge : LJOperatingActivityRecharge
    {
        /// <summary>
        /// 折扣
        /// </summary>
        public int Discount { get; set; }

        /// <summary>
        /// 经验值
        /// </summary>
        public int VipExp { get; set; }
    }
}
