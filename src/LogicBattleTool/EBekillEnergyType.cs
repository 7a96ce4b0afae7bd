/*
 * Two members: EP300 is 0 and so the default, EPZero is 1.
 */
namespace LogicBattleTool
{
	public enum EBekillEnergyType
	{
		EP300,
		EPZero
	}
}
