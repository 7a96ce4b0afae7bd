/*
 * A request that adds many items at once, all packed into the single Items string rather than a
 * list.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    //批量添加物品  格式为一个配置Id一个物品Id 加上逗号分隔
    //如 101,3;102,2;
    public class LJTestBatchInsertItemsProtocol : LJClientSendProtocolBase
    {
        public LJTestBatchInsertItemsProtocol()
        {
        }

        public string Items
        {
            get;
            set;
        }
    }
}
