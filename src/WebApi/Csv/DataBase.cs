/*
 * Formats values as SQL-style literals: null becomes a bare NULL, other values are single-quoted
 * with inner quotes doubled (O'Neil becomes 'O''Neil'), and bools become 1 or 0.
 */
using WebApi.Common;

namespace WebApi.Csv {
	public static class DataBase {
		public static string Null { get { return "NULL"; } }
		public static string Escape<T>(T data) {
			return data == null ?
				Null : "'"+data.ToString().Replace("'", "''")+"'";
		}
		public static string Escape(bool data) {
			return System.Convert.ToInt32(data).ToString();
		}
	}
}
