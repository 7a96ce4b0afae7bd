namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the Vip table; rows are LJDtVipTab, keyed by VipLevel.
    /// </summary>
    public abstract class LJDtVipCfg : LJDtConfig
    {
        protected LJDtVipCfg()
            : base()
        {
        }
    }
}
