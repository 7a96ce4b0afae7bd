/*
 * Puts the defender change reply into LJDtArena.OPArenaChangeEnemyResult and sends it through
 * LJGame.Instance to the IdDtArena data object.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// New opponents reply; forwarded to Arena as a change.
    /// </summary>
    public class LJNetResArenaRefresh : LJArenaChangeDefenderResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaChangeDefenderResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaChangeEnemyResult param = new LJDtArena.OPArenaChangeEnemyResult();
            param.Res = this;
            // Sent as a change result; the parameter's name says enemy where the protocol says
            // defender, and both refer to this same reply.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
