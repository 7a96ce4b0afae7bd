/*
 * Values 0 to 5 in declared order; None is 0 and so the default.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJStarEnum
	{
		None,
		One,
		Tow,
		Three,
		Four,
		Five
	}
}
