namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the SkillAction table; rows are LJDtSkillActionTab, keyed by TabId.
    /// </summary>
    public abstract class LJDtSkillActionCfg : LJDtConfig
    {
        protected LJDtSkillActionCfg()
            : base()
        {
        }
    }
}
