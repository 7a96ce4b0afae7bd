/*
 * Callback type taking one int, totalCount, and returning nothing.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnGetMagicBox(int totalCount);
}
