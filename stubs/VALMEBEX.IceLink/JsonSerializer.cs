// Stands in for the IceLink SDK: its JSON serializer, which builds objects from raw JSON values by key (System.Text.Json underneath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace VALMEBEX.IceLink
{
	public static class JsonSerializer
	{
		public static string SerializeString(string value)
		{
			return value == null ? "null" : System.Text.Json.JsonSerializer.Serialize(value);
		}

		public static string SerializeInteger(int? value)
		{
			return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "null";
		}

		public static string SerializeLong(long? value)
		{
			return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "null";
		}

		public static string SerializeDouble(double? value)
		{
			return value.HasValue ? value.Value.ToString("R", CultureInfo.InvariantCulture) : "null";
		}

		public static string SerializeBoolean(bool? value)
		{
			return value.HasValue ? (value.Value ? "true" : "false") : "null";
		}

		/// <summary>
		/// Writes an object from the raw JSON values its callback puts in by key.
		/// </summary>
		public static string SerializeObject<T>(T obj, Action<T, Dictionary<string, string>> serializeProperties)
		{
			if (obj == null)
			{
				return "null";
			}
			var jsonObject = new Dictionary<string, string>();
			serializeProperties(obj, jsonObject);
			var builder = new StringBuilder("{");
			foreach (var property in jsonObject)
			{
				if (builder.Length > 1) builder.Append(',');
				builder.Append(SerializeString(property.Key)).Append(':').Append(property.Value);
			}
			return builder.Append('}').ToString();
		}

		public static string SerializeObjectArray<T>(T[] objects, Func<T, string> serializeObject)
		{
			if (objects == null)
			{
				return "null";
			}
			var items = new string[objects.Length];
			for (var i = 0; i < objects.Length; ++i)
			{
				items[i] = serializeObject(objects[i]);
			}
			return "[" + string.Join(",", items) + "]";
		}

		static JsonElement? Parse(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			using (var document = JsonDocument.Parse(json))
			{
				var root = document.RootElement.Clone();
				return root.ValueKind == JsonValueKind.Null ? (JsonElement?)null : root;
			}
		}

		public static string DeserializeString(string json)
		{
			var element = Parse(json);
			return element.HasValue ? element.Value.ToString() : null;
		}

		public static int? DeserializeInteger(string json)
		{
			var element = Parse(json);
			return element.HasValue ? element.Value.GetInt32() : (int?)null;
		}

		public static long? DeserializeLong(string json)
		{
			var element = Parse(json);
			return element.HasValue ? element.Value.GetInt64() : (long?)null;
		}

		public static bool? DeserializeBoolean(string json)
		{
			var element = Parse(json);
			return element.HasValue ? element.Value.GetBoolean() : (bool?)null;
		}

		/// <summary>
		/// Reads an object: the callback gets each key with its raw JSON value.
		/// </summary>
		public static T DeserializeObject<T>(string json, Func<T> create, Action<T, string, string> deserializeProperty)
		{
			var element = Parse(json);
			if (!element.HasValue)
			{
				return default(T);
			}
			var obj = create();
			foreach (var property in element.Value.EnumerateObject())
			{
				deserializeProperty(obj, property.Name, property.Value.GetRawText());
			}
			return obj;
		}

		public static List<T> DeserializeObjectArray<T>(string json, Func<string, T> deserializeObject)
		{
			var element = Parse(json);
			if (!element.HasValue)
			{
				return null;
			}
			var list = new List<T>();
			foreach (var item in element.Value.EnumerateArray())
			{
				list.Add(deserializeObject(item.GetRawText()));
			}
			return list;
		}
	}
}
