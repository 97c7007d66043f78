/*
 * Response listing, under data.data_version, one entry per table with its numeric id, table name
 * and update time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetMasterTableUpdate : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		public DataVersion[] data_versions;
	
		public GetMasterTableUpdate(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			// Each list element becomes a DataVersion through its dictionary constructor; a null
			// data_version list makes ParseArray throw.
			data_versions = Helper.ParseArray<DataVersion>(data, "data_version");
		}

		public class DataVersion
		{
			public long id;
			public string table_name;
			public DateTime updated_at;

			public DataVersion(IDictionary data)
			{
				Helper.Parse(data, "id", out id);
				Helper.Parse(data, "table_name", out table_name);
				Helper.Parse(data, "updated_at", out updated_at);
			}
		}

	}
}
