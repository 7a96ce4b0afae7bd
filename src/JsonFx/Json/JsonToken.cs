/*
 * Token kinds numbered from End at zero up to UnquotedName at 16; internal to its assembly.
 */
namespace JsonFx.Json
{
	enum JsonToken
	{
		End = 0,
		Undefined,

		Null,
		False,
		True,

		NaN,
		PositiveInfinity,
		NegativeInfinity,

		Number,
		String,

		ArrayStart,
		ArrayEnd,

		ObjectStart,
		ObjectEnd,

		NameDelim,
		ValueDelim,

		UnquotedName
	} // JsonToken
}
