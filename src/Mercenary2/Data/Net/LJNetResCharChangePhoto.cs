/*
 * Puts the icon change reply into LJDtPlayer.OPCharChangePhotoRes and sends it through
 * LJGame.Instance to IdDtPlayerMe.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Head icon change reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResCharChangePhoto : LJCharChangeIconResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeIconResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPCharChangePhotoRes param = new LJDtPlayer.OPCharChangePhotoRes();
            param.Res = this;
            // The parameter type is nested in LJDtPlayer, but the target id is IdDtPlayerMe, so
            // the PlayerMe data receives it as a change.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
