/*
 * Callback type taking an index and its LJUIItemState.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnItemStateChange(int index, LJUIItemState itemState);
}
