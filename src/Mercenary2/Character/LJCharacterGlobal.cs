/*
 * Holds one ushort character id constant, TestRenLeiNanId, set to 1.
 */
namespace Cymevel.Mercenary2.Character
{
	public static class LJCharacterGlobal
	{
		public const ushort TestRenLeiNanId = 1;
	}
}
