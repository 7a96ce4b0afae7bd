/*
 * Handles the labyrinth info reply. This object goes into the Info field of an OPMazeLogicInfoRes,
 * which is posted to the maze logic data set as a query result rather than a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeInfo : LJGetCharLabyrinthInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthGetInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeLogicInfoRes param = new LJDtMazeLogic.OPMazeLogicInfoRes();
            param.Info = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
