using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 商品信息
    /// </summary>
    public class LJItemInfo
    {
        /// <summary>
        /// 位置
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public int GoodsId { get; set; }

        /// <summary>
        /// 商品数量（-1时代表已购买）
        /// </summary>
        public int Num { get; set; }
    }

    /// <summary>
    /// 商店信息
    /// </summary>
    public class LJShopInfo
    {
        /// <summary>
        /// 商品ID（key = 商店生成唯一ID值，如：random_1、fixed_1等）
        /// </summary>
        public Dictionary<string, LJItemInfo> Items;

        /// <summary>
        /// 商店类型
        /// </summary>
        public LJShopTypeEnum ShopType { get; set; }

        /// <summary>
        /// 下次刷新时间
        /// </summary>
        public DateTime NextRefreshTime { get; set; }

        /// <summary>
        /// 已刷新次数
        /// </summary>
        public Int16 RefreshTimes { get; set; }

        /// <summary>
        /// 下次刷新重置时间
        /// </summary>
        public DateTime NextResetTime { get; set; }
    }

    /// <summary>
    /// 请求商店信息返回
    /// </summary>
    public class LJShopInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 信息
        /// </summary>
        public LJShopInfo ShopInfo { get; set; }
    }

    /// <summary>
    /// 购买商品返回
    /// </summary>
    public class LJShopBuyGoodsResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 商店类型
        /// </summary>
        public LJShopTypeEnum ShopType { get; set; }

        /// <summary>
        /// 商品索引位置
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 商品数量（-1时购买完毕）
        /// </summary>
        public int Num { get; set; }
    }

    /// <summary>
    /// 请求特价商店信息返回
    /// </summary>
    public class LJShopSpecialInfoResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 商品信息（key = 商品ID）
        /// </summary>
        public Dictionary<string, LJShopSpecialInfo> Items { get; set; }
    }

    /// <summary>
    /// 特价商品信息
    /// </summary>
    public class LJShopSpecialInfo
    {
        /// <summary>
        /// 已购买次数
        /// </summary>
        public int AlreadyNum { get; set; }

        /// <summary>
        /// 是否显示商品
        /// </summary>
        public bool IsShow { get; set; }
    }

    /// <summary>
    /// 购买特价商品请求返回
    /// </summary>
    public class LJShopSpecialBuyGoodsResultProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public int GoodId { get; set; }

        /// <summary>
        /// 购买数量
        /// </summary>
        public int BuyNums { get; set; }
    }
}
