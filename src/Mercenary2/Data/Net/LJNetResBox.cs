/*
 * Puts the character box list reply into LJDtPlayerMe.QPBoxInfoRes and sends it through
 * LJGame.Instance to IdDtPlayerMe.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Box list reply; forwarded to PlayerMe as a query result.
    /// </summary>
    public class LJNetResBox : LJCharBoxInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharBoxInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.QPBoxInfoRes param = new LJDtPlayerMe.QPBoxInfoRes();
            param.Res = this;
            // A query result carrying the reply in Res; a draw from a box comes back separately,
            // through LJNetResBoxDraw, as a change.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
