namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the ShopMysticCastle table; rows are LJDtShopMysticCastleTab, keyed by GoodsId.
    /// </summary>
    public abstract class LJDtShopMysticCastleCfg : LJDtConfig
    {
        protected LJDtShopMysticCastleCfg()
            : base()
        {
        }
    }
}
