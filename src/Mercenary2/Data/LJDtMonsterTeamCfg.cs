/*
 * Declares an abstract config type with no members that only derived types can construct.
 */
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtMonsterTeamCfg : LJDtConfig
    {
        protected LJDtMonsterTeamCfg() { }
    }
}
