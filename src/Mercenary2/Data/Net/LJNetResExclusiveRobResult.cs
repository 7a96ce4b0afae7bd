/*
 * Forwards the exclusive-rob result to the data layer. ProcessMessage puts this whole response
 * into a plunder rob operation and posts it to MsgTarget.Data as a query result under id 0xcb.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveRobResult : LJExclusiveRobResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveRobResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlunder.OPExclusiveRobRes res = new LJDtPlunder.OPExclusiveRobRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xcb, new LJDtOperationParam[] { res }));
        }
    }
}
