/*
 * Identifies the heartbeat packet by its protocol code. The packet has no body, and ProcessMessage
 * does nothing, so handling it changes no state and sends no message.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResHeartBeat : LJEmptyProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJHeartPackeage;}
        }

        public void ProcessMessage()
        {

        }
    }
}
