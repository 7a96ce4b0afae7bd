/*
 * Puts the arena top-list reply into LJDtArena.OPArenaRankingResult and sends it to the IdDtArena
 * data object through LJGame.Instance.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Ranking reply; forwarded to Arena as a query result.
    /// </summary>
    public class LJNetResArenaRanking : LJArenaTopInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJArenaTopInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtArena.OPArenaRankingResult param = new LJDtArena.OPArenaRankingResult();
            param.Res = this;
            // A query result; rank updates carried by LJNetResCharInfoChange arrive separately, as
            // OPArenaRankingChange changes.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtArena, param));
        }
    }
}
