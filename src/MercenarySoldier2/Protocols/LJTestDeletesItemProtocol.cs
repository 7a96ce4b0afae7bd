/*
 * A request that removes items, packing every position and count into the single Data string
 * instead of a list.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 删除物品
    /// </summary>
    public class LJTestDeletesItemProtocol : LJClientSendProtocolBase
    {
        public LJTestDeletesItemProtocol()
        {
        }

        /// <summary>
        /// 位置/件数;位置/件数
        /// </summary>
        public string Data
        {
            get;
            set;
        }
    }
}
