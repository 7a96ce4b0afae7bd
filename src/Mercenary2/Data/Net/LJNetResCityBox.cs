/*
 * Puts the city box pick reply into LJDtPlayerMe.OPGetCityBoxInfoRes and sends it through
 * LJGame.Instance to the IdDtPlayerMe data object.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// City box reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResCityBox : LJCharPickCityBoxResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharPickCityBoxResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPGetCityBoxInfoRes param = new LJDtPlayerMe.OPGetCityBoxInfoRes();
            param.Res = this;
            // Goes as a change result even though its parameter is named for getting info, since
            // the message class sets the kind.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
