/*
 * Empty abstract config base deriving from LJDtConfig; declares no members.
 */
namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtPNumberSettingCfg : LJDtConfig  
    {
    }
}
