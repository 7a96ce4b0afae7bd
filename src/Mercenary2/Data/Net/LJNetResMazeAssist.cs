/*
 * Handles the labyrinth friend-fight info reply. ProcessMessage wraps this object in an
 * OPMazeAssistRes and posts it to the maze logic data set as a query result.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeAssist : LJFriendFightInfoResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthGetFriendFightInfoResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeAssistRes param = new LJDtMazeLogic.OPMazeAssistRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
