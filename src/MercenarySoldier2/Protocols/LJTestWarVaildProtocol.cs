/*
 * A request whose single Vaild flag sets whether fights are validated.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 测试开启战斗是否验证的协议
    /// </summary>
    public class LJTestWarVaildProtocol : LJClientSendProtocolBase
    {
        public LJTestWarVaildProtocol()
        {
        }


        public bool Vaild
        {
            get; 
            set; 
        }
    }
}
