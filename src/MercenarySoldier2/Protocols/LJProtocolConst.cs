namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 商店信息协议
    /// </summary>
    public class LJShopInfoProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 商店类型
        /// </summary>
        public LJShopTypeEnum ShopType { get; set; }

        /// <summary>
        /// 是否是刷新商品
        /// </summary>
        public bool Refresh { get; set; }
    }

    /// <summary>
    /// 购买商店物品协议
    /// </summary>
    public class LJShopBuyGoodsProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 商店类型
        /// </summary>
        public LJShopTypeEnum ShopType { get; set; }

        /// <summary>
        /// 购买的商品索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 购买的商品数量
        /// </summary>
        public int Num { get; set; }

    }

    /// <summary>
    /// 购买VIP礼包商品
    /// </summary>
    public class LJShopSpecialBuyGoodsProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public int GoodsId { get; set; }

        /// <summary>
        /// 购买数量
        /// </summary>
        public int Num { get; set; }
    }
}
