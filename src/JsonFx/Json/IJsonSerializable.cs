/*
 * Lets a type read and write its own JSON through JsonFx.
 */
namespace JsonFx.Json
{
	public interface IJsonSerializable
	{
		void ReadJson(JsonReader reader);
		void WriteJson(JsonWriter writer);
	}
}
