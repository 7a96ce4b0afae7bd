/*
 * Holds no fields, so the message type alone carries its meaning.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 准备资源管理器
	/// </summary>
	public class LJMsgResPrepare : LJMsgArgs
	{
		public LJMsgResPrepare()
		{
		}
	}
}
