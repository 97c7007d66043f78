/*
 * Response for a get request whose data maps table names to string payloads, plus a top-level
 * displayed_at converted to DateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetMasterTable : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 * 	table_names
		 * 
		 */
		public String[] table_names;

		public Dictionary<string, string> records;

		public DateTime displayed_at;

		public GetMasterTable(IDictionary dic) : base(dic)
		{
			/* parse prop: data */
			{
				IDictionary data = Helper.Cast<IDictionary>(dic, "data");

				table_names = new String[data.Count];
				records = new Dictionary<string, string>();

				int i = 0;
				// Keys fill table_names in enumeration order and fill records by name; each value
				// must already be a string or the cast throws.
				foreach (string key in data.Keys)
				{
					table_names[i++] = key;
					records[key] = (string)data[key];
				}
			}

			Helper.Parse(dic, "displayed_at", out displayed_at);
		}
	}
}
