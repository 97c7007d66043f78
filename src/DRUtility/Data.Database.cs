using System;
using System.Collections.Generic;
using System.Globalization;
using DRData;
using Mono.Data.Sqlite;

public static partial class DRUtility
{
	/// <summary>
	/// Data.DBIntegerToFloat in the extension form the readers use: reader.GetInt32(i).DBIntegerToFloat().
	/// </summary>
	public static float DBIntegerToFloat(this int value)
	{
		return Data.DBIntegerToFloat(value);
	}

	/// <summary>
	/// Data.GetIDFromCsv in extension form.
	/// </summary>
	public static long GetIDFromCsv(this string csv)
	{
		return Data.GetIDFromCsv(csv);
	}

	/// <summary>
	/// Helpers for the data layer: the values of the database columns and the server's CSV rows,
	/// IDs and flags kept in prefs, and the tutorial's local data.
	/// </summary>
	public static partial class Data
	{
		// --- Database values

		/// <summary>
		/// Fractions are stored as integers in thousandths: 1000 is 1.0, 1500 is 1.5.
		/// </summary>
		public static float DBIntegerToFloat(int value)
		{
			return value / 1000f;
		}

		public static bool DBIntegerToBool(int value)
		{
			return value != 0;
		}

		/// <summary>
		/// "1,0,1" gives { true, false, true }; an empty string gives an empty array.
		/// </summary>
		public static bool[] BoolListStringToArray(string text)
		{
			int[] values = StringCSVToIntArray(text);
			bool[] flags = new bool[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				flags[i] = values[i] != 0;
			}
			return flags;
		}

		public static int[] IntListStringToArray(string text)
		{
			return StringCSVToIntArray(text);
		}

		/// <summary>
		/// "1,2,3" gives { 1, 2, 3 }; blank items are skipped.
		/// </summary>
		public static int[] StringCSVToIntArray(string text)
		{
			long[] values = StringCSVToLongArray(text);
			int[] result = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = (int)values[i];
			}
			return result;
		}

		public static long[] StringCSVToLongArray(string text)
		{
			List<long> result = new List<long>();
			if (!string.IsNullOrEmpty(text))
			{
				foreach (string item in text.Split(','))
				{
					string trimmed = item.Trim().Trim('"', '\'');
					if (trimmed.Length > 0)
					{
						result.Add(long.Parse(trimmed, CultureInfo.InvariantCulture));
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Reads any of DRConstant.Database.DateTimeFormats.
		/// </summary>
		public static DateTime StringToDateTime(string text)
		{
			return DateTime.ParseExact(text.Trim(), DRConstant.Database.DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
		}

		/// <summary>
		/// Writes the first of DRConstant.Database.DateTimeFormats, which StringToDateTime reads back.
		/// </summary>
		public static string DateTimeToString(DateTime dateTime)
		{
			return dateTime.ToString(DRConstant.Database.DateTimeFormats[0], CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Times of day such as "10:00:00".
		/// </summary>
		public static DRDataTimeConditionClockRange DBStringsToTimeConditionClockRange(string startTime, string endTime)
		{
			return new DRDataTimeConditionClockRange(TimeSpan.Parse(startTime, CultureInfo.InvariantCulture), TimeSpan.Parse(endTime, CultureInfo.InvariantCulture));
		}

		public static DRDataTimeConditionDateRange DBStringsToTimeConditionDateRange(string startDate, string endDate)
		{
			return new DRDataTimeConditionDateRange(StringToDateTime(startDate), StringToDateTime(endDate));
		}

		/// <summary>
		/// "android", "ios" or "all", in any case; anything else is Unknown.
		/// </summary>
		public static EPlatformType PlatformTypeFromString(string platformCode)
		{
			switch ((platformCode ?? string.Empty).Trim().ToLowerInvariant())
			{
			case "android":
				return EPlatformType.Android;
			case "ios":
				return EPlatformType.iOS;
			case "all":
				return EPlatformType.All;
			default:
				return EPlatformType.Unknown;
			}
		}

		/// <summary>
		/// A skill chains when it names how many units the chain needs.
		/// </summary>
		public static bool IsSkillChainable(IDRDataChainActiveSkill skill)
		{
			return skill.ChainCount.HasValue && skill.ChainCount.Value > 0;
		}

		/// <summary>
		/// The combo shot of a combo rank: the shot of kind Combo whose effect is that rank; 0 when
		/// there is none.
		/// </summary>
		public static long ConvertComboShotID(EComboShotType comboType)
		{
			long shotID = 0;
			try
			{
				using (SqliteDataReader reader = DRDatabaseManager.Instance.ExecuteQuery("SELECT id , kind , effect_shot FROM shots ORDER BY id"))
				{
					while (reader.Read())
					{
						if (reader.IsDBNull(1) || reader.IsDBNull(2) || (EShotType)reader.GetInt32(1) != EShotType.Combo)
						{
							continue;
						}
						int[] effects = IntListStringToArray(reader.GetString(2));
						if (effects.Length > 0 && effects[0] == (int)comboType)
						{
							shotID = reader.GetInt64(0);
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return shotID;
		}

		/// <summary>
		/// The part of a clear time below one second, in ten-thousandths (0 to 9999).
		/// </summary>
		public static long GetDecimalTicksFromClearTime(long ticks)
		{
			return (ticks % TimeSpan.TicksPerSecond) / (TimeSpan.TicksPerSecond / 10000);
		}

		// --- Server CSV rows

		/// <summary>
		/// Field index (from 0) of a CSV row, as written.
		/// </summary>
		public static string GetParamFromCsv(string csv, int index)
		{
			return DBCsvToStringArray(csv)[index];
		}

		/// <summary>
		/// The row id: field 0.
		/// </summary>
		public static long GetIDFromCsv(string csv)
		{
			return long.Parse(GetParamFromCsv(csv, 0).Trim().Trim('"', '\''), CultureInfo.InvariantCulture);
		}

		// --- Prefs

		/// <summary>
		/// IDs kept as "1,2,3"; a missing key gives an empty list.
		/// </summary>
		public static List<long> PlayerPrefsReadIDList(string prefsKey)
		{
			List<long> ids = new List<long>();
			if (DRPlayerPrefs.HasKey(prefsKey))
			{
				ids.AddRange(StringCSVToLongArray(DRPlayerPrefs.GetString(prefsKey)));
			}
			return ids;
		}

		public static void PlayerPrefsWriteIDList(List<long> ids, string prefsKey)
		{
			DRPlayerPrefs.SetString(prefsKey, string.Join(",", ids));
		}

		/// <summary>
		/// A missing key gives 0.
		/// </summary>
		public static long PlayerPrefsReadLong(string prefsKey)
		{
			long value = 0;
			if (DRPlayerPrefs.HasKey(prefsKey))
			{
				long.TryParse(DRPlayerPrefs.GetString(prefsKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			}
			return value;
		}

		public static void PlayerPrefsWriteLong(string prefsKey, long value)
		{
			DRPlayerPrefs.SetString(prefsKey, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A missing key gives false.
		/// </summary>
		public static bool PlayerPrefsReadBool(string prefsKey)
		{
			return DRPlayerPrefs.HasKey(prefsKey) && DRPlayerPrefs.GetInt(prefsKey) != 0;
		}

		public static void PlayerPrefsWriteBool(string prefsKey, bool value)
		{
			DRPlayerPrefs.SetInt(prefsKey, value ? 1 : 0);
		}

		// --- Tutorial data

		/// <summary>
		/// Turns a line "INSERT INTO t VALUES ( 1,@user_id,'a' );" of the tutorial data into the values
		/// "1,7,'a'" that ReplaceRecord takes, @user_id written as the player's id (7 here): the bundled
		/// rows are the player's, as the readers select them.
		/// </summary>
		public static string TutorialDeleteSQLFormat(string sqlInsertLine)
		{
			string line = sqlInsertLine.Trim().Replace("@user_id", DRDataUserManager.PlayerID.ToString(CultureInfo.InvariantCulture));
			int valuesAt = line.IndexOf("VALUES", StringComparison.OrdinalIgnoreCase);
			int open = line.IndexOf('(', valuesAt < 0 ? 0 : valuesAt);
			int close = line.LastIndexOf(')');
			if (open < 0 || close <= open)
			{
				return line.TrimEnd(';').Trim();
			}
			return line.Substring(open + 1, close - open - 1).Trim();
		}

		/// <summary>
		/// Empties the player's own tables (users and user_*), which the tutorial fills locally.
		/// </summary>
		public static void ClearTableForTutorial()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			List<string> tableNames = new List<string>();
			try
			{
				using (SqliteDataReader reader = db.ExecuteQuery("SELECT name FROM sqlite_master WHERE type = 'table' AND name LIKE 'user%'"))
				{
					while (reader.Read())
					{
						tableNames.Add(reader.GetString(0));
					}
				}
			}
			catch (Exception)
			{
			}
			db.TransactionBegin();
			foreach (string tableName in tableNames)
			{
				db.ClearTable(tableName);
			}
			db.TransactionCommit();
		}

		/// <summary>
		/// Loads the data the tutorial's stage runs on (its battle formations and the player's
		/// data as the tutorial left it); after the tutorial there is nothing to set up.
		/// </summary>
		public static void SetupTutorialDataSystem(ETutorialProgress progress, bool clearTables)
		{
			if (clearTables)
			{
				ClearTableForTutorial();
			}
			if (progress != ETutorialProgress.Finished)
			{
				DRDataManager.Instance.TutorialInitialize();
			}
		}
	}
}
