/*
 * Carries a data id and the change handler to register for it. Both values are fixed once
 * constructed.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 注册数据变化处理器
	/// </summary>
	public class LJMsgDtAddChangeHandler : LJMsgArgs
	{
		public LJMsgDtAddChangeHandler(int dataId, DataChangeHandler handler)
		{
			DataId = dataId;
			Handler = handler;
		}

		public int DataId { get; private set; }

		public DataChangeHandler Handler { get; private set; }
	}
}
