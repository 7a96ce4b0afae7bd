/*
 * None is 0 and Timeout 1, then One, Two and Three run 10 to 12.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJWarRankEnum
	{
		None,
		Timeout,
		One = 10,
		Two,
		Three
	}
}
