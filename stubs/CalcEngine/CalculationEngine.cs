// Stand-in for the CalcEngine expression library (only its interfaces came with the game):
// evaluates a context's formula by operator priority (^ above * / % above + -, brackets first,
// functions and signs on the value after them) and leaves the result in the context's ANS.
using System;
using System.Collections.Generic;
using CalcEngine.Phrase;
using CalcEngine.Syntax;

namespace CalcEngine
{
	public class CalculationEngine : ICalculationEngine
	{
		readonly CalculationContext context;

		public event BeforeCalculationHandler BeforeCalculation;
		public event CalculationCompleteHandler CalculationComplete;

		public CalculationEngine(CalculationContext context)
		{
			this.context = context;
		}

		public void Run()
		{
			if (context.Phrases == null)
			{
				throw new CalculationException("Nothing analyzed");
			}
			if (BeforeCalculation != null)
			{
				BeforeCalculation(this, new CalculationEventArgs(context));
			}
			Stack<double> values = new Stack<double>();
			Stack<PhraseType> operators = new Stack<PhraseType>();
			bool expectOperand = true;
			foreach (PhraseItem item in context.Phrases)
			{
				switch (item.Type)
				{
					case PhraseType.Number:
					case PhraseType.Variable:
						if (!expectOperand)
						{
							throw item.Type == PhraseType.Number ? new SyntaxException(item.Value) : new SyntaxException(item.Type);
						}
						values.Push(item.Type == PhraseType.Number ? item.Value : context.GetVariable(item.Name));
						expectOperand = false;
						break;
					case PhraseType.LeftBracket:
						if (!expectOperand)
						{
							throw new SyntaxException(item.Type);
						}
						operators.Push(item.Type);
						break;
					case PhraseType.RightBracket:
						if (expectOperand)
						{
							throw new SyntaxException(item.Type);
						}
						while (operators.Count > 0 && operators.Peek() != PhraseType.LeftBracket)
						{
							Apply(operators.Pop(), values);
						}
						if (operators.Count == 0)
						{
							throw new SyntaxException(item.Type);
						}
						operators.Pop();
						break;
					case PhraseType.Equal:
						break;
					default:
						if (PhraseAnalyzer.OperandCount(item.Type) == OperandType.O1)
						{
							if (!expectOperand)
							{
								throw new SyntaxException(item.Type);
							}
							operators.Push(item.Type);
							break;
						}
						if (expectOperand)
						{
							throw new SyntaxException(item.Type);
						}
						while (operators.Count > 0 && operators.Peek() != PhraseType.LeftBracket
							&& ComparePriority(operators.Peek(), item.Type) != PriorityCmpType.Lower)
						{
							Apply(operators.Pop(), values);
						}
						operators.Push(item.Type);
						expectOperand = true;
						break;
				}
			}
			if (expectOperand)
			{
				throw new SyntaxException(PhraseType.Equal);
			}
			while (operators.Count > 0)
			{
				PhraseType op = operators.Pop();
				if (op == PhraseType.LeftBracket)
				{
					throw new SyntaxException(op);
				}
				Apply(op, values);
			}
			context.ANS = values.Pop();
			if (CalculationComplete != null)
			{
				CalculationComplete(this, new CalculationEventArgs(context));
			}
		}

		static int Priority(PhraseType type)
		{
			switch (type)
			{
				case PhraseType.Add:
				case PhraseType.Sub:
					return 1;
				case PhraseType.Mul:
				case PhraseType.Div:
				case PhraseType.Mod:
					return 2;
				case PhraseType.Negative:
				case PhraseType.Positive:
					return 3;
				case PhraseType.Pow:
					return 4;
				default:
					return 5;
			}
		}

		// Whether the operator on the stack binds higher, lower or equal to the next one; '^' binds
		// to the right, so an equal '^' on the stack counts as lower.
		static PriorityCmpType ComparePriority(PhraseType onStack, PhraseType next)
		{
			int a = Priority(onStack);
			int b = Priority(next);
			if (a > b)
			{
				return PriorityCmpType.Higher;
			}
			if (a < b || (a == b && next == PhraseType.Pow))
			{
				return PriorityCmpType.Lower;
			}
			return PriorityCmpType.Equal;
		}

		void Apply(PhraseType op, Stack<double> values)
		{
			if (PhraseAnalyzer.OperandCount(op) == OperandType.O1)
			{
				values.Push(Function(op, values.Pop()));
				return;
			}
			double right = values.Pop();
			double left = values.Pop();
			switch (op)
			{
				case PhraseType.Add: values.Push(left + right); break;
				case PhraseType.Sub: values.Push(left - right); break;
				case PhraseType.Mul: values.Push(left * right); break;
				case PhraseType.Div:
					if (right == 0)
					{
						throw new CalculationException("Division by zero");
					}
					values.Push(left / right);
					break;
				case PhraseType.Mod:
					if (right == 0)
					{
						throw new CalculationException("Division by zero");
					}
					values.Push(left % right);
					break;
				case PhraseType.Pow: values.Push(Math.Pow(left, right)); break;
				default: throw new SyntaxException(op);
			}
		}

		double Function(PhraseType op, double x)
		{
			double angle = context.Mode == CalculationMode.Degree ? x * Math.PI / 180.0 : x;
			switch (op)
			{
				case PhraseType.Negative: return -x;
				case PhraseType.Positive: return x;
				case PhraseType.Sin: return Math.Sin(angle);
				case PhraseType.Cos: return Math.Cos(angle);
				case PhraseType.Tan: return Math.Tan(angle);
				case PhraseType.Sqrt:
					if (x < 0)
					{
						throw new CalculationException("Square root of a negative number");
					}
					return Math.Sqrt(x);
				case PhraseType.Abs: return Math.Abs(x);
				case PhraseType.Ln:
				case PhraseType.Log:
					if (x <= 0)
					{
						throw new CalculationException("Logarithm of a non-positive number");
					}
					return op == PhraseType.Ln ? Math.Log(x) : Math.Log10(x);
				case PhraseType.Exp: return Math.Exp(x);
				default: throw new SyntaxException(op);
			}
		}
	}
}
