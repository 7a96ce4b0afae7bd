/*
 * Declares the operation parameters for function tips, each carrying a keyword and a function
 * type.
 */
using Cymevel.Mercenary2.Data.Net;

using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtFunctionTips : LJData
    {
        public LJDtFunctionTips()
		{
		}

        public class OPFunctionTips : LJDtOperationParam
        {
			public string keyWord;
			public LJFunTypeEnum  type;
		}

        public class OPFunctionTipsNotice : LJDtOperationParam
        {
			public string keyWord;
			public LJFunTypeEnum  type;
		}
	}
}
