/*
 * Operation kinds: None 0, Ok 1, Close 2.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum OperateType
	{
		None = 0,
		Ok = 1,
		Close
	}
}
