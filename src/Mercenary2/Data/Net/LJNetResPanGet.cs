/*
 * Handles the exchange award reply. ProcessMessage posts a new OPGetRewardRes to the Pan data set
 * as a change result; it does not set Res, so no reply field goes with it.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResPanGet : LJExchangeGetAwardResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExchangeGetAwardResultCmd; }
        }
        public void ProcessMessage()
        {
            LJDtPan.OPGetRewardRes param = new LJDtPan.OPGetRewardRes();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPan, param));

        }
    }
}
