/*
 * Wraps the server's auto-equip result, which is this object itself, in a PlayerMe change-result
 * parameter and posts it to the data layer; ProtocolCode ties the class to its result command.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Auto equip reply; forwarded to PlayerMe as a change.
    /// </summary>
    public class LJNetResEquipShortCut : LJHeroAutoPutOnEquResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJHeroAutoPutOnEquResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPEquipShortCutRes param = new LJDtPlayerMe.OPEquipShortCutRes();
            // The reply object itself is handed over rather than any fields copied out of it.
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, param));
        }
    }
}
