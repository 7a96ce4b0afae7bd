/*
 * A request that adds Num of one item by ItemId; the batch insert request packs many such pairs
 * into a single string.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    //添加物品
    public class LJTestInsertItemProtocol : LJClientSendProtocolBase
    {
        public LJTestInsertItemProtocol()
        {
        }

        public int ItemId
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
