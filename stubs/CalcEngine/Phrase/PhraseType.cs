// Stand-in for the CalcEngine expression library (only its interfaces came with the game): the
// kinds of token that the analyzer reads from a formula.
namespace CalcEngine.Phrase
{
	public enum PhraseType
	{
		Unknown = 0,
		Number,
		Variable,
		Add,
		Sub,
		Mul,
		Div,
		Mod,
		Pow,
		Negative,
		Positive,
		LeftBracket,
		RightBracket,
		Sin,
		Cos,
		Tan,
		Sqrt,
		Abs,
		Ln,
		Log,
		Exp,
		Equal,
	}
}
