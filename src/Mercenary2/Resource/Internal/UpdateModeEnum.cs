/*
 * Byte update modes: None 0, Start 1, Later 2.
 */
namespace Cymevel.Mercenary2.Resource.Internal
{
	public enum UpdateModeEnum : byte
	{
		None = 0,
		Start,
		Later
	}
}
