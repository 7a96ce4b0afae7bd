/*
 * Handles the PVE fight-prepare reply. ProcessMessage wraps this object in an OPBeginRes and posts
 * it to the PVE fight data set as a query result through the game's message bus.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResPVEFightPrepare : LJPVEFightePrepareResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJPVEFightePrepareResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPVEFight.OPBeginRes param = new LJDtPVEFight.OPBeginRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPVEFight, param));
        }
    }
}
