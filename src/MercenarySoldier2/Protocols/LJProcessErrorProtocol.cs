namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 服务器拒绝请求 (LJProcessErrorCmd): 错误ID在服务器的范围内 (LJDtError, 128-255), 文字是语言表的 E_S&lt;ID&gt;
    /// </summary>
    public class LJProcessErrorProtocol : LJClientReicveProtocolBase
    {
        /// <summary>
        /// 错误ID
        /// </summary>
        public int ErrorId { get; set; }
    }
}
