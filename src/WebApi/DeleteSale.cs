using System.Collections.Generic;
using System.Collections;

namespace WebApi {
	/// <summary>
	/// Reads a sale result from the response's "data" dictionary: user_unit_ids and
	/// user_equipment_ids as long arrays, and gold_amount, unit_amount and fragment_soul_amount as
	/// ints.
	/// </summary>
	public class DeleteSale : HttpResponse {
		public const RequestMethod method = RequestMethod.delete;
		public long[] user_unit_ids;
		public long[] user_equipment_ids;
		public int gold_amount;
		public int unit_amount;
		public int fragment_soul_amount;
		public DeleteSale(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "gold_amount", out gold_amount);
			user_unit_ids = Helper.ParseArrayStruct<long>(data, "user_unit_ids");
			user_equipment_ids = Helper.ParseArrayStruct<long>(data, "user_equipment_ids");
			Helper.Parse(data, "unit_amount", out unit_amount);
			Helper.Parse(data, "fragment_soul_amount", out fragment_soul_amount);
		}
	}
}
