using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; each part it carries (VIP, moneys, mails added or
    /// deleted) is forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            if (CharVipChange != null)
            {
                LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
                param.Res = this;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
            }
            if (Moneys != null)
            {
                LJDtPlayer.OpMoney money = new LJDtPlayer.OpMoney();
                money.ChangeMoney = Moneys;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, money));
            }
            if (Mails != null)
            {
                LJDtPlayerMe.OPMailAdd add = new LJDtPlayerMe.OPMailAdd();
                add.MailList = Mails;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, add));
            }
            if (DeleteMails != null)
            {
                LJDtPlayerMe.OPMailDel del = new LJDtPlayerMe.OPMailDel();
                del.Mail = DeleteMails;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, del));
            }
        }
    }
}
