namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the VipPay table; rows are LJDtVipPayTab, keyed by Id.
    /// </summary>
    public abstract class LJDtVipPayCfg : LJDtConfig
    {
        protected LJDtVipPayCfg()
            : base()
        {
        }
    }
}
