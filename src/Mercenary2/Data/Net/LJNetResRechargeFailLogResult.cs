/*
 * Forwards the recharge-failure log result. ProcessMessage puts this response into a VIP-pay
 * operation and posts it to MsgTarget.Data as a query result under id 0xc5. LJNetVipMessageResult
 * also uses that id for its VIP-pay change.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResRechargeFailLogResult : LJRechargeFaildLogResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJRechargeFaildLogResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtVipPay.OPRechargeFailLogReqResult result = new LJDtVipPay.OPRechargeFailLogReqResult();
            result.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xc5, new LJDtOperationParam[] { result }));
        }
    }
}
