namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the TaskMain table; rows are LJDtTaskMainTab, keyed by Id.
    /// </summary>
    public abstract class LJDtTaskMainCfg : LJDtConfig
    {
        protected LJDtTaskMainCfg()
            : base()
        {
        }
    }
}
