/*
 * Puts the arena character info reply into LJDtArena.OPArenaBaseResult and sends it to
 * MsgTarget.Data through LJGame.Instance, keyed by IdDtArena.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Arena info reply; forwarded to Arena as a query result.
    /// </summary>
    public class LJNetResArenaBase : LJArenaCharInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaCharInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaBaseResult param = new LJDtArena.OPArenaBaseResult();
            param.Res = this;
            // Sent as a query result with the reply itself in Res, so the arena data reads the
            // server's fields straight from this object.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
