/*
 * Forwards the story-finish result to the data layer. ProcessMessage puts this whole response into
 * a story operation and posts it to MsgTarget.Data as a query result under id 0xc0.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResStoryFinish : LJCharStoryFinishResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJCharStoryFinishResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtStory.QPStoryRes result = new LJDtStory.QPStoryRes();
            result.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(0xc0, new LJDtOperationParam[] { result }));
        }
    }
}
