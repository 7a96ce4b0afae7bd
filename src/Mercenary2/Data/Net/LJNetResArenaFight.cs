/*
 * Puts the arena challenge reply into LJDtArena.OPArenaFightResult and sends it to MsgTarget.Data
 * as a query result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Challenge reply; forwarded to ArenaFight as a query result.
    /// </summary>
    public class LJNetResArenaFight : LJArenaChallengeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaChallengeResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaFightResult param = new LJDtArena.OPArenaFightResult();
            param.Res = this;
            // The target id is IdDtArenaFight, not IdDtArena, so the challenge result reaches the
            // fight data even though its parameter type is nested in LJDtArena.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtArenaFight, param));
        }
    }
}
