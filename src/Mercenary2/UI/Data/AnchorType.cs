/*
 * Anchor positions: CENTER 0, BOTTOM 1, TOP 2, LEFT 3, RIGHT 4.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum AnchorType
	{
		CENTER = 0,
		BOTTOM = 1,
		TOP = 2,
		LEFT = 3,
		RIGHT = 4,
	}
}
