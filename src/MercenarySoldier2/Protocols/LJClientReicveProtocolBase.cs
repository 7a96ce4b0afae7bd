/*
 * Root of every received protocol class; it declares nothing, so a reply's content lies entirely
 * in its subclass.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 客户端接收协议的基类: 消息体填入协议的公开属性和字段
    /// </summary>
    public class LJClientReicveProtocolBase
    {
        public LJClientReicveProtocolBase()
        {
        }
    }
}
