namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the TaskDaily table; rows are LJDtTaskDailyTab, keyed by Id.
    /// </summary>
    public abstract class LJDtTaskDailyCfg : LJDtConfig
    {
        protected LJDtTaskDailyCfg()
            : base()
        {
        }
    }
}
