/*
 * Puts the arena record list reply into LJDtArena.OPArenaRecordResult and sends it through
 * LJGame.Instance to IdDtArena.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Battle record reply; forwarded to Arena as a query result.
    /// </summary>
    public class LJNetResArenaRecord : LJArenaRecordInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaRecordInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaRecordResult param = new LJDtArena.OPArenaRecordResult();
            param.Res = this;
            // A query result with the full list; records added later come through
            // LJNetResCharInfoChange as OPArenaRecordAdd changes.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
