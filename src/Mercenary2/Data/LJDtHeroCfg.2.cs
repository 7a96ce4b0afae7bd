/*
 * Declares an abstract LJDtConfig subtype for the hero table that only derived classes can
 * construct.
 */
namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 英雄表.
	/// </summary>
	public abstract class LJDtHeroCfg : LJDtConfig
	{
		protected LJDtHeroCfg()
		{

		}
	}
}
