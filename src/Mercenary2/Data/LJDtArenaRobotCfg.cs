/*
 * Empty abstract LJDtConfig subclass; its protected constructor limits creation to derived types.
 */
namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtArenaRobotCfg : LJDtConfig
    {
        protected LJDtArenaRobotCfg()
        {
        }
    }
}
