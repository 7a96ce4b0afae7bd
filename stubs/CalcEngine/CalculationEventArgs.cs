/*
 * Declares two calculation event handler signatures.
 */
namespace CalcEngine
{
    public delegate void CalculationCompleteHandler(object sender, CalculationEventArgs e);
    public delegate void BeforeCalculationHandler(object sender, CalculationEventArgs e);
}
