/*
 * Bundles a data id, the callback to run with the queried data, and the query parameters copied
 * into a new list. Passing null parameters yields an empty list.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 查询数据: 数据Id的数据对象在查询参数都有结果后调用Handler
	/// </summary>
	public class LJMsgDtQuery : LJMsgArgs
	{
		public LJMsgDtQuery(int dataId, DataQueryHandler handler, params LJDtQueryParam[] queryParams)
		{
			DataId = dataId;
			Handler = handler;
			Params = new List<LJDtQueryParam>(queryParams ?? new LJDtQueryParam[0]);
		}

		public int DataId { get; private set; }

		public DataQueryHandler Handler { get; private set; }

		public List<LJDtQueryParam> Params { get; private set; }
	}
}
