/*
 * Byte star count where each member's value equals its count, 0 to 5.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum StarEnum : byte
	{
		None = 0,
		One,
		Two,
		Three,
		Four,
		Five
	}
}
