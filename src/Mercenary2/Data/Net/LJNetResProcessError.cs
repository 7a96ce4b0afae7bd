using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// The server's refusal of a request: its error id goes to the error data as a Server error,
    /// which shows the text of E_S&lt;id&gt;, as LJUIUtils.ShowUIErrorInfo shows the client's own.
    /// </summary>
    public class LJNetResProcessError : LJProcessErrorProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJProcessErrorCmd; }
        }

        public void ProcessMessage()
        {
            LJDtError.OPError opArg = new LJDtError.OPError();
            opArg.ErrorId = ErrorId;
            opArg.ErrorType = LJDtError.TypeEnum.Server;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtError, opArg));
        }
    }
}
