/*
 * Interface pairing Query with SetQueryResult and Change with SetChangeResult, all over operation
 * or query parameter lists, plus adding and removing DataChangeHandler callbacks.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public interface LJIProtectedData
	{
		void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler);
		
		void SetQueryResult(List<LJDtOperationParam> operationParams);

		void Change(List<LJDtOperationParam> operationParams);

		void SetChangeResult(List<LJDtOperationParam> operationParams);

		void AddChangeHandler(DataChangeHandler handler);
		void DelChangeHandler(DataChangeHandler handler);
	}
}
