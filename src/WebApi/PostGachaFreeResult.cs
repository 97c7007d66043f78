/*
 * Holds the result of a free gacha draw and is the base for the paid, level-up, ticket and
 * tutorial draw results, which add only their own method constant.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostGachaFreeResult : HttpResponse
	{
		/// <summary>
		/// Each result class exposes its HTTP verb as a constant; the subclasses redeclare it,
		/// hiding this one.
		/// </summary>
		public const RequestMethod method = RequestMethod.post;
		public string users;
		public string[] user_units;
		public string[] user_equipments;		
		public string user_tickets;
		public string[] user_unit_records;
		public string[] user_equipment_records;
		public string[] user_presents;
		public DateTime? last_drew_free_gacha_at;

		//${hasオブジェクト:非同期なエンティティデータ}
		//${hasオブジェクトここまで}
		public string user_gachas;
		
		public PostGachaFreeResult(IDictionary dic) : base(dic)
		{
			const bool must = true;
			// Every field comes from data. users and user_gachas are flagged required,
			// user_tickets and last_drew_free_gacha_at may be absent, and the record lists are
			// read as string arrays.
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse<string>(data, "users", out users, must);
			user_units = Helper.ParseArrayString(data, "user_units");
			user_equipments = Helper.ParseArrayString(data, "user_equipments");
			Helper.ParseNullable(data, "user_tickets", out user_tickets);
			user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			user_presents = Helper.ParseArrayString(data, "user_presents");
			Helper.ParseNullable<DateTime>(data, "last_drew_free_gacha_at", out last_drew_free_gacha_at);
			Helper.Parse<string>(data, "user_gachas", out user_gachas, must);

			//${解析とキャスト:非同期なエンティティデータ}
			//${解析とキャストここまで}

		}
	}
	
}
