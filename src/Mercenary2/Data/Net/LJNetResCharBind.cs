/*
 * Puts the account bind reply into LJDtLogin.OPBindAccountRes and sends it through LJGame.Instance
 * to the data object IdDtLogin.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Account bind reply; forwarded to Login as a change.
    /// </summary>
    public class LJNetResCharBind : LJCharBindResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharBindResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtLogin.OPBindAccountRes param = new LJDtLogin.OPBindAccountRes();
            param.Res = this;
            // Unlike most character replies here, this targets the login data rather than
            // PlayerMe; it goes as a change result.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtLogin, param));
        }
    }
}
