/*
 * Callback type taking one int index, declared for item release.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnItemRelease(int index);
}
