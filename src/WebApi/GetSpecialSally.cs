/*
 * Response listing data.special_sally_menus, each entry with an id, a special_sally_id, an
 * offer_time code and an offer_on date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetSpecialSally : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		public SpecialSallyMenu[] special_sally_menus;

		public GetSpecialSally(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			special_sally_menus = Helper.ParseArray<SpecialSallyMenu>(data, "special_sally_menus");
		}

		public class SpecialSallyMenu
		{
			public long id;
			public int special_sally_id;
			/// <summary>
			/// Kept as a raw int; the OfferTime enum below maps 1 to Day and 2 to Night.
			/// </summary>
			public int offer_time;
			public DateTime offer_on;

			public SpecialSallyMenu(IDictionary data)
			{
				Helper.Parse(data, "id", out id);
				Helper.Parse(data, "special_sally_id", out special_sally_id);
				Helper.Parse(data, "offer_time", out offer_time);
				// offer_on goes through Convert.ChangeType, so the value must be a DateTime or a
				// string that parses as one.
				Helper.Parse(data, "offer_on", out offer_on);

			}
		}

		enum OfferTime
		{
			Day = 1,
			Night = 2
		}
	}
}
