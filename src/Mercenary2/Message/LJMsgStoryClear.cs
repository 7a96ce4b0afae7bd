/*
 * Has no fields; sending an instance is the whole request, without parameters.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 清除已完成剧情记录
	/// </summary>
	public class LJMsgStoryClear : LJMsgArgs
	{
		public LJMsgStoryClear()
		{
		}
	}
}
