/*
 * Handles the expedition reset reply. ProcessMessage wraps this object in an OPExpeditionResetRes
 * and posts it to the expedition data set as a change result through the game's message bus.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResExpeditionReset : LJExpeditionResetResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExpeditionResetResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtExpedition.OPExpeditionResetRes param = new LJDtExpedition.OPExpeditionResetRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtExpediton, param));
        }
    }
}
