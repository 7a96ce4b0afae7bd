/*
 * Callback type taking a main index and a sub index.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnHeroChange(int mainIndex, int subIndex);
}
