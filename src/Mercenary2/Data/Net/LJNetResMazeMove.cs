/*
 * Handles the labyrinth move reply. This object goes into the Info field of an
 * OPMazeLogicMoveInfoRes, which is posted to the maze logic data set as a change result through
 * the game's message bus.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeMove : LJCharLabyrinthRemoveResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthRemoveResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeLogicMoveInfoRes param = new LJDtMazeLogic.OPMazeLogicMoveInfoRes();
            param.Info = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
