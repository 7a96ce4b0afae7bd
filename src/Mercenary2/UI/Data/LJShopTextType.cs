/*
 * Shop text kinds: GeneralShop 1, ExpeditionProgress 2, ArenaShop 3.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum LJShopTextType
	{
		GeneralShop				= 1,
        ExpeditionProgress		= 2,
        ArenaShop				= 3,		
    }
}
