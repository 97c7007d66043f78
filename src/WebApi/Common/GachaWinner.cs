namespace WebApi.Common {
	/// <summary>
	/// GachaWinnerクラス
	/// </summary>
	public class GachaWinner {
		/// <summary>
		/// ユーザー名
		/// </summary>
		public string user_name;

		/// <summary>
		/// キャラクターID
		/// </summary>
		public long base_unit_id;

		/// <summary>
		/// ガチャのQDID
		/// </summary>
		public long gacha_id;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public GachaWinner(System.Collections.IDictionary data) {
			// Keys match the field names.
			Helper.Parse(data, "user_name", out user_name);
			Helper.Parse(data, "base_unit_id", out base_unit_id);
			Helper.Parse(data, "gacha_id", out gacha_id);
		}
	}
}
