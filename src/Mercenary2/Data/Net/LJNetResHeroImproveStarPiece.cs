/*
 * Handles the hero star-piece improve reply. This object is wrapped in an
 * OPHeroImproveStarPieceRes and posted to the local player's data set as a change result, where
 * the set reads it through Res.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResHeroImproveStarPiece : LJHeroImproveStarPieceResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJHeroImproveStarPieceResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPHeroImproveStarPieceRes param = new LJDtPlayer.OPHeroImproveStarPieceRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
