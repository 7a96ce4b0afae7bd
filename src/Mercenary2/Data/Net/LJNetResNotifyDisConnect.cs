/*
 * Identifies the server's disconnect notice by its protocol code. The packet has no body, and
 * ProcessMessage is empty, so handling it sends no message.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResNotifyDisConnect : LJEmptyProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJNotifyClientDisconnect; }
        }

        public void ProcessMessage()
        {
        }
    }
}
