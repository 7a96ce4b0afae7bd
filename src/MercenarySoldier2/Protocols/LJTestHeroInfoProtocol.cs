/*
 * A request that names one hero by HeroId so that hero's information can be output.
 */
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //输出英雄信息
    public class LJTestHeroInfoProtocol : LJClientSendProtocolBase
    {
        public LJTestHeroInfoProtocol()
        {

        }

        public int HeroId
        {
            get;
            set;
        }
    }
}
