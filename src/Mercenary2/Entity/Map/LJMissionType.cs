/*
 * Mission kinds from None 0: Small 1, Big 2, Elite 3, Fuben 4, AllianceTuitu 5.
 */
namespace Cymevel.Mercenary2.Entity.Map
{
	public enum LJMissionType
	{
		None			= 0,

		Small,
		Big,
		Elite,

		Fuben,
		AllianceTuitu
	}
}
