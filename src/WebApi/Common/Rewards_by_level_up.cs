/*
 * Reads only level from its dictionary; the nested Rewards class reads reward_set_id on its own
 * and is not filled by the outer constructor.
 */
namespace WebApi.Common {
	/// <summary>
	/// Rewards_by_level_upクラス
	/// </summary>
	public class Rewards_by_level_up {
		public int level;
		public Rewards_by_level_up(System.Collections.IDictionary data) {
			Helper.Parse(data, "level", out level);
		}

		public class Rewards {
			public long reward_set_id;
			public Rewards(System.Collections.IDictionary data) {
				Helper.Parse(data, "reward_set_id", out reward_set_id);
			}
		}
	}
}
