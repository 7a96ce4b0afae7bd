/*
 * Splits one end reply into two data messages, each wrapping the same reply object in an op type
 * that belongs to the receiving data. Both go out through LJGame.Instance.SendMessage to
 * MsgTarget.Data; only the message kind differs, a change result for the player and a query result
 * for the fight.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Daily battle end: PlayerMe takes it as a change, then PVEFight as the query result.
    /// </summary>
    public class LJNetResActivityFightEnd : LJActivityFightEndResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJActivityFightEndResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPActivityFightEndRes param = new LJDtPlayerMe.OPActivityFightEndRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));

            LJDtPVEFight.OPActivityFightEndRes param2 = new LJDtPVEFight.OPActivityFightEndRes();
            param2.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPVEFight, param2));
        }
    }
}
