/*
 * Abstract hero star piece config base adding only a protected constructor.
 */
namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtHeroStarPieceCfg : LJDtConfig
    {
        protected LJDtHeroStarPieceCfg()
            : base()
        {
        }
    }
}
