/*
 * Parses an equip reply: the unit, equipment and user records are required, and
 * before_user_equipment_id is nullable, so it can hold no value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutEquipment : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;

		public string user_unit;
		public string user_equipment;
		public string user;
		
		public long? before_user_equipment_id;

		public PutEquipment(IDictionary dic) : base(dic)
		{
			const bool must = true;
			
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
		
			Helper.Parse(data, "user_unit", out user_unit, must);
			Helper.Parse(data, "user_equipment", out user_equipment, must);
			Helper.Parse(data, "user", out user, must);
			Helper.ParseNullable(data, "before_user_equipment_id", out before_user_equipment_id);
		}
	}
}
