/*
 * Each interface method is a direct pass-through to the Imp method of the same name in
 * LJDtHeroCfg, so any behaviour change belongs in the base or in LJDtHeroTab. The overrides
 * provide header and row reading for the base; apart from the inherited resId the wrapper keeps
 * nothing.
 */
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data.ProtectedData
{	
	/// <summary>
	/// Protected wrapper for the LJDtHeroCfg table. Queries, changes and listener calls go to the
	/// shared table logic, and parsing goes to LJDtHeroTab.
	/// </summary>
	public class LJPDtHeroCfg : LJDtHeroCfg, LJIPDtConfig, LJIProtectedData
	{
	
		public LJPDtHeroCfg()
		{
		}
		
		/// <summary>
		/// Sets the inherited resId field and performs no check on the value.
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
            return LJDtHeroTab.ReadTitleInfos(titleNames);
		}

		protected override void ReleaseTitleInfos()
		{
            LJDtHeroTab.ReleaseTitleInfos();
		}
		
        protected override LJDtConfigTab ReadInstance(string[] segments)
        {
            // Each row's split fields yield one LJDtConfigTab; the second argument is false here
            // as in every other table wrapper.
            return LJDtHeroTab.ReadInstance(segments, false);
        }
	}
}
