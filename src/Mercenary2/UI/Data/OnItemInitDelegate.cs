/*
 * Callback type taking an index and an item id.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnItemInit(int index, int itemId);
}
