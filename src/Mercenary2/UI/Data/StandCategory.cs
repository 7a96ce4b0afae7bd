/*
 * Stand categories Front 1, Middle 2, Back 3, and All 4.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum StandCategory
	{
		Front = 1,
		Middle = 2,
		Back = 3,
		All = 4
	}
}
