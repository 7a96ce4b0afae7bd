namespace CalcEngine
{
    /// <summary>
    /// 运算模式
    /// </summary>
    public enum CalculationMode
    {
        /// <summary>
        /// 角度制
        /// </summary>
        Degree = 0,
        /// <summary>
        /// 弧度制
        /// </summary>
        Radius = 1,
    }
}
