namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the UI table; rows are LJDtUITab, keyed by Id.
    /// </summary>
    public abstract class LJDtUICfg : LJDtConfig
    {
        protected LJDtUICfg()
            : base()
        {
        }
    }
}
