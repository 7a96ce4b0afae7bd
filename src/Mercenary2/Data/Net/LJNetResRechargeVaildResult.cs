/*
 * Forwards the recharge-valid result to the data layer. ProcessMessage puts this whole response
 * into a VIP-pay operation and posts it to MsgTarget.Data as a query result under id 0xc5, the
 * same id as the failure-log handler.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResRechargeVaildResult : LJRechargeVaildResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJRechargeVaildResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtVipPay.OPRechargeVaildResult result = new LJDtVipPay.OPRechargeVaildResult();
            result.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xc5, new LJDtOperationParam[] { result }));
        }
    }
}
