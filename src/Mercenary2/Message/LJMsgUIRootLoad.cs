/*
 * An empty argument object whose class type is its only content.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 载入界面根节点
	/// </summary>
	public class LJMsgUIRootLoad : LJMsgArgs
	{
		public LJMsgUIRootLoad()
		{
		}
	}
}
