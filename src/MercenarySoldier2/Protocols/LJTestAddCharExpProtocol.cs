/*
 * A request that adds Exp to the character; Exp is an int, so a negative amount can also be
 * represented.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    //添加经验
    public class LJTestAddCharExpProtocol : LJClientSendProtocolBase
    {
        public LJTestAddCharExpProtocol()
        {
        }

        public int Exp
        {
            get;
            set;
        }
    }

}
