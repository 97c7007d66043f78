/*
 * Response for a get request that reads data.secret_question as a string; a null value stays null
 * after conversion.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetSecretQuestion : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* secret_question */
		public string secret_question;
	
		public GetSecretQuestion(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "secret_question", out secret_question);
		}
	}
}
