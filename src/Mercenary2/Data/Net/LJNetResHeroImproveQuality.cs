/*
 * Handles the hero quality-improve reply. This object goes into an OPHeroImproveQualityRes, which
 * is posted to the local player's data set as a change result; the set reads the reply through
 * Res.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResHeroImproveQuality : LJHeroImproveQualityResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJHeroImproveQualityResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPHeroImproveQualityRes param = new LJDtPlayer.OPHeroImproveQualityRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }

    }
}
