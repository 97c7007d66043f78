/*
 * Reads a login sum bonus row, copying three ids with Helper.Parse and the DateTime? received_at
 * with Helper.ParseNullable.
 */
namespace WebApi.Common {
	/// <summary>
	/// Login_sum_bonusesクラス
	/// </summary>
	public class Login_sum_bonuses {
		public long id;
		public long user_id;
		public long login_sum_bonus_id;
		public System.DateTime? received_at;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Login_sum_bonuses(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "login_sum_bonus_id", out login_sum_bonus_id);
			Helper.ParseNullable(data, "received_at", out received_at);
		}
	}
}
