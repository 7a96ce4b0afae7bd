/*
 * Forwards the battle-report result to the data layer. ProcessMessage puts a reference to this
 * response into a player-me report operation and posts it to MsgTarget.Data as a change result
 * under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResReportGet : LJGetBattleReportResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJGetBattleReportResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPReportGetResult result = new LJDtPlayerMe.OPReportGetResult();
            result.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { result }));
        }
    }
}
