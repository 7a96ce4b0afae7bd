/*
 * Carries the next main state in a settable property and has no constructor.
 */
using Cymevel.Mercenary2.Main;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 主流程状态切换
	/// </summary>
	public class LJMsgMainChangeState : LJMsgArgs
	{
		public MainStateEnum NextState { get; set; }
	}
}
