/*
 * Forwards the exclusive-refresh result to the data layer. ProcessMessage puts this response into
 * a plunder refresh operation and posts it to MsgTarget.Data as a query result under id 0xcb,
 * alongside the other plunder handlers.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveRefreshResult : LJExclusiveRefreshResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveRefreshResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlunder.OPExclusiveRefreshRes res = new LJDtPlunder.OPExclusiveRefreshRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xcb, new LJDtOperationParam[] { res }));
        }
    }
}
