/*
 * Hands this money-exchange reply, unchanged, to PlayerMe: it is stored in a change-result
 * parameter and posted to the Data target through LJGame's message system.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Money exchange reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResExchangeMoney : LJCharExchangeMoneyResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharExchangeMoneyResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPExchangeMoneyRes param = new LJDtPlayerMe.OPExchangeMoneyRes();
            param.Res = this;
            // A change result, matching the equip reply; the daily-battle reply to the same data
            // goes as a query result.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
