/*
 * Forwards the master-task list result to the data layer. ProcessMessage puts this whole response
 * into a main-task info operation and posts it to MsgTarget.Data as a query result under id 0xbd.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResTaskMainInfo : LJGetMasterTasksResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJGetMasterTasksResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtTask.OPTaskMainInfoRes res = new LJDtTask.OPTaskMainInfoRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xbd, new LJDtOperationParam[] { res }));
        }
    }
}
