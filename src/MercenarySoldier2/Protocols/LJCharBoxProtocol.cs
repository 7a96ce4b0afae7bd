/*
 * Request payloads for boxes: listing them, drawing from a box type a number of times, and
 * collecting goods by index.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// Has no fields, so the request type alone carries the meaning.
    /// </summary>
    public class LJCharBoxInfosProtocol : LJClientSendProtocolBase { }

    public class LJCharBoxDrawProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 宝箱类型
        /// </summary>
        public LJBoxTypeEnum BoxType { get; set; }

        /// <summary>
        /// 抽取方式
        /// </summary>
        public short Times { get; set; }
    }

    public class LJCharBoxAcquireGoodsProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 领取物品的编号
        /// </summary>
        public short Index{ get; set; }
    }   

}
