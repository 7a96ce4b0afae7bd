/*
 * Puts the chat info reply into LJDtPlayerMe.OPChatInfoRes and sends it through LJGame.Instance to
 * the IdDtPlayerMe data object.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Chat settings reply; forwarded to PlayerMe as a query result.
    /// </summary>
    public class LJNetResChatInfo : LJChatInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChatInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPChatInfoRes param = new LJDtPlayerMe.OPChatInfoRes();
            param.Res = this;
            // A query result holding the reply; channel subscription replies reach the same data
            // later, as changes, through LJNetResChatSubscribeChannel.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
