/*
 * Handles the hero star-improve reply. This object goes into an OPHeroImproveStarRes, which is
 * posted to the local player's data set as a change result; the set reads the reply through Res.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResHeroImproveStar : LJHeroImproveStarResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJHeroImproveStarResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPHeroImproveStarRes param = new LJDtPlayer.OPHeroImproveStarRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
