/*
 * Turns the server's exclusive-compose result into a data-layer update. ProtocolCode names the
 * matching result command. ProcessMessage puts this whole response into a player-me compose
 * operation and posts it to MsgTarget.Data as a change result under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveComposeResult : LJExclusiveComposeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveComposeResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPExclusiveComposeRes res = new LJDtPlayerMe.OPExclusiveComposeRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
