/*
 * Wraps the expedition fight-prepare reply. ProtocolCode identifies it, and ProcessMessage packs
 * this object into an OPExpeditionFightRes and posts it to the expedition data set as a query
 * result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;

namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResExpeditionPrepare : LJExpeditionFightPrepareResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExpeditionFightPrepareResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtExpedition.OPExpeditionFightRes param = new LJDtExpedition.OPExpeditionFightRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtExpediton, param));
        }
    }
}
