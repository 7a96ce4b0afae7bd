/*
 * Message argument with two flags set once in the constructor; both default to false when omitted.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 禁用界面输入: Enable为真时显示遮挡面板, IsBlackMode为真时遮挡区域可见
	/// </summary>
	public class LJMsgUIDisable : LJMsgArgs
	{
		public LJMsgUIDisable(bool disable = false, bool showBlockArea = false)
		{
			Enable = disable;
			IsBlackMode = showBlockArea;
		}

		public bool Enable { get; private set; }

		public bool IsBlackMode { get; private set; }
	}
}
