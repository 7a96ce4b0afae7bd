/*
 * Claims the exclusive use-stamina-item result command through ProtocolCode. ProcessMessage has an
 * empty body, so receiving this response posts nothing to the data layer.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResExclusiveUseStaminaItemResult : LJExclusiveUseStaminaItemResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJExclusiveUseStaminaItemResultCmd;
            }
        }

        public void ProcessMessage()
        {
        }
    }
}
