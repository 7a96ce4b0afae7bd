using System;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 消息参数基类
	/// </summary>
	public class LJMsgArgs : EventArgs
	{
	}
}
