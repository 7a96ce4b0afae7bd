/*
 * Callback type taking one int index, declared for item button clicks.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnItemButtonClick(int index);
}
