using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// A player was added to the black list; forwarded to PlayerMe as a change (the chat screen
    /// adds the player it picked).
    /// </summary>
    public class LJNetResChatAddBlacklist : LJClientReicveProtocolBase, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJChatAddBlacklistResultCmd; }
        }

        public void ProcessMessage()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.OPAddBlackListRes()));
        }
    }

    /// <summary>
    /// A player was removed from the black list; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResChatRemoveBlacklist : LJClientReicveProtocolBase, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJChatRemoveBlacklistResultCmd; }
        }

        public void ProcessMessage()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.OPRemoveBlackListRes()));
        }
    }
}
