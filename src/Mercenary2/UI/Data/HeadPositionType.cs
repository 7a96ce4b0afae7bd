/*
 * Head positions LEFT 1 and RIGHT 2; the default 0 names no member.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum HeadPositionType
	{
		LEFT = 1,
		RIGHT = 2,
	};
}
