/*
 * Handles the plain client login reply. It marks LoginResult as Logined, then wraps this object in
 * an OPLoginResultRes and posts it to the login data set as a query result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResLogin : LJClientLoginResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJClientLoginResultCmd; }
        }

        public LoginResultEnum LoginResult { get; protected set; }

        public void ProcessMessage()
        {
            // Set before sending because the data set receives this same object through Res and
            // can read LoginResult from it.
            LoginResult = LoginResultEnum.Logined;
            LJDtLogin.OPLoginResultRes param = new LJDtLogin.OPLoginResultRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtLogin, param)); 
        }
    }
}
