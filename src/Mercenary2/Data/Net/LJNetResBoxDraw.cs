/*
 * Puts the box draw reply into LJDtPlayerMe.OPBoxDrawRes and sends it to IdDtPlayerMe through
 * LJGame.Instance.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Box draw reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResBoxDraw : LJCharBoxDrawResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharBoxDrawResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPBoxDrawRes param = new LJDtPlayerMe.OPBoxDrawRes();
            param.Res = this;
            // A change result, unlike the box list reply, which goes as a query result; the reply
            // itself rides in Res.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
