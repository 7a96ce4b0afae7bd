/*
 * Reports the labyrinth exit result code. ProcessMessage is empty, so handling this reply changes
 * no data and sends no message.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeExitResult : LJCharLabyrinthExitResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthExitResultCmd; }
        }

        public void ProcessMessage()
        {

        }
    }
}
