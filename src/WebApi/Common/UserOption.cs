/*
 * Reads one option row. value is a long like the ids, so every field here goes through the same
 * long form of Helper.Parse.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserOptionクラス
	/// </summary>
	public class UserOption {
		public long id;
		public long user_id;
		public long option_id;
		public long value;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserOption(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "option_id", out option_id);
			Helper.Parse(data, "value", out value);
		}
	}
}
