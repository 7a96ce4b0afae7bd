/*
 * Declares an abstract LJDtConfig subclass that only derived types can construct.
 */
namespace Cymevel.Mercenary2.Data
{
public abstract class LJDtPCharLevelSettingCfg : LJDtConfig
{
    protected LJDtPCharLevelSettingCfg()
    {

    }
}
}
