using System.Collections.Generic;
using System.Collections;

namespace WebApi {
	/// <summary>
	/// Reads the "data" dictionary of an equipment sale response: the user_equipment_ids array, and
	/// a single string stored in users that is taken from the "user" key.
	/// </summary>
	public class DeleteSaleEquipment : HttpResponse {
		public const RequestMethod method = RequestMethod.delete;
		public long[] user_equipment_ids;
		public string users;
		public DeleteSaleEquipment(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			user_equipment_ids = Helper.ParseArrayStruct<long>(data, "user_equipment_ids");
			Helper.Parse(data, "user", out users);
		}
	}
}
