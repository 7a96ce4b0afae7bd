/*
 * Handles the labyrinth enter reply. This object goes into the Info field of an
 * OPMazeEnterInfoRes, which is posted to the maze logic data set as a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeEnterResult : LJCharLabyrinthEnterResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthEnterResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeEnterInfoRes param = new LJDtMazeLogic.OPMazeEnterInfoRes();
            param.Info = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
