/*
 * Callback that writes one value of type T with a JsonWriter.
 */
namespace JsonFx.Json
{
	public delegate void WriteDelegate<T>(JsonWriter writer, T value);
}
