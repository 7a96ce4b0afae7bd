/*
 * Handles the labyrinth buy-step reply. This object is stored in the lowercase info field of an
 * OPMazeLogicBuyStepInfoRes, which is then posted to the maze logic data set as a change result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResMazeBuyStep : LJCharLabyrinthBuyStepResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharLabyrinthBuyStepResultCmd;}
        }

        public void ProcessMessage()
        {
            LJDtMazeLogic.OPMazeLogicBuyStepInfoRes param = new LJDtMazeLogic.OPMazeLogicBuyStepInfoRes();
            param.info = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtMazeLogic, param));
        }
    }
}
