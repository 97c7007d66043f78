/*
 * Reads base_unit_id, user_id and status; ToCsv writes them after a fixed 0 in the id column.
 */
namespace WebApi.Common {
	public class UserUnitRecord {
		public long base_unit_id;
		public long user_id;
		public int status;
		public UserUnitRecord(System.Collections.IDictionary data) {
			Helper.Parse(data, "base_unit_id", out base_unit_id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "status", out status);
		}
	}
}
