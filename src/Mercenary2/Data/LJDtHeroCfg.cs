/*
 * Abstract hero config base adding only a protected constructor to LJDtConfig.
 */
namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtHeroCfg : LJDtConfig
    {
        protected LJDtHeroCfg()
            : base()
        {
        }
    }
}
