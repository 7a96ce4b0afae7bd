namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the ShopSetting table; rows are LJDtShopSettingTab, keyed by ShopType.
    /// </summary>
    public abstract class LJDtShopSettingCfg : LJDtConfig
    {
        protected LJDtShopSettingCfg()
            : base()
        {
        }
    }
}
