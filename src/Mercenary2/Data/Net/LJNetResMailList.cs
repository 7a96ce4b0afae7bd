/*
 * Handles the mail list reply by wrapping this object in an OPMailRes. It posts that to the local
 * player's data set as a query result, where the set reaches the list through Res.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMailList : LJMailListResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJMailListResultCmd; }
        }
        public void ProcessMessage()
        {
            LJDtPlayerMe.OPMailRes param = new LJDtPlayerMe.OPMailRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param)); 
        }
    }
}
