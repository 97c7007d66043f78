/*
 * Response for a get request that reads data.mail_address and data.secret_question, either of
 * which may be null.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetMigrateUserInfo : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* mail_address */
		public string mail_address;
		/* secret_question */
		public int? secret_question;
	
		public GetMigrateUserInfo(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.ParseNullable(data, "mail_address", out mail_address);
			// A null secret_question stays null; any other value is converted to int.
			Helper.ParseNullable(data, "secret_question", out secret_question);
		}
	}
}
