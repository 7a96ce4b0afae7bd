/*
 * Handles the gold exchange reply. ProcessMessage wraps this object in an OPPlayRes and posts it
 * to the Pan data set as a change result through the game's message bus.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResPanPlay : LJCharExchangeGoldResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExchangeGoldResultCmd; }
        }
        public void ProcessMessage()
        {
            LJDtPan.OPPlayRes param = new LJDtPan.OPPlayRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPan, param)); 
        }
    }
}
