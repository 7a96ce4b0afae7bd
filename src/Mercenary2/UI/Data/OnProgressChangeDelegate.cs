/*
 * Callback taking a battle index, progress text and a byte mission type.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnProgressChange(int battleIndex, string curProgress, byte missiontype);
}
