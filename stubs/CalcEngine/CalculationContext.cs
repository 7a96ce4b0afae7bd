// Stand-in for the CalcEngine expression library (only its interfaces came with the game): one
// formula with its variables and its answer.
using System;
using System.Collections.Generic;
using CalcEngine.Phrase;

namespace CalcEngine
{
	public class CalculationContext : IDisposable
	{
		readonly Dictionary<string, double> variables = new Dictionary<string, double>();

		public CalculationMode Mode { get; set; }

		// The answer of the last Run.
		public double ANS { get; internal set; }

		internal List<PhraseItem> Phrases { get; private set; }

		// Reads the formula text into tokens; variables may be set before or after.
		public void Analyze(string text)
		{
			Phrases = PhraseAnalyzer.Analyze(text);
		}

		public void SetVariable(string name, double value)
		{
			variables[name] = value;
		}

		internal double GetVariable(string name)
		{
			double value;
			if (!variables.TryGetValue(name, out value))
			{
				throw new CalculationException("Variable '" + name + "' has no value");
			}
			return value;
		}

		public void Dispose()
		{
			variables.Clear();
			Phrases = null;
		}
	}
}
