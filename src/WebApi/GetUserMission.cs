/*
 * Response that copies data.user_missions, which must be a list, into a string array with one
 * element per entry.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUserMission : HttpResponse
	{
		/*
		 * 		user_missions
		 */
		public string[] user_missions;
	
		public GetUserMission(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_missions = Helper.ParseArrayString(data, "user_missions");
		}
	}
}
