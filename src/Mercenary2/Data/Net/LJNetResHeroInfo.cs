/*
 * Handles the hero list reply by wrapping this object in an OPHeroRes. It posts that to the local
 * player's data set as a query result, not as a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResHeroInfo : LJHeroInfosResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJHeroInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPHeroRes param = new LJDtPlayer.OPHeroRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
