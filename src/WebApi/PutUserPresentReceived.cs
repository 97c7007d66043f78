/*
 * Parses the response to receiving presents. It reads the ids of the received presents, the
 * presents and items the server did not recognize, the updated user record, each inventory
 * category that may have changed, and a notice string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserPresentReceived : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public long[] received_user_present_ids;
		public string[] unrecognized_user_presents;
		public string[] unrecognized_yell_items;
		public string user;
		public string[] user_items;
		public string[] user_tickets;
		public string[] user_units;
		public string[] user_unit_records;
		public string[] user_equipments;
		public string[] user_equipment_records;
		public string[] user_battle_items;
		public string[] user_battle_item_materials;
		public string[] user_battle_item_recipes;
		public string notice;

		public PutUserPresentReceived(IDictionary dic) : base(dic)
		{
			// Each key below is read on its own from this one dictionary, so a new category needs
			// just one field and one parse line.
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			// Only the received ids are parsed into longs; every other collection keeps the
			// server's string form.
			received_user_present_ids = Helper.ParseArrayStruct<long>(data, "received_user_present_ids");
			unrecognized_user_presents = Helper.ParseArrayString(data, "unrecognized_user_presents");
			unrecognized_yell_items = Helper.ParseArrayString(data, "unrecognized_yell_items");
			Helper.Parse<string>(data, "user", out user, true);
			user_items = Helper.ParseArrayString(data, "user_items");
			user_tickets = Helper.ParseArrayString(data, "user_tickets");
			user_units = Helper.ParseArrayString(data, "user_units");
			user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			user_equipments = Helper.ParseArrayString(data, "user_equipments");
			user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			user_battle_item_materials = Helper.ParseArrayString(data, "user_battle_item_materials");
			user_battle_item_recipes = Helper.ParseArrayString(data, "user_battle_item_recipes");
			Helper.Parse<string>(data, "notice", out notice, true);
		}
	}
}
