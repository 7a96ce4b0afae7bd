/*
 * Handles the labyrinth reset reply. ProcessMessage wraps this object in an OpMazeResetRes and
 * posts it to the maze logic data set as a change result through the game's message bus.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeReset : LJCharLabyrinthResetResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthResetResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OpMazeResetRes param = new LJDtMazeLogic.OpMazeResetRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
