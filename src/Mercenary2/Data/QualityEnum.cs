/*
 * Item quality tiers numbered from White as 1 up to Max at 16.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum QualityEnum : byte
	{
		White = 1,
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
		Orange4,
		Max
	}
}
