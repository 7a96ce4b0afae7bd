/*
 * Puts the gift draw reply into LJDtPlayerMe.OPDrawGiftRes and sends it through LJGame.Instance to
 * IdDtPlayerMe.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Gift code reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResDrawGift : LJCharDrawGiftResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharDrawGiftResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPDrawGiftRes param = new LJDtPlayerMe.OPDrawGiftRes();
            param.Res = this;
            // A change result with the whole reply in Res; the data side reads the gift outcome
            // from the server's fields.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
