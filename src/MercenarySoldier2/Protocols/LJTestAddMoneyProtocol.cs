/*
 * A request that adds Num units of the money kind chosen by Type, so each message carries only one
 * kind.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //添加金钱
    public class LJTestAddMoneyProtocol : LJClientSendProtocolBase
    {
        public LJTestAddMoneyProtocol()
        {
        }

        /// <summary>
        /// 金钱类型
        /// </summary>
        public LJMoneyTypeEnum Type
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
