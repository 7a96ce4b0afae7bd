/*
 * Callback taking a packet id and whether its download succeeded.
 */
namespace Cymevel.Mercenary2.Main.Internal
{
	public delegate void OnResDownloaded(int packet_id, bool suc);
}
