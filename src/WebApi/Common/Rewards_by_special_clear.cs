/*
 * Holds one reward_set_id, copied from the dictionary key of the same name.
 */
namespace WebApi.Common {
	public class Rewards_by_special_clear {
		public long reward_set_id;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Rewards_by_special_clear(System.Collections.IDictionary data) {
			Helper.Parse(data, "reward_set_id", out reward_set_id);
		}
	}
}
