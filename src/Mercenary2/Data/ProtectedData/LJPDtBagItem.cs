/*
 * Fills a bag item from the server's detail data, then looks up its icon and quality in the config
 * table for its type and reports completion. Prepare stores the callback and sends the config
 * query. OnItemQueried reads the row for ItemId, sets Prepared and calls the callback.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtBagItem : LJDtBagItem
    {
        protected DataPreparedHandler handler;

        public LJPDtBagItem()
        {
        }

        public bool Prepared
        {
            get;
            protected set;
        }

        public void Prepare( LJBagItemDetailResult info, DataPreparedHandler handler )
        {
            this.handler = handler;
            Pos = info.Pos;
            ItemId = info.ItemId;
            JoinTime = info.JoinTime;
            Number = info.Number;
            ResType = info.ResType;
            // Equipment rows come from the equipment config and every other type uses the item
            // config. Each table is loaded whole through QPAll.
            if ( ResType == LJItemTypeEnum.Equip )
            {
                LJGame.Instance.SendMessage( this, MsgTarget.Data,
                    new LJMsgDtQuery( LJDataGlobal.IdDtCfgEquipment, OnItemQueried, new LJData.QPAll( ) ) );
            }
            else
            {
                LJGame.Instance.SendMessage( this, MsgTarget.Data,
                    new LJMsgDtQuery( LJDataGlobal.IdDtCfgItem, OnItemQueried, new LJData.QPAll( ) ) );
            }
        }

        public void Change( LJBagItemDetailResult info )
        {
            if ( Pos == info.Pos && ItemId == info.ItemId )
            {
            }
        }

        protected void OnItemQueried( LJData data )
        {
            // This branch must match the one taken in Prepare, because ResType decides which
            // config type the result is cast to.
            if ( ResType == LJItemTypeEnum.Equip )
            {
                LJDtEquipCfg cfg = data as LJDtEquipCfg;
                if ( cfg != null )
                {
                    LJDtEquipTab tab = cfg.GetTab( ItemId ) as LJDtEquipTab;
                    if ( tab != null )
                    {
                        iconResId = tab.IconResId;
                        Quality = tab.Quality;
                    }
                }
            }
            else
            {
                LJDtPItemCfg cfg = data as LJDtPItemCfg;
                if ( cfg != null )
                {
                    LJDtPItemTab tab = cfg.GetTab( ItemId ) as LJDtPItemTab;
                    if ( tab != null )
                    {
                        iconResId = tab.IconResId;
                        Quality = tab.Quality;
                    }
                }
            }
            // Prepared is set and the callback runs even when the config or row is missing, which
            // leaves iconResId and Quality unchanged.
            Prepared = true;
            if ( handler != null )
            {
                handler.Invoke( );
            }
        }
    }
}
