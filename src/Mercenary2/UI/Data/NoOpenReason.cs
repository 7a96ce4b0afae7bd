/*
 * Reasons for not being open: None 0, DateReason 1, LevelReason 2.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum NoOpenReason
	{
		None = 0,
		DateReason,//时间
		LevelReason,//等级
	}
}
