// Stand-in for MiniJSON (the small public-domain JSON decoder, not rebuilt here): decodes JSON text
// into Hashtable objects, ArrayList arrays, string, double and bool values, handing the parsing on
// to Json.NET. Text that is not JSON decodes to null, as with MiniJSON.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			return ToPlain(JToken.ReadFrom(reader));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToPlain(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty property in ((JObject)token).Properties())
				{
					table[property.Name] = ToPlain(property.Value);
				}
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in (JArray)token)
				{
					list.Add(ToPlain(item));
				}
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Boolean:
				return token.Value<bool>();
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return token.Value<string>();
		}
	}
}
