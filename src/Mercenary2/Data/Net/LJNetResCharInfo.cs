/*
 * Puts the character info reply into LJDtPlayer.OPBaseRes and sends it through LJGame.Instance to
 * the IdDtPlayerMe data object.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character info reply; forwarded to PlayerMe as a query result.
    /// </summary>
    public class LJNetResCharInfo : LJCharInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPBaseRes param = new LJDtPlayer.OPBaseRes();
            param.Res = this;
            // Carries the whole reply; later level and experience updates arrive through
            // LJNetResCharInfoChange as OPCharInfoChangeRes.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
