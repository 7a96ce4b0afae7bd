/*
 * Byte kinds of dropped goods: currencies take 1 to 5, item kinds take 11 to 14 and 17.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum DropGoodTypeEnum : byte
	{
		None	= 0,

		//货币
		Gold	= 1,
		Diamond	= 2,
		XDL		= 3,
		DragonCoin = 4,
		RacePoint = 5,
		//物品类型
		Item	= 11,
		Equipment=12,
		Hero	= 13,
		CharExp	= 14,

		Material	= 17,
	}
}
