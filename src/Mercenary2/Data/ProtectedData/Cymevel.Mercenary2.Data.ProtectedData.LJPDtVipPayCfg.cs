/*
 * Exposes LJDtVipPayCfg through LJIPDtConfig and LJIProtectedData. Each public query, change and
 * handler method forwards unchanged to the matching protected Imp method of the base. The three
 * overrides hand title names and row segments to static methods of LJDtVipPayTab.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    //VIP购买配置
    public class LJPDtVipPayCfg : LJDtVipPayCfg, LJIPDtConfig, LJIProtectedData
    {
        /// <summary>
        /// Overwrites the inherited resId with no validation; a second call replaces the first id.
        /// </summary>
        public void SetResId( int resId )
        {
            this.resId = resId;
        }

        public void Query( List< LJDtQueryParam > queryParams,
            DataQueryHandler queryHandler )
        {
            QueryImp( queryParams, queryHandler );
        }

        public void SetQueryResult( List< LJDtOperationParam > operationParams )
        {
            SetQueryResultImp( operationParams );
        }

        public void Change( List< LJDtOperationParam > operationParams )
        {
            ChangeImp( operationParams );
        }

        public void SetChangeResult( List< LJDtOperationParam > operationParams )
        {
            SetChangeResultImp( operationParams );
        }

        public void AddChangeHandler( DataChangeHandler handler )
        {
            AddChangeHandlerImp( handler );
        }

        public void DelChangeHandler( DataChangeHandler handler )
        {
            DelChangeHandlerImp( handler );
        }

        /// <summary>
        /// The tab's title methods are static, so whatever they record is shared by all instances
        /// of this config; the bool result is returned unchanged.
        /// </summary>
        protected override bool ReadTitleInfos( string[] titleNames )
        {
            return LJDtVipPayTab.ReadTitleInfos( titleNames );
        }

        protected override void ReleaseTitleInfos()
        {
            LJDtVipPayTab.ReleaseTitleInfos();
        }

        protected override LJDtConfigTab ReadInstance( string[] segments )
        {
            return LJDtVipPayTab.ReadInstance( segments, false );
        }
    }
}
