using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; each part it carries (VIP, money, bag, hero experience) is
    /// forwarded to PlayerMe as the change its part handles.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            List<LJDtOperationParam> changes = new List<LJDtOperationParam>();
            if (CharVipChange != null)
            {
                LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
                param.Res = this;
                changes.Add(param);
            }
            if (Moneys != null)
            {
                changes.Add(new LJDtPlayer.OpMoney() { ChangeMoney = Moneys });
            }
            if (ChangeBags != null)
            {
                changes.Add(new LJDtPlayerMe.OPBagChangeRes() { ChangeBags = ChangeBags });
            }
            if (HeroInfos != null)
            {
                changes.Add(new LJDtPlayer.OPHeroExpChangeRes() { HeroInfos = HeroInfos });
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, changes.ToArray()));
        }
    }
}
