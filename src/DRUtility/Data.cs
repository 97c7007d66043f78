using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static partial class DRUtility
{
	/// <summary>
	/// Helpers for the local data: the encodings of the files and prefs the program writes and reads back,
	/// CSV text for the database, and dictionaries kept in prefs.
	/// </summary>
	public static partial class Data
	{
		// --- Local data

		/// <summary>
		/// Loads the table files under DRDatabaseManager.FileDataPath into the database, for runs without
		/// communication; with no data folder there is nothing to load.
		/// </summary>
		public static void SetupInitializeFromLocalData()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			if (Directory.Exists(db.FileDataPath))
			{
				db.FileLoadAllToDB(false);
			}
		}

		// --- Encodings (files and prefs this program writes and reads back itself)

		/// <summary>
		/// Encodes text in place; Decrypt gives it back.
		/// </summary>
		public static void Encrypt(ref string text)
		{
			text = Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
		}

		public static void Decrypt(ref string text)
		{
			text = Encoding.UTF8.GetString(Convert.FromBase64String(text ?? string.Empty));
		}

		/// <summary>
		/// Turns a table name into the file name it is stored under (hex of its bytes, safe in any path).
		/// </summary>
		public static void SimpleCipher(ref string name)
		{
			StringBuilder b = new StringBuilder();
			foreach (byte c in Encoding.UTF8.GetBytes(name))
			{
				b.Append(c.ToString("x2"));
			}
			name = b.ToString();
		}

		public static string SimpleDecipher(string fileName)
		{
			byte[] bytes = new byte[fileName.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = Convert.ToByte(fileName.Substring(i * 2, 2), 16);
			}
			return Encoding.UTF8.GetString(bytes);
		}

		// --- CSV

		/// <summary>
		/// Splits a CSV line on the commas outside double quotes; each field stays as written, quotes
		/// included, e.g. 5,"a,b" gives 5 and "a,b".
		/// </summary>
		public static string[] DBCsvToStringArray(string csv)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			foreach (char c in csv)
			{
				if (c == ',' && !quoted)
				{
					fields.Add(field.ToString());
					field.Length = 0;
					continue;
				}
				if (c == '"')
				{
					quoted = !quoted;
				}
				field.Append(c);
			}
			fields.Add(field.ToString());
			return fields.ToArray();
		}

		/// <summary>
		/// Writes a row as CSV of SQL values, as the tables take them back: NULL, numbers as they are, text
		/// in single quotes.
		/// </summary>
		public static string ConvertValuesToCSVString(object[] values)
		{
			string[] fields = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				object value = values[i];
				if (value == null || value is DBNull)
				{
					fields[i] = "NULL";
				}
				else if (value is string)
				{
					fields[i] = "'" + ((string)value).Replace("'", "''") + "'";
				}
				else
				{
					fields[i] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return string.Join(",", fields);
		}

		/// <summary>
		/// The wave_enemies sub-file that holds a battle formation: one file a formation.
		/// </summary>
		public static long BattleFormationIDToFileID(long id)
		{
			return id;
		}

		// --- Prefs

		/// <summary>
		/// Reads "key{keySeparator}value{entrySeparator}..." from DRPlayerPrefs; a missing key gives an
		/// empty dictionary.
		/// </summary>
		public static Dictionary<string, string> PlayerPrefsReadDictionary(char keySeparator, char entrySeparator, string prefsKey)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			if (!DRPlayerPrefs.HasKey(prefsKey))
			{
				return dict;
			}
			foreach (string entry in DRPlayerPrefs.GetString(prefsKey).Split(entrySeparator))
			{
				int at = entry.IndexOf(keySeparator);
				if (at >= 0)
				{
					dict[entry.Substring(0, at)] = entry.Substring(at + 1);
				}
			}
			return dict;
		}

		public static void PlayerPrefsWriteDictionary(Dictionary<string, string> dict, char keySeparator, char entrySeparator, string prefsKey)
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in dict)
			{
				b.Append(pair.Key).Append(keySeparator).Append(pair.Value).Append(entrySeparator);
			}
			DRPlayerPrefs.SetString(prefsKey, b.ToString());
		}
	}
}
