/*
 * Handles the special-shop purchase reply. This object goes into an OPMallBuyRes, which is posted
 * to the shop data set as a change result, since a purchase alters shop state.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMallBuy : LJShopSpecialBuyGoodsResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJShopSpecialBuyGoodsResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtShop.OPMallBuyRes param = new LJDtShop.OPMallBuyRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtShop, param));
        }
    }
}
