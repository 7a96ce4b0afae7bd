using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; its money, level and VIP parts go to PlayerMe as changes.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            if (Moneys != null && Moneys.Count > 0)
            {
                LJDtPlayer.OpMoney money = new LJDtPlayer.OpMoney();
                money.ChangeMoney = Moneys;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, money));
            }
            if (Char != null)
            {
                LJDtPlayer.OPCharInfoChangeRes charInfo = new LJDtPlayer.OPCharInfoChangeRes();
                charInfo.Level = Char.Level;
                charInfo.Exp = Char.Exp;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, charInfo));
            }
            if (CharVipChange != null)
            {
                LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
                param.Res = this;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
            }
        }
    }
}
