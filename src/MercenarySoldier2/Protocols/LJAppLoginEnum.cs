/*
 * App login ids, where IDFAV's 6 equals IDFA 2 combined with IDFV 4.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJAppLoginEnum
	{
		Mac = 1,
		IDFA = 2,
		IDFV = 4,
		IDFAV = 6,
	}
}
