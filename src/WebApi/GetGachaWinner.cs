/*
 * Reads the "winner_users" array from the response's "data" dictionary into GachaWinner objects,
 * each with a user name, unit id and gacha id.
 */
using WebApi.Common;
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	public class GetGachaWinner : HttpResponse {
		public const RequestMethod method = RequestMethod.get;
		public GachaWinner[] winner_users;
		public GetGachaWinner(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			winner_users = Helper.ParseArray<GachaWinner>(data, "winner_users");
		}
	}
}
