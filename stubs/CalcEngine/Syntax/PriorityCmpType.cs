namespace CalcEngine.Syntax
{
    /// <summary>
    /// 优先级比较类型
    /// </summary>
    public enum PriorityCmpType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 大于
        /// </summary>
        Higher = 1,

        /// <summary>
        /// 小于
        /// </summary>
        Lower = 2,

        /// <summary>
        /// 等于
        /// </summary>
        Equal = 3,
    }
}
