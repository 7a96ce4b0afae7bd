/*
 * Fight levels One to Four, numbered 1 to 4; 0 names no member.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum FightLevel
	{
		One = 1,
		Two,
		Three,
		Four
	}
}
