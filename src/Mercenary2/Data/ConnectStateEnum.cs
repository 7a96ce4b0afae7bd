/*
 * Byte-sized connection state: None is 0, then Connected 1 and DisConnected 2.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum ConnectStateEnum : byte
	{
		None,
		Connected,
		DisConnected
	}
}
