/*
 * Worship kinds with three values: Free 1, Gold 2, Dimand 3.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJAllianceWorshipType
	{
		Free = 1,
		Gold = 2,
		Dimand =3
	}
}
