/*
 * Item UI state with two values: Enable 0 and Disbale 1.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum LJUIItemState
	{
		Enable = 0,
		Disbale = 1,
	}
}
