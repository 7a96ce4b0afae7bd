/*
 * Forwards the PVE reset-mission result to the data layer. ProcessMessage puts this whole response
 * into a player-me reset-mission operation and posts it to MsgTarget.Data as a change result under
 * id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResResetMission : LJPVEResetMissionResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJPVEResetMissionResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPResetMissionRes res = new LJDtPlayerMe.OPResetMissionRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
