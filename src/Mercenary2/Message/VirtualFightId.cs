/*
 * Virtual fight ids: Null 0, IDVirtualBattle 10000, and End one past it at 10001.
 */
namespace Cymevel.Mercenary2.Message
{
	public enum VirtualFightId
	{
        Null = 0, 
		IDVirtualBattle = 10000,
		End = IDVirtualBattle + 1
	}
}
