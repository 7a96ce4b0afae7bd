/*
 * Carries the data id and change handler to unregister. It mirrors the registration message, with
 * read-only values.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 注销数据变化处理器
	/// </summary>
	public class LJMsgDtDelChangeHandler : LJMsgArgs
	{
		public LJMsgDtDelChangeHandler(int dataId, DataChangeHandler handler)
		{
			DataId = dataId;
			Handler = handler;
		}

		public int DataId { get; private set; }

		public DataChangeHandler Handler { get; private set; }
	}
}
