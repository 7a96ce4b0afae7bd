namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Base of the Skill table; rows are LJDtSkillTab, keyed by Id.
    /// </summary>
    public abstract class LJDtSkillCfg : LJDtConfig
    {
        protected LJDtSkillCfg()
            : base()
        {
        }
    }
}
