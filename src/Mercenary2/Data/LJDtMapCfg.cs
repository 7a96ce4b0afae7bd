/*
 * Declares an abstract LJDtConfig subtype for the map table that only derived classes can
 * construct.
 */
namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 地图.
	/// </summary>
	public abstract class LJDtMapCfg : LJDtConfig
	{
		protected LJDtMapCfg()
		{

		}
	}
}
