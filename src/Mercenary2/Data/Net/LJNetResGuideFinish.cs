/*
 * Handles the guide-finish reply by wrapping this object in a QPGuideRes. It posts that to the
 * guide data set as a query result, so the reply's fields reach the set through Res.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResGuideFinish : LJCharGuideFinishResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get {return LJProtocolCode.LJCharGuideFinishResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtGuide.QPGuideRes param = new LJDtGuide.QPGuideRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtGuide, param)); 
        }
    }
}
