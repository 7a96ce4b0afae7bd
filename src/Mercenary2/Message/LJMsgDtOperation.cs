/*
 * Pairs the target data id with operation parameters copied into a new list. Passing null yields
 * an empty list.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 修改数据: 请求数据Id的数据对象执行操作
	/// </summary>
	public class LJMsgDtOperation : LJMsgArgs
	{
		public LJMsgDtOperation(int dataId, params LJDtOperationParam[] operationParams)
		{
			DataId = dataId;
			Params = new List<LJDtOperationParam>(operationParams ?? new LJDtOperationParam[0]);
		}

		public int DataId { get; private set; }

		public List<LJDtOperationParam> Params { get; private set; }
	}
}
