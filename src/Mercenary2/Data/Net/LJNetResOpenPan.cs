/*
 * Handles the exchange gold-start reply. ProcessMessage wraps this object in an OPOpenPanRes and
 * posts it to the Pan data set as a change result through the game's message bus.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResOpenPan : LJExchangeGoldStartResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExchangeGoldStartResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPan.OPOpenPanRes param = new LJDtPan.OPOpenPanRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPan, param));
        }
    }
}
