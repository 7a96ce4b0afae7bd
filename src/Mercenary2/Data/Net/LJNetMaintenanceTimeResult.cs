/*
 * Handles the maintenance time message: ProcessMessage wraps this response in an OPMaintenanceRes
 * and sends it to the data side as a set-change result addressed to the PlayerMe data id.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Maintenance time notice; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetMaintenanceTimeResult : LJMaintenanceTimeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            // GetResponseTypes reads this code to route LJMaintenanceTimeResultCmd messages to
            // this class.
            get { return LJProtocolCode.LJMaintenanceTimeResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPMaintenanceRes param = new LJDtPlayerMe.OPMaintenanceRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
