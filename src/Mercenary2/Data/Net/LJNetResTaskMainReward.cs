/*
 * Forwards the master-task award result to the data layer. ProcessMessage puts this whole response
 * into a main-task reward operation and posts it to MsgTarget.Data as a change result under id
 * 0xbd.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResTaskMainReward : LJGetMasterTaskAwardResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJGetMasterTaskAwardResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtTask.OPTaskMainRewardRes res = new LJDtTask.OPTaskMainRewardRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xbd, new LJDtOperationParam[] { res }));
        }
    }
}
