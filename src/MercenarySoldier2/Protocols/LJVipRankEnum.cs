/*
 * Ranks 0 to 15; VipMax is set to 15, so it equals Vip15.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJVipRankEnum
	{
		None,
		Vip1,
		Vip2,
		Vip3,
		Vip4,
		Vip5,
		Vip6,
		Vip7,
		Vip8,
		Vip9,
		Vip10,
		Vip11,
		Vip12,
		Vip13,
		Vip14,
		Vip15,
		VipMax = 15
	}
}
