namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the StorySetting table; rows are LJDtStorySettingTab, keyed by Id.
    /// </summary>
    public abstract class LJDtStorySettingCfg : LJDtConfig
    {
        protected LJDtStorySettingCfg()
            : base()
        {
        }
    }
}
