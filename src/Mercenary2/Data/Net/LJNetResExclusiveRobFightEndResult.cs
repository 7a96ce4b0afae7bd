/*
 * Forwards the end-of-rob-fight result. ProcessMessage puts this response into a plunder operation
 * and posts it to MsgTarget.Data under id 0xcb. It is the only plunder handler here that sends a
 * change result instead of a query result.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveRobFightEndResult : LJExclusiveRobFightEndResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveRobFightEndResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlunder.OPExclusiveRobFightEndRes res = new LJDtPlunder.OPExclusiveRobFightEndRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xcb, new LJDtOperationParam[] { res }));
        }
    }
}
