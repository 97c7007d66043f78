/*
 * Holds one unit row read from a dictionary, one key per field with the same name.
 * Csv.Convert.ToCsv writes the fields from id through favorite back out in this declaration order.
 */
namespace WebApi.Common {
	/// <summary>
	/// Leader_unitクラス
	/// </summary>
	public class Leader_unit {
		public long id;
		public long user_id;
		public long unit_id;
		public int level;
		public int exp;
		public int hp;
		public int attack;
		public int recovery_capacity;
		public int skill_level;
		public int composition_exp;
		public int price;
		public int hp_plus;
		public int attack_plus;
		public int recovery_plus;
		/// <summary>
		/// favorite is an int here, unlike the bool in UserUnit, so ToCsv writes it as a quoted
		/// number such as '1' rather than a bare 1 or 0.
		/// </summary>
		public int favorite;
		public System.DateTime? created_at;
		public long weapon_set_id;
		public int skill;
		public int leader_skill;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Leader_unit(System.Collections.IDictionary data) {
			// The out field's type picks the Helper.Parse form, so changing a field's type changes
			// how its key is read.
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "unit_id", out unit_id);
			Helper.Parse(data, "level", out level);
			Helper.Parse(data, "exp", out exp);
			Helper.Parse(data, "hp", out hp);
			Helper.Parse(data, "attack", out attack);
			Helper.Parse(data, "recovery_capacity", out recovery_capacity);
			Helper.Parse(data, "skill_level", out skill_level);
			Helper.Parse(data, "composition_exp", out composition_exp);
			Helper.Parse(data, "price", out price);
			Helper.Parse(data, "hp_plus", out hp_plus);
			Helper.Parse(data, "attack_plus", out attack_plus);
			Helper.Parse(data, "recovery_plus", out recovery_plus);
			Helper.Parse(data, "favorite", out favorite);
			Helper.Parse(data, "created_at", out created_at);
			Helper.Parse(data, "weapon_set_id", out weapon_set_id);
			Helper.Parse(data, "skill", out skill);
			Helper.Parse(data, "leader_skill", out leader_skill);
		}
	}
}
