/*
 * Callback type taking main and sub indices plus a bool result.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnHeroChangeReplay(int mainIndex, int subIndex, bool result);
}
