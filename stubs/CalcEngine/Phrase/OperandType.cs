/*
 * Unknown is 3, not 0.
 */
namespace CalcEngine.Phrase
{
    /// <summary>
    /// 操作单元类型
    /// </summary>
    public enum OperandType
    {
        O0  = 0,
        O1  = 1,
        O2  = 2,
        Unknown = 3,
    }
}
