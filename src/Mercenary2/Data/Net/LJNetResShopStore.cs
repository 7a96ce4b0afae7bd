/*
 * Forwards the shop-info result to the data layer. ProcessMessage puts this whole response into a
 * shop store operation and posts it to MsgTarget.Data as a query result under id 0xbb.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResShopStore : LJShopInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJShopInfoResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtShop.OPShopStoreRes res = new LJDtShop.OPShopStoreRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xbb, new LJDtOperationParam[] { res }));
        }
    }
}
