/*
 * Shop kinds numbered 1 to 4 and 6; no member takes 5.
 */
namespace Cymevel.Mercenary2
{
	public enum LJShopType
	{
		ShopGoods = 1,
		ShopExpedition = 2,
		ShopMatch = 3,
		ShopMaze = 4,
		ShopAlliance = 6,
	}
}
