/*
 * Puts the lineup change reply into LJDtArena.OPArenaLineupResult and sends it through
 * LJGame.Instance to the data object IdDtArena.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Lineup change reply; forwarded to Arena as a change.
    /// </summary>
    public class LJNetResArenaLineup : LJArenaChangeLineupResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaChangeLineupResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaLineupResult param = new LJDtArena.OPArenaLineupResult();
            param.Res = this;
            // Goes as a change result with the whole reply in Res; the data side reads the
            // server's lineup fields from it.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
