/*
 * Puts the skill point purchase reply into LJDtPlayerMe.OPBuySkillPointRes and sends it through
 * LJGame.Instance to the IdDtPlayerMe data object.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Skill point purchase reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResBuySkillPoint : LJCharBuySkillPointResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharBuySkillPointResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPBuySkillPointRes param = new LJDtPlayerMe.OPBuySkillPointRes();
            param.Res = this;
            // Sent as a change result with the whole reply in Res, so the data side reads the
            // purchase outcome from the server's fields.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
