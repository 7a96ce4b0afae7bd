/*
 * Takes a chat message the server pushes and hands it to PlayerMe's data as a change result, sent
 * through the game's data message target.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// A chat message pushed by the server; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResChatSendMessageNotify : LJChatSendMessageNotifyProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJChatSendMessageNotifyCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPChatSendMessageNotify param = new LJDtPlayerMe.OPChatSendMessageNotify();
            // The change carries this response object itself rather than copies of its fields.
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
