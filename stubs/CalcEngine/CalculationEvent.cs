// Stand-in for the CalcEngine expression library (only its interfaces came with the game): what
// the engine's before/complete events carry.
using System;

namespace CalcEngine
{
	public class CalculationEventArgs : EventArgs
	{
		public CalculationEventArgs(CalculationContext context)
		{
			Context = context;
		}

		public CalculationContext Context { get; private set; }
	}
}
