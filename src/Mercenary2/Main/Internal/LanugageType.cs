/*
 * Language choice with CH as 0 and EN as 1.
 */
namespace Cymevel.Mercenary2.Main.Internal
{
	public enum LanugageType
	{
		CH,
		EN
	}
}
