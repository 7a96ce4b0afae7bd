/*
 * Numbered 1 to 3 in declared order; zero names no member.
 */
namespace LogicBattleTool
{
	public enum FighterType
	{
		Strength = 1,
		Agility,
		Intelligence
	}
}
