/*
 * Writes the Common data classes as single comma-joined rows of SQL-style values. Each ToCsv
 * extension adds column strings to a list, either escaped through DataBase.Escape or taken from
 * DataBase.Null, and joins them with commas. No column is named anywhere, so the order of the Add
 * calls alone decides which value lands in which column.
 */
using WebApi.Common;
using System.Collections.Generic;
using DRData;

namespace WebApi.Csv {
	public static class Convert {
		/// <summary>
		/// Produces 32 values. NULL fills columns 2, 5, 23 to 25, 27 and 30 to 32. secret_code,
		/// which is not a User field, goes in column 26 and comment in column 28. Column 29 is
		/// always the unquoted 0 from Escape(false).
		/// </summary>
		public static string ToCsv(this User data , string secret_code) {
			List<string> lines = new List<string>();

			lines.Add(DataBase.Escape<long>(data.id));
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Escape<string>(data.name));
			lines.Add(DataBase.Escape< int >(data.level));
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Escape< int >(data.exp));
			lines.Add(DataBase.Escape<int>(data.stamina));
			lines.Add(DataBase.Escape<int>(data.max_stamina));
			// A null DateTime? becomes NULL; any other value is quoted DateTime.ToString() text,
			// which follows the current culture.
			lines.Add(DataBase.Escape<System.DateTime?>(data.stamina_recovered_at));
			lines.Add(DataBase.Escape<int>(data.magic_stone_amount));
			lines.Add(DataBase.Escape<int>(data.gold_amount));
			lines.Add(DataBase.Escape<int>(data.friend_point));
			lines.Add(DataBase.Escape<int>(data.unit_amount));
			lines.Add(DataBase.Escape<int>(data.max_unit_amount));
			lines.Add(DataBase.Escape<int>(data.max_friend_amount));
			lines.Add(DataBase.Escape<int>(data.friend_amount));
			lines.Add(DataBase.Escape<int>(data.friend_pending_amount));
			lines.Add(DataBase.Escape<long>(data.current_user_party_id));
			lines.Add(DataBase.Escape<int>(data.party_cost));
			lines.Add(DataBase.Escape<int>(data.unit_record_amount));
			lines.Add(DataBase.Escape<System.DateTime?>(data.tutorial_ended_at));
			lines.Add(DataBase.Escape<System.DateTime?>(data.accessed_at));
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Escape<string>(secret_code));
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Escape<string>(data.comment));
			lines.Add(DataBase.Escape(false));
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Null);
			lines.Add(DataBase.Null);

			return string.Join(",", lines.ToArray());
		}

		/// <summary>
		/// Writes 15 columns, id through favorite, in declaration order. Every number is
		/// single-quoted, so level 5 becomes '5', while favorite goes out unquoted as 1 or 0.
		/// </summary>
		public static string ToCsv(this UserUnit data) {
			List<string> lines = new List<string>();

			lines.Add(DataBase.Escape<long>(data.id));
			lines.Add(DataBase.Escape<long>(data.user_id));
			lines.Add(DataBase.Escape<long>(data.unit_id));
			lines.Add(DataBase.Escape<int>(data.level));
			lines.Add(DataBase.Escape<int>(data.exp));
			lines.Add(DataBase.Escape<int>(data.hp));
			lines.Add(DataBase.Escape<int>(data.attack));
			lines.Add(DataBase.Escape<int>(data.recovery_capacity));
			lines.Add(DataBase.Escape<int>(data.skill_level));
			lines.Add(DataBase.Escape<int>(data.composition_exp));
			lines.Add(DataBase.Escape<int>(data.price));
			lines.Add(DataBase.Escape<int>(data.hp_plus));
			lines.Add(DataBase.Escape<int>(data.attack_plus));
			lines.Add(DataBase.Escape<int>(data.recovery_plus));
			lines.Add(DataBase.Escape(data.favorite));

			return string.Join(",", lines.ToArray());
		}

		public static string ToCsv(this PostUserFriendsRequests data) {
			List<string> lines = new List<string>();
			return string.Join(",", lines.ToArray());
		}

		/// <summary>
		/// user_unit_id goes in column 4 and user_party_id in column 5. A null user_unit_id is
		/// written as NULL, and order_number is not written.
		/// </summary>
		public static string ToCsv(this WebApi.Common.UserParty.UserPartyUnit data){
			List<string> lines = new List<string>();

			lines.Add(DataBase.Escape<long>(data.id));
			lines.Add(DataBase.Escape<string>(DataBase.Null));
			lines.Add(DataBase.Escape<string>(DataBase.Null));
			lines.Add(DataBase.Escape<long?>(data.user_unit_id));
			lines.Add(DataBase.Escape<long>(data.user_party_id));

			return string.Join(",", lines.ToArray());
		}

		/// <summary>
		/// Writes five columns: id, order_number, two built from DataBase.Null, and last the value
		/// of DRDataUserManager.PlayerID rather than any field of data.
		/// </summary>
		public static string ToCsv(this WebApi.Common.UserParty data) {
			List<string> lines = new List<string>();

			lines.Add(DataBase.Escape<long>(data.id));
			lines.Add(DataBase.Escape<int>(data.order_number));
			lines.Add(DataBase.Escape<string>(DataBase.Null));
			lines.Add(DataBase.Escape<string>(DataBase.Null));
			lines.Add(DataBase.Escape<long>(DRDataUserManager.PlayerID));

			return string.Join(",", lines.ToArray());
		}

		/// <summary>
		/// Uses the same 15-column order as ToCsv(UserUnit), but favorite is an int here and goes
		/// through Escape&lt;int&gt;, so it is quoted, e.g. '1'.
		/// </summary>
		public static string ToCsv(this WebApi.Common.Leader_unit data) {
			List<string> lines = new List<string>();

			lines.Add(DataBase.Escape<long>(data.id));
			lines.Add(DataBase.Escape<long>(data.user_id));
			lines.Add(DataBase.Escape<long>(data.unit_id));
			lines.Add(DataBase.Escape<int>(data.level));
			lines.Add(DataBase.Escape<int>(data.exp));
			lines.Add(DataBase.Escape<int>(data.hp));
			lines.Add(DataBase.Escape<int>(data.attack));
			lines.Add(DataBase.Escape<int>(data.recovery_capacity));
			lines.Add(DataBase.Escape<int>(data.skill_level));
			lines.Add(DataBase.Escape<int>(data.composition_exp));
			lines.Add(DataBase.Escape<int>(data.price));
			lines.Add(DataBase.Escape<int>(data.hp_plus));
			lines.Add(DataBase.Escape<int>(data.attack_plus));
			lines.Add(DataBase.Escape<int>(data.recovery_plus));
			lines.Add(DataBase.Escape<int>(data.favorite));

			return string.Join(",", lines.ToArray());
		}

		/// <summary>
		/// Writes four columns: a quoted 0 as the id, then user_id, base_unit_id and status.
		/// user_id comes before base_unit_id here, the reverse of the field order.
		/// </summary>
		public static string ToCsv(this WebApi.Common.UserUnitRecord data) {
			List<string> lines = new List<string>();

			// Id
			lines.Add(DataBase.Escape<int>(0));
			lines.Add(DataBase.Escape<long>(data.user_id));
			lines.Add(DataBase.Escape<long>(data.base_unit_id));
			lines.Add(DataBase.Escape<int>(data.status));

			return string.Join(",", lines.ToArray());
		}

	}
}
