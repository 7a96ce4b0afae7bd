/*
 * Fills a drop-good entry from a server LJGoodsInfo and reports readiness through a stored
 * handler.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtDropGood : LJDtDropGood
    {
        protected DataPreparedHandler handler;
        
        public LJPDtDropGood()
        {
        }
        
        //是否已收到服务器数据
        public bool Prepared { get; protected set; }
        
        public void Prepare( LJGoodsInfo info, DataPreparedHandler handler )
        {
            this.handler = handler;
            
            this.TabId = ( ushort )info.ConfigId;
            this.Count = ( ushort )info.Num;
            this.Type = ( DropGoodTypeEnum )( byte )info.TypeEnum;
            
            // No config is queried: the callback runs at once with null, so Prepared is true and
            // the handler has already run before Prepare returns.
            OnItemCfgQueried( null );
        }

        protected void OnItemCfgQueried( LJData data )
        {
            Prepared = true;

            if( null != handler )
            {
                handler();
            }
        }
    }
}
