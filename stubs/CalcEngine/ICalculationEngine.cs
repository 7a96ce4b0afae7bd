namespace CalcEngine
{
    /// <summary>
    /// 计算引擎接口
    /// </summary>
    public interface ICalculationEngine
    {
        /// <summary>
        /// No parameters or return value; input and results must go through the implementing
        /// object.
        /// </summary>
        void Run();
    }
}
