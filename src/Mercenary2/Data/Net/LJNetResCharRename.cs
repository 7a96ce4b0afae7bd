/*
 * Puts the rename reply into LJDtPlayer.OPCharRenameRes and sends it through LJGame.Instance to
 * IdDtPlayerMe.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Rename reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResCharRename : LJCharRenameResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharRenameResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPCharRenameRes param = new LJDtPlayer.OPCharRenameRes();
            param.Res = this;
            // A change result with the whole reply in Res; like the icon change, its parameter
            // type is nested in LJDtPlayer but is routed to PlayerMe.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
