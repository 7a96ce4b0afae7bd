/*
 * Puts the channel subscribe reply into LJDtPlayerMe.OPSubscribeChannelRes and sends it through
 * LJGame.Instance to IdDtPlayerMe.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Channel subscribe reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResChatSubscribeChannel : LJChatSubscribeChannelResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJChatSubscribeChannelResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPSubscribeChannelRes param = new LJDtPlayerMe.OPSubscribeChannelRes();
            param.Res = this;
            // Sent as a change result with the whole reply in Res, so the PlayerMe data reads the
            // subscription outcome from the server's fields.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
