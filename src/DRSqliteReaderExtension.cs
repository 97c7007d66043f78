/*
 * Extension methods read a named column from a SQLite data reader and turn its ToString text into
 * an int, long, string or DateTime. The Nullable variants return a caller-chosen fallback for null
 * or DBNull; the plain ones parse directly, so NULL or bad text throws.
 */
using System;
using System.Globalization;


public static class DRSqliteReaderExtension {


    public static int ParseToInt(this Mono.Data.Sqlite.SqliteDataReader  @this, string key) {
        return int.Parse(@this[key].ToString());
    }


	public static int ParseToNullableInt(this Mono.Data.Sqlite.SqliteDataReader  @this, string key, int onNull = 0) {
        object data = @this[key];
        if (data == null || data is DBNull) {
            return onNull;
        }
        return int.Parse(data.ToString());
    }


    public static long ParseToLong(this Mono.Data.Sqlite.SqliteDataReader  @this, string key) {
        return long.Parse(@this[key].ToString());
    }


	public static long ParseToNullableLong(this Mono.Data.Sqlite.SqliteDataReader  @this, string key, long onNull = 0) {
        object data = @this[key];
        if (data == null || data is DBNull) {
            return onNull;
        }
        return long.Parse(data.ToString());
    }


    public static string ParseToString(this Mono.Data.Sqlite.SqliteDataReader  @this, string key) {
        return @this[key].ToString();
    }


	public static string ParseToNullableString(this Mono.Data.Sqlite.SqliteDataReader  @this, string key, string onNull = "") {
        object data = @this[key];
        if (data == null || data is DBNull) {
            return onNull;
        }
        return data.ToString();
    }


    public static DateTime ParseToDateTime(this Mono.Data.Sqlite.SqliteDataReader  @this, string key) {
        // Accepts any of DRConstant.Database.DateTimeFormats under the invariant culture; text
        // without an offset is taken as UTC, and the result is returned as UTC.
        return DateTime.ParseExact(@this[key].ToString(), DRConstant.Database.DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }


    public static DateTime ParseToNullableDateTime(this Mono.Data.Sqlite.SqliteDataReader  @this, string key) {
        object data = @this[key];
        DateTime result = new DateTime();
        // if パースできなかった
        if (!DateTime.TryParseExact(data.ToString(), DRConstant.Database.DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result)) {
            return new DateTime(0);
        }
        return result;
    }
}
