/*
 * Wraps a single reward_set_id for a special quest group, read by Helper.Parse from the matching
 * dictionary key.
 */
namespace WebApi.Common {
	/// <summary>
	/// Rewards_by_special_quest_groupクラス
	/// </summary>
	public class Rewards_by_special_quest_group {
		public long reward_set_id;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Rewards_by_special_quest_group(System.Collections.IDictionary data) {
			Helper.Parse(data, "reward_set_id", out reward_set_id);
		}
	}
}
