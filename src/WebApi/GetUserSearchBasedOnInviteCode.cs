/*
 * Reads the same three data keys as GetUserSearchBasedOnID, from which it derives, so the base
 * constructor parses them before this one parses them again.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUserSearchBasedOnInviteCode : GetUserSearchBasedOnID
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 * 		user
		 */
		public string user;
		/*
		 * 		leader_unit
		 */
		public string leader_unit;
		/*
		 * 		leader_unit_equipment
		 */
		public string leader_unit_equipment;

		/// <summary>
		/// The redeclared fields hide the inherited ones; after both constructors run, each pair
		/// holds the same values.
		/// </summary>
		public GetUserSearchBasedOnInviteCode(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "user", out user);
			Helper.Parse(data, "leader_unit", out leader_unit);
			Helper.Parse(data, "user_equipment", out leader_unit_equipment);
		}
	}
}
