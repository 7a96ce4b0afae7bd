/*
 * Item categories: All 0, then Equip 11 up to Custom 18 with gaps.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum Category
	{
		All = 0,
		Equip = 11,
		Scroll = 12,
		Stone = 15,
		Frag = 17,
		Custom = 18
	}
}
