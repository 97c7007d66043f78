/*
 * Response for a get request that copies data.quest_sub_schedules, which must be a list, into a
 * string array.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetQuestSubSchedules : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* quest_sub_schedules */
		public string[] quest_sub_schedules;
	
		public GetQuestSubSchedules(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			quest_sub_schedules = Helper.ParseArrayString(data, "quest_sub_schedules");
		}
	}
}
