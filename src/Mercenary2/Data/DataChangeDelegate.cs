/*
 * Callback receiving the changed LJData and its list of operation parameters.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
	public delegate void DataChangeHandler(LJData data, List<LJDtOperationParam> changeParams);
}
