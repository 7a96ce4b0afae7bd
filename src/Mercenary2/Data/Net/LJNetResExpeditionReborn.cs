/*
 * Reports the expedition info result code for a relive-result protocol object. ProcessMessage is
 * empty, so handling it changes no data and sends no message.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;

namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResExpeditionReborn : LJExpeditionReliveResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJExpeditionInfoResultCmd;}
        }

        public void ProcessMessage()
        {

        }
    }
}
