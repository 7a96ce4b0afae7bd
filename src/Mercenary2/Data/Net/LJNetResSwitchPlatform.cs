/*
 * Forwards the platform-switch result. ProcessMessage puts this response into a switch-platform
 * operation and posts it as a change result. It uses the named id LJDataGlobal.IdDtSwitchPlatform
 * rather than a numeric literal, as do its two sibling switch-platform handlers.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResSwitchPlatform : LJPlatformSwitchResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJPlatformSwitchResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtSwitchPlatform.OPSwitchPlatformRes res = new LJDtSwitchPlatform.OPSwitchPlatformRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtSwitchPlatform, new LJDtOperationParam[] { res }));
        }
    }
}
