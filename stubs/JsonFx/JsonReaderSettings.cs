// Stand-in for JsonFx.Json's JsonReaderSettings (the JsonFx library is not rebuilt here): the two
// reading rules that the game sets.
namespace JsonFx.Json
{
	public class JsonReaderSettings
	{
		// A JSON null given to a value-type member leaves that member at its default instead of
		// failing.
		public bool AllowNullValueTypes { get; set; } = true;

		// An object key written without quotes is accepted; when false it fails the read.
		public bool AllowUnquotedObjectKeys { get; set; }
	}
}
