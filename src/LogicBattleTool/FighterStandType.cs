/*
 * Positions numbered 1 to 3, Front to Back; zero names no member.
 */
namespace LogicBattleTool
{
	public enum FighterStandType
	{
		Front = 1,
		Middle,
		Back
	}
}
