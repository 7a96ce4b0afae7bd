/*
 * Map kinds: General 0, Elite 1, AllianceTuitu 6, with 2 to 5 unassigned.
 */
namespace Cymevel.Mercenary2
{
	public enum LJMapType
	{
		General = 0,
		Elite = 1,
		AllianceTuitu = 6
	}
}
