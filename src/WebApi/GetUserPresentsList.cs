/*
 * Response that copies data.user_presents and data.yell_items as string arrays and turns each
 * element of data.user_collabo_serial_codes into a SerialCode read field by field from its own
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUserPresentsList : HttpResponse
	{
		/*
		 * 	user_presents
		 */
		public string[] user_presents;
		/*
		 * 	yell_items
		 */
		public string[] yell_items;
		/*
		 * 	user_collabo_serial_codes (コラボプレゼント)
		 */
		public SerialCode[] user_collabo_serial_codes;

		public GetUserPresentsList(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_presents = Helper.ParseArrayString(data, "user_presents");
			yell_items = Helper.ParseArrayString(data, "yell_items");
			// All three lists must be present under data; an empty list gives an empty array.
			user_collabo_serial_codes = Helper.ParseArray<SerialCode>(data, "user_collabo_serial_codes");
		}

		public class SerialCode
		{
			/* collabo_id */
			public long collabo_id;
			/* store_url */
			public string store_url;
			/* url_scheme */
			public string url_scheme;
			/* package_name */
			public string package_name;
			/* title */
			public string title;
			/* content */
			public string content;
			/* expire_at */
			public DateTime expire_at;
			/* serial_code */
			public string serial_code;
			/* font_size */
			public int font_size;

			/// <summary>
			/// Every field goes through Convert.ChangeType: collabo_id to long, font_size to int
			/// and expire_at to DateTime, so those three throw on null while the string fields
			/// accept it.
			/// </summary>
			public SerialCode(IDictionary dic)
			{
				Helper.Parse(dic, "collabo_id", out collabo_id);
				Helper.Parse(dic, "store_url", out store_url);
				Helper.Parse(dic, "url_scheme", out url_scheme);
				Helper.Parse(dic, "package_name", out package_name);
				Helper.Parse(dic, "title", out title);
				Helper.Parse(dic, "content", out content);
				Helper.Parse(dic, "expire_at", out expire_at);
				Helper.Parse(dic, "serial_code", out serial_code);
				Helper.Parse(dic, "font_size", out font_size);
			}

		}

	}
}
