/*
 * Turns the prepare reply into a message for the data side. ProcessMessage wraps the reply as Res
 * in an op object and posts it to MsgTarget.Data through LJGame.Instance.SendMessage, without
 * reading any of its fields itself.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Daily battle prepare reply; forwarded to PVEFight as a query result.
    /// </summary>
    public class LJNetResActivityFight : LJActivityFightPrepareResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJActivityFightPrepareResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPVEFight.OPActivityFightBeginRes param = new LJDtPVEFight.OPActivityFightBeginRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPVEFight, param));
        }
    }
}
