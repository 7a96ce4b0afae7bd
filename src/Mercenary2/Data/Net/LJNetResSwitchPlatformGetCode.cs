/*
 * Forwards the result of generating a platform-switch code. ProcessMessage puts this whole
 * response into a switch-platform get-code operation and posts it to MsgTarget.Data as a change
 * result under LJDataGlobal.IdDtSwitchPlatform, the same target as the other switch handlers.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResSwitchPlatformGetCode : LJGeneratePlatformSwitchCodeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJGeneratePlatformSwitchCodeResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtSwitchPlatform.OPSwitchPlatformGetCodeRes res = new LJDtSwitchPlatform.OPSwitchPlatformGetCodeRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtSwitchPlatform, new LJDtOperationParam[] { res }));
        }
    }
}
