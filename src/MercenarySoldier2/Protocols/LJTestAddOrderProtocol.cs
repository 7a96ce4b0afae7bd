/*
 * Carries one payment order record for a character: the order and product ids, Uin, the amount
 * paid, a result code, the creation time and the channel. The class holds values only, so any
 * checking of the order or of ResultCode happens wherever the request is handled.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 加订单，能发充值记录(ApplePayComplete未完成的Verify失败，可以起线程批量验证，未解决的批量发补偿邮件)
    /// </summary>
    public class LJTestAddOrderProtocol : LJClientSendProtocolBase
    {
        public LJTestAddOrderProtocol()
        {
        }


        public string CharId
        {
            get;
            set;
        }

        public string OrderId
        {
            get;
            set;
        }

        public string Uin
        {
            get;
            set;
        }

        public string ProductId
        {
            get;
            set;
        }

        public int PayMoney
        {
            get;
            set;
        }

        public int ResultCode
        {
            get;
            set;
        }

        public DateTime OrderCreateTime
        {
            get;
            set;
        }

        public string Channel
        {
            get;
            set;
        }

       
    }
}
