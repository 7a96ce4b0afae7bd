/*
 * Callback type taking one int index, declared for a dead hero.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnHeroDead(int index);
}
