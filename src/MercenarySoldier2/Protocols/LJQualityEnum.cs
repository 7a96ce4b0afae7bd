/*
 * Qualities numbered 0 to 15 in declared order; None is 0 and so the default.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJQualityEnum
	{
		None,
		White,
		Green,
		Green1,
		Blue,
		Blue1,
		Blue2,
		Purple,
		Purple1,
		Purple2,
		Purple3,
		Orange,
		Orange1,
		Orange2,
		Orange3,
		Orange4
	}
}
