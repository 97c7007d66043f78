// Stand-in for the MiniJSON plug-in (MiniJSON.Json): parses with System.Text.Json, writes JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>Turns JSON text into Dictionary&lt;string,object&gt; / List&lt;object&gt; / long / double / bool / string / null, and back.</summary>
	public static class Json
	{
		/// <summary>Parses json; null when it is null or not valid JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) {
				return null;
			}
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					return ToObject(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		/// <summary>Writes obj (dictionaries, lists, strings, numbers, bools, null) as JSON text; other values as their string.</summary>
		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream()) {
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		internal static object ToObject(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) {
					dict[p.Name] = ToObject(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) {
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		static void Write(Utf8JsonWriter writer, object obj)
		{
			if (obj == null) {
				writer.WriteNullValue();
			} else if (obj is string || obj is char || obj is Enum) {
				writer.WriteStringValue(obj.ToString());
			} else if (obj is bool) {
				writer.WriteBooleanValue((bool)obj);
			} else if (obj is IDictionary) {
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj) {
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			} else if (obj is IEnumerable) {
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)obj) {
					Write(writer, item);
				}
				writer.WriteEndArray();
			} else if (obj is float || obj is double || obj is decimal) {
				// A float is widened to double first, so 0.1f is written as 0.10000000149011612
				// where MiniJSON writes 0.1; NaN or infinity makes WriteRawValue throw, where
				// MiniJSON writes the bare text.
				writer.WriteRawValue(Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
			} else if (obj is IConvertible && ((IConvertible)obj).GetTypeCode() >= TypeCode.SByte && ((IConvertible)obj).GetTypeCode() <= TypeCode.UInt64) {
				writer.WriteRawValue(Convert.ToString(obj, CultureInfo.InvariantCulture));
			} else {
				writer.WriteStringValue(obj.ToString());
			}
		}
	}
}
