// Stand-in for JsonFx.Json's JsonReader (the JsonFx library is not rebuilt here): reads the next
// JSON value of its text into the type asked for, handing the work on to Json.NET. As with JsonFx,
// public fields and properties with any setter are filled by name, and each Deserialize call reads
// one value on from where the last one stopped.
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		readonly JsonTextReader reader;
		readonly JsonSerializer serializer;

		public JsonReader(string input) : this(input, new JsonReaderSettings()) { }

		public JsonReader(string input, JsonReaderSettings settings)
		{
			if (settings == null)
			{
				settings = new JsonReaderSettings();
			}
			if (!settings.AllowUnquotedObjectKeys)
			{
				CheckQuotedKeys(input);
			}
			reader = new JsonTextReader(new StringReader(input ?? string.Empty));
			reader.SupportMultipleContent = true;
			reader.DateParseHandling = DateParseHandling.None;
			serializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = new MemberResolver(settings.AllowNullValueTypes),
				MissingMemberHandling = MissingMemberHandling.Ignore,
			});
		}

		public object Deserialize(Type type)
		{
			try
			{
				if (!reader.Read())
				{
					return null;
				}
				return serializer.Deserialize(reader, type);
			}
			catch (JsonException e)
			{
				throw new JsonDeserializationException(e.Message, e);
			}
		}

		public T Deserialize<T>()
		{
			object value = Deserialize(typeof(T));
			return value == null ? default(T) : (T)value;
		}

		static void CheckQuotedKeys(string input)
		{
			using (JsonTextReader check = new JsonTextReader(new StringReader(input ?? string.Empty)))
			{
				check.SupportMultipleContent = true;
				try
				{
					while (check.Read())
					{
						if (check.TokenType == JsonToken.PropertyName && check.QuoteChar != '"' && check.QuoteChar != '\'')
						{
							throw new JsonDeserializationException("Unquoted object key: " + check.Value, null);
						}
					}
				}
				catch (Newtonsoft.Json.JsonException e)
				{
					throw new JsonDeserializationException(e.Message, e);
				}
			}
		}

		// Fills public fields and public properties that have a setter of any access, the way JsonFx
		// maps members.
		class MemberResolver : DefaultContractResolver
		{
			readonly bool allowNullValueTypes;

			public MemberResolver(bool allowNullValueTypes)
			{
				this.allowNullValueTypes = allowNullValueTypes;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				PropertyInfo info = member as PropertyInfo;
				if (info != null && info.GetSetMethod(true) != null)
				{
					property.Writable = true;
				}
				if (allowNullValueTypes && property.PropertyType != null && property.PropertyType.IsValueType
					&& Nullable.GetUnderlyingType(property.PropertyType) == null)
				{
					property.NullValueHandling = NullValueHandling.Ignore;
				}
				return property;
			}
		}
	}
}
