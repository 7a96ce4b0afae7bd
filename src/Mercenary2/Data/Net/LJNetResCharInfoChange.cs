using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; forwarded to PlayerMe as a change, its money as a money
    /// change, and its arena rank and records to Arena.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            if (Moneys != null)
            {
                LJDtPlayer.OpMoney money = new LJDtPlayer.OpMoney();
                money.ChangeMoney = Moneys;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, money));
            }
            if (ArenaRank > 0)
            {
                LJDtArena.OPArenaRankingChange rank = new LJDtArena.OPArenaRankingChange();
                rank.Ranking = ArenaRank;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena, rank));
            }
            if (ArenaRecordInfos != null)
            {
                LJDtArena.OPArenaRecordAdd records = new LJDtArena.OPArenaRecordAdd();
                records.RecordInfos = ArenaRecordInfos;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena, records));
            }
            if (CharVipChange == null)
            {
                return;
            }
            LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
