/*
 * Holds a single reward_set_id, read from the dictionary key of the same name.
 */
namespace WebApi.Common {
	/// <summary>
	/// Rewards_by_achieved_clear_countクラス
	/// </summary>
	public class Rewards_by_achieved_clear_count {
		public long reward_set_id;
		public Rewards_by_achieved_clear_count(System.Collections.IDictionary data) {
			Helper.Parse(data, "reward_set_id", out reward_set_id);
		}
	}
}
