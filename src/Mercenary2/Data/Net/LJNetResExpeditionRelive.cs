/*
 * Handles the expedition relive reply by wrapping this object in an OPExpeditionReliveRes. It
 * posts that to the expedition data set as a change result rather than a query result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResExpeditionRelive : LJExpeditionReliveResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExpeditionReliveResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtExpedition.OPExpeditionReliveRes param = new LJDtExpedition.OPExpeditionReliveRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtExpediton, param)); 
        }
    }
}
