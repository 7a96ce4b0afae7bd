/*
 * Pairs a data id with its confirmed change parameters.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Message.ProtectedData
{
	/// <summary>
	/// 设置修改结果: 网络回应把确认的修改交给数据Id的数据对象, 数据对象再通知变化处理器
	/// </summary>
	public class LJMsgDtOpSetChangeResult : LJMsgArgs
	{
		public LJMsgDtOpSetChangeResult(int dataId, params LJDtOperationParam[] operationParams)
		{
			DataId = dataId;
			// Null yields an empty list, and the copy keeps later edits to the caller's array out
			// of Params.
			Params = new List<LJDtOperationParam>(operationParams ?? new LJDtOperationParam[0]);
		}

		public int DataId { get; private set; }

		public List<LJDtOperationParam> Params { get; private set; }
	}
}
