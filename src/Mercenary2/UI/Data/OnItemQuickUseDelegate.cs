/*
 * Callback type taking one item id and returning nothing.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnItemQuickUse(int itemId);
}
