/*
 * Forwards the daily-task award result. ProcessMessage puts this response into a task reward
 * operation and posts it to MsgTarget.Data under id 0xbd. Unlike the info handlers, it sends a
 * change result rather than a query result.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResTaskDailyReward : LJGetDailyTaskAwardResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJGetDailyTaskAwardResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtTask.OPTaskDailyRewardRes res = new LJDtTask.OPTaskDailyRewardRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xbd, new LJDtOperationParam[] { res }));
        }
    }
}
