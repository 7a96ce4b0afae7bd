/*
 * Declares an abstract LJDtConfig subclass that only derived types can construct.
 */
namespace Cymevel.Mercenary2.Data
{
public abstract class LJDtMysticCastleCfg : LJDtConfig
{
    protected LJDtMysticCastleCfg()
    {

    }

    
}
}
