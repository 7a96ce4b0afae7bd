/*
 * Passes this server-time reply to the login data: it goes into OPCheckServerTimeRes as Res and is
 * posted as a query result, the parameter PartServerTime in LJPDtLogin reads to set ServerTime.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Server time reply; forwarded to Login as a query result.
    /// </summary>
    public class LJNetResServerTime : LJServerTimeQueryResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJServerTimeQueryResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtLogin.OPCheckServerTimeRes param = new LJDtLogin.OPCheckServerTimeRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtLogin, param));
        }
    }
}
