/*
 * Posts this expedition fight-end reply to the expedition data (IdDtExpediton) inside an
 * OPExpeditionFightEndRes parameter, sent through LJGame to the Data target.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Expedition battle end reply; forwarded to Expedition as a query result.
    /// </summary>
    public class LJNetResExpeditionEnd : LJExpeditionFighteEndResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExpeditionFightEndResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtExpedition.OPExpeditionFightEndRes param = new LJDtExpedition.OPExpeditionFightEndRes();
            param.Res = this;
            // Although the parameter is an OP type, it is delivered as a query result, as the
            // expedition info reply also is.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtExpediton, param));
        }
    }
}
