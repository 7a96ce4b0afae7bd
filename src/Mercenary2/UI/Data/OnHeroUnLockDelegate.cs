/*
 * Callback taking main and sub indices, declared for hero unlock.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnHeroUnLock(int mainIndex, int subIndex);
}
