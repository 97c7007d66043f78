/*
 * Reads a party: the constructor copies id and order_number, then Helper.ParseArray builds a
 * UserPartyUnit from each element under "user_party_units". Csv.Convert has a ToCsv for both the
 * party and each unit.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserPartyクラス
	/// </summary>
	public class UserParty {
		public long id;
		public int order_number;
		public UserPartyUnit[] user_party_units;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserParty(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "order_number", out order_number);
			user_party_units = Helper.ParseArray<UserPartyUnit>(data, "user_party_units");
		}

		public class UserPartyUnit {
			public long id;
			/// <summary>
			/// user_unit_id and order_number are nullable and read with Helper.ParseNullable; ToCsv
			/// writes a null user_unit_id as NULL.
			/// </summary>
			public long? user_unit_id;
			public long user_party_id;
			public int? order_number;
			public UserPartyUnit(System.Collections.IDictionary data) {
				Helper.Parse(data, "id", out id);
				Helper.Parse(data, "user_party_id", out user_party_id);
				Helper.ParseNullable(data, "user_unit_id", out user_unit_id);
				Helper.ParseNullable(data, "order_number", out order_number);
			}
		}
	}
}
