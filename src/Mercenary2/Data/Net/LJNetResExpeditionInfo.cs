/*
 * Turns this expedition info reply into an OPExpeditionInfoRes parameter holding the reply object
 * and posts it to the expedition data through LJGame's Data message target.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Expedition info reply; forwarded to Expedition as a query result.
    /// </summary>
    public class LJNetResExpeditionInfo : LJExpeditionInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExpeditionInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtExpedition.OPExpeditionInfoRes param = new LJDtExpedition.OPExpeditionInfoRes();
            param.Res = this;
            // Shares IdDtExpediton and the query-result message with the fight-end reply; only the
            // parameter type tells the two apart.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtExpediton, param));
        }
    }
}
