using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; each part that it carries is forwarded to PlayerMe as a
    /// change: the moneys, the changed bag slots, the heroes gained and the VIP change.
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
                LJDtPlayerMe.OpMoney money = new LJDtPlayerMe.OpMoney();
                money.ChangeMoney = Moneys;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, money));
            }
            if (ChangeBags != null)
            {
                LJDtPlayerMe.OPBagChangeRes bag = new LJDtPlayerMe.OPBagChangeRes();
                bag.ChangeBags = ChangeBags;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, bag));
            }
            if (HeroAllInfos != null)
            {
                LJDtPlayerMe.OPHeroChangeNotice heroes = new LJDtPlayerMe.OPHeroChangeNotice();
                heroes.Res = HeroAllInfos;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, heroes));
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
