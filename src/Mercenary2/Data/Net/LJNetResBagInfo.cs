/*
 * Puts the character bag list reply into LJDtPlayerMe.OPBagRes and sends it through
 * LJGame.Instance to the IdDtPlayerMe data object.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Bag list reply; forwarded to PlayerMe as a query result.
    /// </summary>
    public class LJNetResBagInfo : LJCharBagInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharBagInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPBagRes param = new LJDtPlayerMe.OPBagRes();
            param.Res = this;
            // A query result with the whole list; later bag changes arrive from
            // LJNetResCharInfoChange as OPBagChangeRes changes.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
