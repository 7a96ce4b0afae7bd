/*
 * Handles the exchange get-info reply. ProcessMessage wraps this object in a QPPanInfoRes and
 * posts it to the Pan data set as a query result for that set to read.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResGetPanInfo : LJExchangeGetInfoResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExchangeGetInfoResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPan.QPPanInfoRes param = new LJDtPan.QPPanInfoRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPan, param));

        }
    }
}
