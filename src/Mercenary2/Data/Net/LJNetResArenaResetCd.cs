/*
 * Puts the arena reset reply into LJDtArena.OPArenaResetCdResult and sends it to IdDtArena through
 * LJGame.Instance.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Cool-down reset reply; forwarded to Arena as a change.
    /// </summary>
    public class LJNetResArenaResetCd : LJArenaResetResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaResetResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaResetCdResult param = new LJDtArena.OPArenaResetCdResult();
            param.Res = this;
            // A change result holding the whole reply in Res; the base protocol is
            // LJArenaResetResultProtocol, answered by LJArenaResetResultCmd.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
