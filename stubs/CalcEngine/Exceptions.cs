/*
 * Defines exception types for phrase, syntax and calculation errors.
 */
namespace CalcEngine
{

    using System;
    using CalcEngine.Phrase;

    /// <summary>
    /// Обработка ошибок
    /// </summary>
    public class PhraseException : Exception
    {
        public PhraseException() { }
        public PhraseException(string msg) : base(msg) { }
        public PhraseException(string msg, Exception innerException) : base(msg, innerException) { }
    }

    /// <summary>
    /// Обработка ошибки  - синтаксическая ошибка
    /// </summary>
    public class SyntaxException : Exception
    {
        public SyntaxException() { }
        public SyntaxException(string msg) : base(msg) { }
        public SyntaxException(PhraseType phraseType)
            : this(String.Format("Incorrect syntax near '{0}'", PhraseAnalyzer.TypeToStr(phraseType))) { }
        public SyntaxException(double phraseValue)
            : this(String.Format("Incorrect syntax near '{0}'", phraseValue)) { }
        public SyntaxException(string msg, Exception innerException) : base(msg, innerException) { }
    }

    public class CalculationException : Exception
    {
        public CalculationException() { }
        public CalculationException(string msg) : base(msg) { }
        public CalculationException(string msg, Exception innerException) : base(msg, innerException) { }
    }
}
