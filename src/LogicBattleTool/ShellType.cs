/*
 * Shell kinds numbered 1 to 5; zero names no member.
 */
namespace LogicBattleTool
{
	public enum ShellType
	{
		CURE = 1,
		PHY,
		MAGIC,
		PHYMAGIC,
		DEFENCENUM
	}
}
