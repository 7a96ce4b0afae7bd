/*
 * A request that adds Exp to the character's VIP experience.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJTestAddVipExpProtocol : LJClientSendProtocolBase
    {
        public LJTestAddVipExpProtocol()
        {
        }

        public int Exp
        {
            get;
            set;
        }
    }
}
