/*
 * Forwards the energy-exchange result. Unlike the handlers that pass the whole response,
 * ProcessMessage reads only CurrentValue and TodayNum from the base protocol and puts them into a
 * pan exchange operation. That operation is posted to MsgTarget.Data as a change result under id
 * 0xc1.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResPanRecharge : LJExchangeAddEnergyResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExchangeAddEnergyResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPan.OPExchargeRes res = new LJDtPan.OPExchargeRes();
            res.CurrentValue = base.CurrentValue;
            res.TodayNum = base.TodayNum;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xc1, new LJDtOperationParam[] { res }));
        }
    }
}
