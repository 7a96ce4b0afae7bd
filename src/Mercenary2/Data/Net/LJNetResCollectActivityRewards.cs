using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Answers LJNetReqCollectActivityRewards: the activity's reward taken, its goods and the
    /// activity's changed content go to PlayerMe as a collect result.
    /// </summary>
    public class LJNetResCollectActivityRewards : LJOperatingActivityReceiveResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJOperatingActivityReceiveResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPActivitCollectRewardsResult param = new LJDtPlayerMe.OPActivitCollectRewardsResult();
            param.id = Id;
            param.index = Index;
            param.GoodsInfo = GoodsInfo;
            param.Changes = Changes;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
