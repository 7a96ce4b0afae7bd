/*
 * Shop kinds 1 to 4, then ShopAlliance set to 6, so 5 names no member.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJShopTypeEnum
	{
		ShopGoods = 1,
		ShopExpedition,
		ShopMatch,
		ShopMysticCastle,
		ShopAlliance = 6
	}
}
