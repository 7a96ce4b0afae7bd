using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Forwards the Caldalio client login reply to the LoginLogic data set as a query result, carrying
    /// this object.
    /// </summary>
    public class LJNetResCaldalioLogin : LJCaldalioClientLoginResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCaldalioClientLoginResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtLogin.OPCaldalioLoginRes param = new LJDtLogin.OPCaldalioLoginRes();
            param.Res = this;
            // Shares the LoginLogic set with the plain login reply; the parameter type tells the
            // two apart.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtLogin, param)); 
        }
    }
}
