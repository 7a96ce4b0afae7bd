/*
 * Forwards the exclusive material-details result to the data layer. ProcessMessage puts this
 * response into a player-me plunder material-bag operation and posts it to MsgTarget.Data under id
 * 0xb8. It goes as a query result rather than a change result.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveGetMaterialDetailsResult : LJExclusiveGetMaterialDetailsResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveGetMaterialDetailsResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPPlunderMaterialBagRes res = new LJDtPlayerMe.OPPlunderMaterialBagRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
