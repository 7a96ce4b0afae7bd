namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the ShopSpecial table; rows are LJDtShopSpecialTab, keyed by GoodsId.
    /// </summary>
    public abstract class LJDtShopSpecialCfg : LJDtConfig
    {
        protected LJDtShopSpecialCfg()
            : base()
        {
        }
    }
}
