/*
 * Forwards the platform-switch query result. ProcessMessage puts a reference to this response into
 * a switch-platform query operation and posts it to MsgTarget.Data as a change result under the
 * LJDataGlobal.IdDtSwitchPlatform id.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResSwitchPlatformQuery : LJPlatformSwitchQueryResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJPlatformSwitchQueryResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtSwitchPlatform.OPSwitchPlatformQueryRes res = new LJDtSwitchPlatform.OPSwitchPlatformQueryRes();
            res.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtSwitchPlatform, new LJDtOperationParam[] { res }));
        }
    }
}
