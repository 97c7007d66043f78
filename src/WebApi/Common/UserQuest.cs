/*
 * Reads a quest progress row: four long ids, the int clear_count and two flags.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserQuestクラス
	/// </summary>
	public class UserQuest {
		public long id;
		public long user_id;
		public long quest_id;
		public long quest_group_id;
		public int clear_count;
		/// <summary>
		/// achieved_reward_count is declared bool, so Helper.Parse reads that key into a bool
		/// rather than a number.
		/// </summary>
		public bool achieved_reward_count;
		public bool is_sub;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserQuest(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "quest_id", out quest_id);
			Helper.Parse(data, "quest_group_id", out quest_group_id);
			Helper.Parse(data, "clear_count", out clear_count);
			Helper.Parse(data, "achieved_reward_count", out achieved_reward_count);
			Helper.Parse(data, "is_sub", out is_sub);
		}
	}
}
