/*
 * Declares an abstract LJDtConfig subtype for the mission table that only derived classes can
 * construct.
 */
namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 关卡表.
	/// </summary>
	public abstract class LJDtMissionCfg : LJDtConfig
	{
		protected LJDtMissionCfg()
		{

		}
	}
}
