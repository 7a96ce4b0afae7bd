/*
 * Describes one piece of equipment by id, slot, enhancement experience and config row, with only
 * EquipState publicly settable.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtEquipment
    {
        public LJDtEquipment()
        {
            this.EquipState = EquipStateEnum.NoEquip;
        }

        public ushort Id { get; protected set; }
        public EquipStateEnum EquipState { get; set; }
        public EquipPosEnum Position { get; protected set; }
        public int CurMagicExp { get; protected set; }

        public LJDtEquipTab Tab { get; protected set; }
    }
}
