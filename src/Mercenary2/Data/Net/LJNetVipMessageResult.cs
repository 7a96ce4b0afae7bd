/*
 * Splits one VIP message result into two data-layer updates posted in a fixed order. First,
 * MonthCards alone goes into a player-me month-card change under id 0xb8. Then the whole response
 * goes into a VIP-pay change under id 0xc5.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetVipMessageResult : LJVipMessageResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJVipMessageResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPChangeMonthCardRes res = new LJDtPlayerMe.OPChangeMonthCardRes();
            res.MonthCard = base.MonthCards;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
            // This second operation carries the entire response, including the MonthCards already
            // sent above.
            LJDtVipPay.OPVipMessageResult result = new LJDtVipPay.OPVipMessageResult();
            result.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xc5, new LJDtOperationParam[] { result }));
        }
    }
}
