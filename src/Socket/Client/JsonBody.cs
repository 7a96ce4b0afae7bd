/*
 * Turns message bodies to and from UTF-8 JSON with one shared set of options. Serialize writes by
 * the value's runtime type. Deserialize reverses it, and an empty body comes back as a new default
 * object, so a null value survives the round trip as an empty instance.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Socket.Client
{
	/// <summary>
	/// 消息体格式: 对象的公开属性和字段写成 UTF-8 JSON, 读回时填入给定类型的新对象.
	/// 只读属性不写 (它们由类型本身算出).
	/// </summary>
	public static class JsonBody
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			IgnoreReadOnlyProperties = true,
			IgnoreReadOnlyFields = true,
			ReferenceHandler = ReferenceHandler.IgnoreCycles,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		/// <summary>
		/// 按对象的实际类型写
		/// </summary>
		public static byte[] Serialize(object value)
		{
			if (value == null)
			{
				// An empty array here turns back into a fresh default instance in Deserialize, not
				// into null.
				return new byte[0];
			}
			return JsonSerializer.SerializeToUtf8Bytes(value, value.GetType(), options);
		}

		/// <summary>
		/// 空数据体得到该类型的空对象
		/// </summary>
		public static object Deserialize(byte[] body, Type type)
		{
			if (body == null || body.Length == 0)
			{
				// Needs a public parameterless constructor on the type, or this throws.
				return Activator.CreateInstance(type);
			}
			return JsonSerializer.Deserialize(body, type, options);
		}

		public static T Deserialize<T>(byte[] body)
		{
			return (T)Deserialize(body, typeof(T));
		}
	}
}
