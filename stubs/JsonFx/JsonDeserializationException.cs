// Stand-in for JsonFx.Json's JsonDeserializationException: the error a malformed or mismatched
// text gives.
using System;

namespace JsonFx.Json
{
	public class JsonDeserializationException : Exception
	{
		public JsonDeserializationException(string message, Exception innerException) : base(message, innerException) { }
	}
}
