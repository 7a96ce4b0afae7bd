/*
 * Equipment slots Pos1 to Pos6 are numbered 1 to 6, and the exclusive slot is 11.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum EquipPosEnum : byte
	{
		Pos1 = 1,
		Pos2,
		Pos3,
		Pos4,
		Pos5,
		Pos6,
		ExclusivePos = 11,
	}
}
