/*
 * Handles the labyrinth battle-end reply. This object is stored in the lowercase info field of an
 * OPMazeLogicBattleEndInfoRes, which is then posted to the maze logic data set as a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeEndResult : LJCharLabyrinthWarEndResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthWarEndResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeLogicBattleEndInfoRes param = new LJDtMazeLogic.OPMazeLogicBattleEndInfoRes();
            param.info = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
