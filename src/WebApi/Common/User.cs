/*
 * Holds the player's account state read from a dictionary, one key per field with the same name.
 * Csv.Convert.ToCsv(User) writes these fields into its own fixed column layout. Adding or
 * reordering fields here therefore leaves the CSV unchanged unless ToCsv is changed as well.
 */
namespace WebApi.Common {
	/// <summary>
	/// Userクラス
	/// </summary>
	public class User {
		public long id;
		public string name;
		public int level;
		public int exp;
		public int stamina;
		public int max_stamina;
		public System.DateTime? stamina_recovered_at;
		public int magic_stone_amount;
		public int gold_amount;
		public int friend_point;
		public int unit_amount;
		public int max_unit_amount;
		public int max_friend_amount;
		public int friend_amount;
		public int friend_pending_amount;
		public long current_user_party_id;
		public int party_cost;
		public int unit_record_amount;
		/// <summary>
		/// comment is a string but is read with Helper.ParseNullable, like the DateTime? fields;
		/// ToCsv writes a null comment as NULL.
		/// </summary>
		public string comment;
		public System.DateTime? tutorial_ended_at;
		public System.DateTime? accessed_at;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public User(System.Collections.IDictionary data) {
			// Keys match field names. The out field's type selects how Helper.Parse reads each
			// value, so the int and long choices in the declarations matter.
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "name", out name);
			Helper.Parse(data, "level", out level);
			Helper.Parse(data, "exp", out exp);
			Helper.Parse(data, "stamina", out stamina);
			Helper.Parse(data, "max_stamina", out max_stamina);
			Helper.ParseNullable(data, "stamina_recovered_at", out stamina_recovered_at);
			Helper.Parse(data, "magic_stone_amount", out magic_stone_amount);
			Helper.Parse(data, "gold_amount", out gold_amount);
			Helper.Parse(data, "friend_point", out friend_point);
			Helper.Parse(data, "unit_amount", out unit_amount);
			Helper.Parse(data, "max_unit_amount", out max_unit_amount);
			Helper.Parse(data, "max_friend_amount", out max_friend_amount);
			Helper.Parse(data, "friend_amount", out friend_amount);
			Helper.Parse(data, "friend_pending_amount", out friend_pending_amount);
			Helper.Parse(data, "current_user_party_id", out current_user_party_id);
			Helper.Parse(data, "party_cost", out party_cost);
			Helper.Parse(data, "unit_record_amount", out unit_record_amount);
			Helper.ParseNullable(data, "comment", out comment);
			Helper.ParseNullable(data, "tutorial_ended_at", out tutorial_ended_at);
			Helper.ParseNullable(data, "accessed_at", out accessed_at);
		}
	}
}
