/*
 * Handles the labyrinth flash reply. ProcessMessage wraps this object in an OPMazeFlashRes and
 * posts it to the maze logic data set as a change result through the game's message bus.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeFlashResult : LJCharLabyrinthFlashResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthFlashResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeFlashRes param = new LJDtMazeLogic.OPMazeFlashRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
