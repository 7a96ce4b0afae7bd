using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Answers LJNetReqDrawBoxPickup: the box goods taken (one index, or -1 for all) go to PlayerMe
    /// as a pick-up success.
    /// </summary>
    public class LJNetResDrawBoxPickup : LJCharBoxAcquireGoodsResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharBoxAcquireGoodsResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPBoxPickupSuccessRes param = new LJDtPlayerMe.OPBoxPickupSuccessRes();
            param.PickupId = Index;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
