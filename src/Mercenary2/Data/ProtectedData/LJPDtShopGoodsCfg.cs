/*
 * Exposes the goods shop table through the protected-data interfaces. Every public call goes
 * unchanged to the matching Imp method inherited from LJDtShopGoodsCfg. The three overrides
 * delegate header reading, header release and row parsing to static methods of LJDtShopGoodsTab.
 */
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data.ProtectedData
{	
	/// <summary>
	/// Protected wrapper for the LJDtShopGoodsCfg table. Queries, changes and listener calls go to the
	/// shared table logic, and parsing goes to LJDtShopGoodsTab.
	/// </summary>
	public class LJPDtShopGoodsCfg : LJDtShopGoodsCfg, LJIPDtConfig, LJIProtectedData
	{
	
		public LJPDtShopGoodsCfg()
		{
		}
		
		public void SetResId(int resId)
        {
            // Stores the inherited resId field and does nothing else with it.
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
            // The result of the tab's header check is passed back unchanged, so false reaches the
            // base loader.
            return LJDtShopGoodsTab.ReadTitleInfos(titleNames);
		}

		protected override void ReleaseTitleInfos()
		{
            LJDtShopGoodsTab.ReleaseTitleInfos();
		}
		
        protected override LJDtConfigTab ReadInstance(string[] segments)
        {
            // Each row gets false as the second argument; what the flag does is decided by
            // LJDtShopGoodsTab.ReadInstance.
            return LJDtShopGoodsTab.ReadInstance(segments, false);
        }
	}
}
