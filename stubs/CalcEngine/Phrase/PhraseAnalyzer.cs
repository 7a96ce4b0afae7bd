// Stand-in for the CalcEngine expression library (only its interfaces came with the game): turns a
// formula's text into tokens (numbers, variable names, operators, brackets, functions), ending at
// '=' or at the end of the text.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CalcEngine.Phrase
{
	public struct PhraseItem
	{
		public PhraseType Type;
		public double Value;
		public string Name;
	}

	public static class PhraseAnalyzer
	{
		static readonly Dictionary<string, PhraseType> functions = new Dictionary<string, PhraseType>(StringComparer.OrdinalIgnoreCase)
		{
			{ "sin", PhraseType.Sin }, { "cos", PhraseType.Cos }, { "tan", PhraseType.Tan },
			{ "sqrt", PhraseType.Sqrt }, { "abs", PhraseType.Abs }, { "ln", PhraseType.Ln },
			{ "log", PhraseType.Log }, { "exp", PhraseType.Exp },
		};

		public static string TypeToStr(PhraseType type)
		{
			switch (type)
			{
				case PhraseType.Add: case PhraseType.Positive: return "+";
				case PhraseType.Sub: case PhraseType.Negative: return "-";
				case PhraseType.Mul: return "*";
				case PhraseType.Div: return "/";
				case PhraseType.Mod: return "%";
				case PhraseType.Pow: return "^";
				case PhraseType.LeftBracket: return "(";
				case PhraseType.RightBracket: return ")";
				case PhraseType.Equal: return "=";
				case PhraseType.Number: return "number";
				case PhraseType.Variable: return "variable";
				case PhraseType.Unknown: return "?";
				default: return type.ToString().ToLowerInvariant();
			}
		}

		// How many operands a token takes: O0 for a value, O1 for a function or sign, O2 for a
		// binary operator.
		public static OperandType OperandCount(PhraseType type)
		{
			switch (type)
			{
				case PhraseType.Number:
				case PhraseType.Variable:
					return OperandType.O0;
				case PhraseType.Add:
				case PhraseType.Sub:
				case PhraseType.Mul:
				case PhraseType.Div:
				case PhraseType.Mod:
				case PhraseType.Pow:
					return OperandType.O2;
				case PhraseType.LeftBracket:
				case PhraseType.RightBracket:
				case PhraseType.Equal:
				case PhraseType.Unknown:
					return OperandType.Unknown;
				default:
					return OperandType.O1;
			}
		}

		public static List<PhraseItem> Analyze(string text)
		{
			List<PhraseItem> items = new List<PhraseItem>();
			if (text == null)
			{
				throw new PhraseException("No expression");
			}
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (char.IsDigit(c) || c == '.')
				{
					int start = i;
					while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
					{
						i++;
					}
					if (i < text.Length && (text[i] == 'e' || text[i] == 'E') && i + 1 < text.Length
						&& (char.IsDigit(text[i + 1]) || ((text[i + 1] == '+' || text[i + 1] == '-') && i + 2 < text.Length && char.IsDigit(text[i + 2]))))
					{
						i += 2;
						while (i < text.Length && char.IsDigit(text[i]))
						{
							i++;
						}
					}
					double value;
					if (!double.TryParse(text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						throw new PhraseException("Bad number '" + text.Substring(start, i - start) + "'");
					}
					items.Add(new PhraseItem { Type = PhraseType.Number, Value = value });
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
					{
						i++;
					}
					string name = text.Substring(start, i - start);
					PhraseType function;
					if (functions.TryGetValue(name, out function))
					{
						items.Add(new PhraseItem { Type = function, Name = name });
					}
					else if (string.Equals(name, "pi", StringComparison.OrdinalIgnoreCase))
					{
						items.Add(new PhraseItem { Type = PhraseType.Number, Value = Math.PI });
					}
					else
					{
						items.Add(new PhraseItem { Type = PhraseType.Variable, Name = name });
					}
					continue;
				}
				PhraseType type;
				switch (c)
				{
					case '+': type = IsOperandEnd(items) ? PhraseType.Add : PhraseType.Positive; break;
					case '-': type = IsOperandEnd(items) ? PhraseType.Sub : PhraseType.Negative; break;
					case '*': type = PhraseType.Mul; break;
					case '/': type = PhraseType.Div; break;
					case '%': type = PhraseType.Mod; break;
					case '^': type = PhraseType.Pow; break;
					case '(': type = PhraseType.LeftBracket; break;
					case ')': type = PhraseType.RightBracket; break;
					case '=': type = PhraseType.Equal; break;
					default: throw new PhraseException("Unknown character '" + c + "' at " + i);
				}
				i++;
				items.Add(new PhraseItem { Type = type });
				if (type == PhraseType.Equal)
				{
					for (; i < text.Length; i++)
					{
						if (!char.IsWhiteSpace(text[i]))
						{
							throw new SyntaxException(PhraseType.Equal);
						}
					}
					break;
				}
			}
			return items;
		}

		// True when the last token closes an operand, so a following '+'/'-' is binary.
		static bool IsOperandEnd(List<PhraseItem> items)
		{
			if (items.Count == 0)
			{
				return false;
			}
			PhraseType last = items[items.Count - 1].Type;
			return last == PhraseType.Number || last == PhraseType.Variable || last == PhraseType.RightBracket;
		}
	}
}
