/*
 * Adapts LJDtAllianceIconCfg to the LJIPDtConfig and LJIProtectedData interfaces without adding
 * state. Each public interface method forwards its arguments unchanged to the inherited method of
 * the same name ending in Imp. The three protected overrides hand header and row parsing to static
 * methods of LJDtAllianceIconTab.
 */
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data.ProtectedData
{	
	public class LJPDtAllianceIconCfg : LJDtAllianceIconCfg, LJIPDtConfig, LJIProtectedData
	{
	
		public LJPDtAllianceIconCfg()
		{
		}
		
		/// <summary>
		/// Only stores the id in the inherited field; unlike the language tables, no query message
		/// is sent here.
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
            return LJDtAllianceIconTab.ReadTitleInfos(titleNames);
		}

		protected override void ReleaseTitleInfos()
		{
            LJDtAllianceIconTab.ReleaseTitleInfos();
		}
		
        protected override LJDtConfigTab ReadInstance(string[] segments)
        {
            // Builds one tab from a row's segments through LJDtAllianceIconTab, always passing
            // false as the flag.
            return LJDtAllianceIconTab.ReadInstance(segments, false);
        }
	}
}
