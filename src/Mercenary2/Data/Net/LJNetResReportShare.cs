/*
 * Signals that a battle-share result arrived. ProcessMessage posts a player-me share operation as
 * a change result under id 0xb8 but sets no fields on it. None of this response's data reaches the
 * data layer; only its arrival does.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResReportShare : LJShareBattleResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJShareBattleResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPReportShareRes param = new LJDtPlayerMe.OPReportShareRes();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { param }));
        }
    }
}
