/*
 * Pairs a data id with its query result parameters, the same shape as the change-result message.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Message.ProtectedData
{
	/// <summary>
	/// 设置查询结果: 网络回应把查询结果交给数据Id的数据对象
	/// </summary>
	public class LJMsgDtOpSetQueryResult : LJMsgArgs
	{
		public LJMsgDtOpSetQueryResult(int dataId, params LJDtOperationParam[] operationParams)
		{
			DataId = dataId;
			// A null array gives an empty list, never a null Params.
			Params = new List<LJDtOperationParam>(operationParams ?? new LJDtOperationParam[0]);
		}

		public int DataId { get; private set; }

		public List<LJDtOperationParam> Params { get; private set; }
	}
}
