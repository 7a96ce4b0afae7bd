/*
 * Byte profession kinds: None 0, Strength 1, Agility 2, Intelligence 3.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum ProfessionTypeEnum : byte
	{
		None = 0,
		Strength = 1,
		Agility = 2,
		Intelligence = 3
	}
}
