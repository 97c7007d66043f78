/*
 * Reads a user's treasure row: three long ids and the int amount, each copied by Helper.Parse from
 * the key named like its field.
 */
namespace WebApi.Common {
	public class UserTreasure {
		public long id;
		public long user_id;
		public long treasure_id;
		public int amount;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserTreasure(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "treasure_id", out treasure_id);
			Helper.Parse(data, "amount", out amount);
		}
	}
}
