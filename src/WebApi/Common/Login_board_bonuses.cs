/*
 * Reads a login board bonus row from a dictionary. received_at is the one key read with
 * Helper.ParseNullable, to match its DateTime? field; the ids and current_number use plain
 * Helper.Parse.
 */
namespace WebApi.Common {
	/// <summary>
	/// Login_board_bonusesクラス
	/// </summary>
	public class Login_board_bonuses {
		public long id;
		public long user_id;
		public long login_board_id;
		public int current_number;
		public System.DateTime? received_at;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Login_board_bonuses(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "login_board_id", out login_board_id);
			Helper.Parse(data, "current_number", out current_number);
			Helper.ParseNullable(data, "received_at", out received_at);
		}
	}
}
