/*
 * Fight-end actions numbered 0 to 7, with the Plunder members at 4 to 7.
 */
namespace Cymevel.Mercenary2
{
	public enum LJFightEndAction
	{
		PveFightRepeat = 0,
		PvpFightReplay = 1,
		FightAgain = 2,
		StayCity = 3,
		PlunderFightRepeat = 4,
		PlunderFightReplay = 5,
		PlunderAutoFightReplay = 6,
		PlunderFightAgain = 7,
	}
}
