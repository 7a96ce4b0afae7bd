/*
 * Forwards the rob-record result to the data layer. ProcessMessage puts this response into a
 * plunder operation and posts it to MsgTarget.Data as a query result under id 0xcb, the id each
 * plunder handler here uses.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveGetRobRecodeResult : LJExclusiveGetRobRecodeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveGetRobRecodeResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlunder.OPExclusiveGetRobRecodeRes res = new LJDtPlunder.OPExclusiveGetRobRecodeRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xcb, new LJDtOperationParam[] { res }));
        }
    }
}
