/*
 * Abstract hero level config base adding only a protected constructor.
 */
namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtHeroLevelCfg : LJDtConfig
    {
        protected LJDtHeroLevelCfg()
            : base()
        {
        }
    }
}
