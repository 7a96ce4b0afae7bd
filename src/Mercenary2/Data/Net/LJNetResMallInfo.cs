/*
 * Handles the special-shop info reply. This object goes into an OPMallInfoRes, which is posted to
 * the shop data set as a query result rather than a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMallInfo : LJShopSpecialInfoResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJShopSpecialInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtShop.OPMallInfoRes param = new LJDtShop.OPMallInfoRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtShop, param));
        }
    }
}
