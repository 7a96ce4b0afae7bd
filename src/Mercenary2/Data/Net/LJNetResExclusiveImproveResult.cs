/*
 * Forwards the exclusive-improve result. ProcessMessage stores a reference to this response in a
 * player-me improve operation, so the data side receives the whole object rather than chosen
 * fields. The operation is posted to MsgTarget.Data as a change result under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveImproveResult : LJExclusiveImproveResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveImproveResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPExclusiveImproveRes res = new LJDtPlayerMe.OPExclusiveImproveRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
