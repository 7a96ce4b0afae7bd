/*
 * Handles the map list reply by wrapping this object in an OPPVEMapRes. It posts that to the local
 * player's data set as a query result, where the set reaches the maps through Res.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResPVEMapList : LJMapInfosResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJMapInfosResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPPVEMapRes param = new LJDtPlayerMe.OPPVEMapRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
