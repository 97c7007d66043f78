/*
 * Holds one owned unit read from a dictionary, with the same stat fields as Leader_unit but with
 * favorite as a bool. Csv.Convert.ToCsv(UserUnit) writes id through favorite in declaration order.
 * GetFriendDetail builds both its leader unit and its unit list from this type.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserUnitクラス
	/// </summary>
	public class UserUnit {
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
		/// As a bool, favorite goes through the bool overload of DataBase.Escape and is written
		/// unquoted as 1 or 0.
		/// </summary>
		public bool favorite;
		public long weapon_set_id;
		public int skill;
		public int leader_skill;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserUnit(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "unit_id", out unit_id);
			Helper.Parse(data, "level", out level);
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
			Helper.Parse(data, "weapon_set_id", out weapon_set_id);
			Helper.Parse(data, "skill", out skill);
			Helper.Parse(data, "leader_skill", out leader_skill);
		}
	}
}
