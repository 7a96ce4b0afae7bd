/*
 * Fills an equipment entry either from an LJHeroEquipInfo or from an id and slot, then sends a
 * query for the equipment config. OnEquipCfgQueried resolves Tab from Id, sets Prepared and calls
 * the stored handler, so Tab is only meaningful once that handler fires.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtEquipment : LJDtEquipment
    {
        protected DataPreparedHandler handler;
        
        public LJPDtEquipment()
        {
        }

        //是否已收到服务器数据
        public bool Prepared { get; protected set; }
        public bool Equiped { get; protected set; }

        public void Prepare( LJHeroEquipInfo info, DataPreparedHandler handler )
        {
            this.handler = handler;
            
            Id = ( ushort )info.Config;
            Position = ( EquipPosEnum )( byte )info.Position;
            Equiped = true;
            EquipState = EquipStateEnum.Equiped;

            this.CurMagicExp = info.EnhanceExp;
            
            LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery(
                LJDataGlobal.IdDtCfgEquipment, OnEquipCfgQueried, new LJData.QPAll() ) );
        }

        /// <summary>
        /// Unlike the other overload this leaves EquipState and CurMagicExp untouched, so a fresh
        /// object keeps NoEquip and 0.
        /// </summary>
        public void Prepare( ushort id, EquipPosEnum pos, DataPreparedHandler handler )
        {
            this.handler = handler;
            
            Id = id;
            Position = pos;
            Equiped = false;

            LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery(
                LJDataGlobal.IdDtCfgEquipment, OnEquipCfgQueried, new LJData.QPAll() ) );
        }

        protected void OnEquipCfgQueried( LJData data )
        {
            var itemCfg = data as LJDtEquipCfg;

            // If the reply is not an LJDtEquipCfg, Tab keeps its prior value, yet Prepared is
            // still set and the handler still runs.
            if( null != itemCfg )
            {
                this.Tab = itemCfg.GetTab( Id ) as LJDtEquipTab;
            }
            
            Prepared = true;

            if( null != handler )
            {
                handler();
            }
        }
    }
}
