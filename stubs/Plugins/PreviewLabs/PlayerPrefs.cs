// Stand-in for the PreviewLabs PlayerPrefs plug-in (PreviewLabs.PlayerPrefs): values held in memory, written to and read from a file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
	/// <summary>
	/// Key/value store in memory: Flush writes it to a file under Application.persistentDataPath,
	/// LoadFile reads that file back. An array is kept as one entry a element, under key + index.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "PreviewLabsPlayerPrefs.txt";
		/// <summary>The file an earlier version of the game left.</summary>
		const string LastVersionFileName = "PreviewLabsPlayerPrefs.last.txt";

		static Dictionary<string, string> values = new Dictionary<string, string>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }
		static string LastVersionFilePath { get { return Path.Combine(Application.persistentDataPath, LastVersionFileName); } }

		public static bool IsExists { get { return File.Exists(FilePath); } }
		public static bool IsExistsLastVersion { get { return File.Exists(LastVersionFilePath); } }

		public static void Flush()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		/// <summary>Adds the file's values to those in memory; nothing when there is no file.</summary>
		public static void LoadFile()
		{
			if (!IsExists) {
				return;
			}
			foreach (KeyValuePair<string, string> pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))) {
				values[pair.Key] = pair.Value;
			}
		}

		public static void DeleteFile()
		{
			File.Delete(FilePath);
		}

		public static void DeleteLastVersionFile()
		{
			File.Delete(LastVersionFilePath);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		static void Set(string key, object value)
		{
			values[key] = System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		static string Get(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public static void SetString(string key, string value) { values[key] = value; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetLong(string key, long value) { Set(key, value); }
		public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetDouble(string key, double value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetBool(string key, bool value) { Set(key, value); }

		public static void SetFloatArray(string key, float[] array)
		{
			for (int i = 0; i < array.Length; i++) {
				SetFloat(key + i, array[i]);
			}
		}

		public static void SetBoolArray(string key, bool[] array)
		{
			for (int i = 0; i < array.Length; i++) {
				SetBool(key + i, array[i]);
			}
		}

		public static void SetLongArray(string key, long[] array)
		{
			for (int i = 0; i < array.Length; i++) {
				SetLong(key + i, array[i]);
			}
		}

		/// <summary>The value, or "" / 0 / false when the key is missing.</summary>
		public static string GetString(string key) { return Get(key) ?? string.Empty; }
		public static int GetInt(string key) { return Get(key) == null ? 0 : int.Parse(Get(key), CultureInfo.InvariantCulture); }
		public static long GetLong(string key) { return Get(key) == null ? 0 : long.Parse(Get(key), CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return Get(key) == null ? 0 : float.Parse(Get(key), CultureInfo.InvariantCulture); }
		public static double GetDouble(string key) { return Get(key) == null ? 0 : double.Parse(Get(key), CultureInfo.InvariantCulture); }
		public static bool GetBool(string key) { return Get(key) != null && bool.Parse(Get(key)); }
	}
}
