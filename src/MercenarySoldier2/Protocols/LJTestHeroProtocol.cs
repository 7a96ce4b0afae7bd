/*
 * Holds two requests: one adds the hero given by HeroId, and the other adds Exp to the hero with
 * that HeroId.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    //添加英雄
    public class LJTestAddHeroProtocol : LJClientSendProtocolBase
    {
        public LJTestAddHeroProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }
    }

    //添加经验
    public class LJTestAddHeroExpProtocol : LJClientSendProtocolBase
    {
        public LJTestAddHeroExpProtocol()
        {
        }

        public int HeroId
        {
            get;
            set;
        }

        public int Exp
        {
            get;
            set;
        }
    }
}
