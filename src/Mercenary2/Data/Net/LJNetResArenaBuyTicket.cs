/*
 * Puts the ticket purchase reply into LJDtArena.OPArenaBuyTicketResult and sends it through
 * LJGame.Instance to the data object with id IdDtArena.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Ticket purchase reply; forwarded to Arena as a change.
    /// </summary>
    public class LJNetResArenaBuyTicket : LJArenaBuyTicketResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaBuyTicketResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaBuyTicketResult param = new LJDtArena.OPArenaBuyTicketResult();
            param.Res = this;
            // Sent as a change result, unlike the arena info and ranking replies, which go as
            // query results.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
