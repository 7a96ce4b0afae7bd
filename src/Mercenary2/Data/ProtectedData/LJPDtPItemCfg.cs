/*
 * Exposes the LJDtPItemCfg table through the LJIPDtConfig and LJIProtectedData interfaces by
 * forwarding each public call unchanged to the matching *Imp method inherited from that base
 * class. The three overrides hand title reading, title release and row parsing to static methods
 * of LJDtPItemTab.
 */
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data.ProtectedData
{	
	/// <summary>
	/// Protected wrapper for the LJDtPItemCfg table. Queries, changes and listener calls go to the
	/// shared table logic, and parsing goes to LJDtPItemTab.
	/// </summary>
	public class LJPDtPItemCfg : LJDtPItemCfg, LJIPDtConfig, LJIProtectedData
	{
	
		public LJPDtPItemCfg()
		{
		}
		
		/// <summary>
		/// Only stores the id in the inherited resId field; nothing here loads or checks it.
		/// </summary>
		public void SetResId(int resId)
        {
            this.resId = resId;
		}
		
		public void Query(List<LJDtQueryParam> queryParams,
		                  DataQueryHandler queryHandler)
		{
			QueryImp(queryParams, queryHandler);
		}
		
		public void SetQueryResult(List<LJDtOperationParam> operationParams)
		{
			SetQueryResultImp(operationParams);
		}
		
		public void Change(List<LJDtOperationParam> operationParams)
		{
			ChangeImp(operationParams);
		}
		
		public void SetChangeResult(List<LJDtOperationParam> operationParams)
		{
			SetChangeResultImp(operationParams);
		}
		
		public void AddChangeHandler(DataChangeHandler handler)
		{
			AddChangeHandlerImp(handler);
		}
		
		public void DelChangeHandler(DataChangeHandler handler)
		{
			DelChangeHandlerImp(handler); 
		}
		
        protected override bool ReadTitleInfos(string[] titleNames)
		{
            return LJDtPItemTab.ReadTitleInfos(titleNames);
		}

		protected override void ReleaseTitleInfos()
		{
            LJDtPItemTab.ReleaseTitleInfos();
		}
		
        /// <summary>
        /// Passes the row's segments with false as the second argument and returns what
        /// LJDtPItemTab builds, typed as LJDtConfigTab.
        /// </summary>
        protected override LJDtConfigTab ReadInstance(string[] segments)
        {
            return LJDtPItemTab.ReadInstance(segments, false);
        }
	}
}
