/*
 * Holds two warehouse requests: merging names the equipment by EquipId, and selling names the
 * goods by ConfigId with a Num count to sell.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    //合成
    public class LJWarehouseMergeEquipProtocol : LJClientSendProtocolBase
    {
        public LJWarehouseMergeEquipProtocol()
        {
        }

        public int EquipId
        {
            get;
            set;
        }
    }

    //出售
    public class LJWarehouseSellGoodsProtocol : LJClientSendProtocolBase
    {
        public LJWarehouseSellGoodsProtocol()
        {
        }

        public int ConfigId
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }
    }
}
