// Stand-in for the Boomlagoon JSON plug-in (Boomlagoon.JSON): builds JSON objects and arrays and writes them as JSON text through MiniJSON.
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
	/// <summary>Kind of a JSON value (the callers name only Null).</summary>
	public enum JSONValueType
	{
		Null,
	}

	/// <summary>One JSON value: string, number, object, array, boolean or null.</summary>
	public class JSONValue
	{
		/// <summary>string, double, bool, JSONObject, JSONArray or null.</summary>
		readonly object value;

		/// <summary>An empty value; the callers make JSONValueType.Null with it.</summary>
		public JSONValue(JSONValueType type) { }
		JSONValue(object value) { this.value = value; }

		public static implicit operator JSONValue(string str) { return new JSONValue((object)str); }
		public static implicit operator JSONValue(double number) { return new JSONValue((object)number); }
		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue((object)obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue((object)array); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue((object)boolean); }

		/// <summary>The value as MiniJSON writes it: string, double, bool, dictionary, list or null.</summary>
		internal static object ToPlain(JSONValue value)
		{
			if (value == null) {
				return null;
			}
			if (value.value is JSONObject) {
				return ((JSONObject)value.value).ToPlain();
			}
			if (value.value is JSONArray) {
				return ((JSONArray)value.value).ToPlain();
			}
			return value.value;
		}

		public override string ToString() { return MiniJSON.Json.Serialize(ToPlain(this)); }
	}

	/// <summary>A JSON object: named values in the order they were added.</summary>
	public class JSONObject
	{
		List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();

		/// <summary>Adds key with value; a key added again replaces the earlier value.</summary>
		public void Add(string key, JSONValue value)
		{
			int index = values.FindIndex(pair => pair.Key == key);
			if (index >= 0) {
				values[index] = new KeyValuePair<string, JSONValue>(key, value);
			} else {
				values.Add(new KeyValuePair<string, JSONValue>(key, value));
			}
		}

		internal Dictionary<string, object> ToPlain()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (KeyValuePair<string, JSONValue> pair in values) {
				dict[pair.Key] = JSONValue.ToPlain(pair.Value);
			}
			return dict;
		}

		/// <summary>The object as JSON text.</summary>
		public override string ToString() { return MiniJSON.Json.Serialize(ToPlain()); }
	}

	/// <summary>A JSON array.</summary>
	public class JSONArray
	{
		List<JSONValue> values = new List<JSONValue>();

		public void Add(JSONValue value) { values.Add(value); }

		internal List<object> ToPlain() { return values.ConvertAll(JSONValue.ToPlain); }

		/// <summary>The array as JSON text.</summary>
		public override string ToString() { return MiniJSON.Json.Serialize(ToPlain()); }
	}
}
