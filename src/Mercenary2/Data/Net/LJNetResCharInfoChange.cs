using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
