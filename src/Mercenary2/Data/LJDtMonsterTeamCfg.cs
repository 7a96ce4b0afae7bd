using Cymevel.Mercenary2;
using Cymevel.Mercenary2.IO;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Declares only the config base for monster teams. It defines no columns or rows.
    /// </summary>
    public abstract class LJDtMonsterTeamCfg : LJDtConfig
    {
        protected LJDtMonsterTeamCfg() { }
    }
}
