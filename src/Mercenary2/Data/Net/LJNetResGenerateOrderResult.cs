/*
 * Handles the generate-order reply by wrapping this object in an OPGenerateOrderResult. It posts
 * that as a query result to the VipPay data set, which reaches the reply fields through Res.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResGenerateOrderResult : LJGenerateOrderResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJGenerateOrderResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtVipPay.OPGenerateOrderResult param = new LJDtVipPay.OPGenerateOrderResult();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtVipPay, param)); 
        }
    }
}
