/*
 * Forwards a shop-buy result. ProcessMessage takes fields from the response, puts them into a shop
 * operation and posts it to MsgTarget.Data as a change result under id 0xbb, the id the shop-store
 * query also uses.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;

    public class LJNetResShopBuy : LJShopBuyGoodsResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJShopBuyGoodsResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtShop.OPShopBuyRes res = new LJDtShop.OPShopBuyRes();
            // ShopType is cast to LJShopType with no range check. Index is stored as ShopItemIndex
            // and Num as CurNum.
            res.ShopType = (LJShopType) base.ShopType;
            res.ShopItemIndex = base.Index;
            res.CurNum = base.Num;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xbb, new LJDtOperationParam[] { res }));
        }
    }
}
