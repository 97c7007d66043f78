/*
 * Holds a user's ticket row: id, ticket_id and user_id as longs and amount as an int, each read
 * from the same-named key.
 */
namespace WebApi.Common {
	public class UserTicket {
		public long id;
		public long ticket_id;
		public int amount;
		public long user_id;
		public UserTicket(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "ticket_id", out ticket_id);
			Helper.Parse(data, "amount", out amount);
			Helper.Parse(data, "user_id", out user_id);
		}
	}
}
