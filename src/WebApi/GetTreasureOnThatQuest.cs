using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetTreasureOnThatQuest : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		User Chose User Treasure, This class parse array type of the Data
		 */
		public long[] quest_ids;

		public string[] user_quests;

		public GetTreasureOnThatQuest(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			quest_ids = Helper.ParseArrayStruct<long>(data, "quest_ids");
			user_quests = Helper.ParseArrayString(data, "user_quests");
		}
	}
}
