/*
 * Two camps, JinWei 1 and TianZai 2; default(Camp) is 0, which names no member.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum Camp
	{
		JinWei = 1,
		TianZai = 2,
	}
}
