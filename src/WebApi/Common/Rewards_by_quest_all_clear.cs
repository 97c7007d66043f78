namespace WebApi.Common {
	/// <summary>
	/// Rewards_by_quest_all_clearクラス
	/// </summary>
	public class Rewards_by_quest_all_clear {
		/// <summary>
		/// Reward set id granted when every quest is cleared.
		/// </summary>
		public long reward_set_id;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Rewards_by_quest_all_clear(System.Collections.IDictionary data) {
			Helper.Parse(data, "reward_set_id", out reward_set_id);
		}
	}
}
