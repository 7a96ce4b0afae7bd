/*
 * Puts this daily-battle reply, as it was read, into a PlayerMe parameter and posts it to the data
 * layer, where it arrives as a query result and not as a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Daily battle list reply; forwarded to PlayerMe as a query result.
    /// </summary>
    public class LJNetResEveryDayFight : LJActivityInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJActivityInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.QPGetEveryDayFightRes param = new LJDtPlayerMe.QPGetEveryDayFightRes();
            param.Res = this;
            // Uses the query-result message, unlike the equip and money replies to the same data,
            // which send change results.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
