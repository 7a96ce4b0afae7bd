namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the Sign table; rows are LJDtSignTab, keyed by Id.
    /// </summary>
    public abstract class LJDtSignCfg : LJDtConfig
    {
        protected LJDtSignCfg()
            : base()
        {
        }
    }
}
