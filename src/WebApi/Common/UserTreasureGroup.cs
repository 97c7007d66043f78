/*
 * Reads a treasure group row for a user. reward_obtained is a bool flag and the other three fields
 * are long ids, all read by Helper.Parse from same-named keys.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserTreasureGroupクラス
	/// </summary>
	public class UserTreasureGroup {
		public long id;
		public long user_id;
		public long treasure_group_id;
		public bool reward_obtained;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserTreasureGroup(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "treasure_group_id", out treasure_group_id);
			Helper.Parse(data, "reward_obtained", out  reward_obtained);
		}
	}
}
