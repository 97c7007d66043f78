// Part of the Unity stand-in: PlayerPrefs, small settings kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Int, float and string values by key, kept in "PlayerPrefs.txt" under Application.persistentDataPath;
	/// read on first use, written by Save (and on Application.Quit).
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> s_values;
		static string s_file;

		static Dictionary<string, object> Values {
			get {
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				// The store here follows Application.persistentDataPath: when that path changes,
				// the values are read afresh from the new file and any unsaved ones are dropped,
				// while Unity keeps one store for the application.
				if (s_values == null || s_file != file) {
					s_file = file;
					s_values = Read(file);
				}
				return s_values;
			}
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue) {
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static void SetFloat(string key, float value) {
			Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue) {
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static float GetFloat(string key) {
			return GetFloat(key, 0f);
		}

		public static void SetString(string key, string value) {
			Values[key] = value ?? "";
		}

		public static string GetString(string key, string defaultValue) {
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			Values.Remove(key);
		}

		public static void DeleteAll() {
			Values.Clear();
		}

		/// <summary>Writes the values to the file, one "type TAB key TAB value" line each.</summary>
		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(s_file, sb.ToString());
		}

		static Dictionary<string, object> Read(string file) {
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(file)) {
				return values;
			}
			foreach (string line in File.ReadAllLines(file)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) {
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i") {
					values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				} else if (parts[0] == "f") {
					values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				} else {
					values[key] = value;
				}
			}
			return values;
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else {
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
	}
}
