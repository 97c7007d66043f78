/*
 * Response whose data is a list of records, each pairing an integer status with a list of
 * user_quest strings.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetQuestSubExcutable : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		records
		 */
		public Record[] records;	
	
		public GetQuestSubExcutable(IDictionary dic) : base(dic)
		{
			records = Helper.ParseArray<Record>(dic, "data");
		}

		public class Record
		{	
			/* status */
			public int status;
			/* user_quest */
			public string[] user_quest;

			public Record(IDictionary data)
			{
				Helper.Parse(data, "status", out status);
				// Every element must carry a user_quest list, or ParseArrayString throws on the
				// null list.
				user_quest = Helper.ParseArrayString(data, "user_quest");
			}
		}
	}
}
