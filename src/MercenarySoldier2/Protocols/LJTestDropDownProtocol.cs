/*
 * A request that names a drop list by DropId, with OptType choosing the kind of operation; the
 * same enum also types LJOperate.OptType.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 购买掉落列表的掉落
    /// </summary>
    public class LJTestDropDownProtocol : LJClientSendProtocolBase
    {
        public LJTestDropDownProtocol()
        {
        }

        public int DropId
        {
            get;
            set;
        }

        /// <summary>
        /// 零花还是掉落
        /// </summary>
        public LJOptTypeEnum OptType
        {
            get;
            set;
        }

    }

}
