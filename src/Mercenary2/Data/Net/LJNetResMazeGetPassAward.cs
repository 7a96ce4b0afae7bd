/*
 * Handles the labyrinth pass-award reply. This object goes into an OpMazeGetPassAwardRes, which is
 * posted to the maze logic data set as a change result; the set reads the reply through Res.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeGetPassAward : LJCharLabyrinthGetPassAwardResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthGetPassAwardResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OpMazeGetPassAwardRes param = new LJDtMazeLogic.OpMazeGetPassAwardRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
