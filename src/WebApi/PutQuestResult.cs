/*
 * Parses the reply sent when a quest ends. Most fields are record strings or string arrays read
 * from the data object. Only user is flagged required, and a few single records are nullable. Drop
 * details come from the same data dictionary through the nested DropInfo. Three counts are set
 * only when their keys exist, so a null count means the reply carried none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebApi.Common;

namespace WebApi
{
	public class PutQuestResult : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public string user;
		public string user_quest_group_special_point;		//!< クエストグループポイント
		public string[] user_quest;							//!<　更新されたUserQuestリソース
		public string[] user_units;							//!<　クエストで獲得したユニット
		public string[] user_unit_record;					//!<　獲得したユニット図鑑
		public string[] user_equipments;					//!<　クエストで獲得した装備
		public string[] user_equipment_records;				//!<　クエストで獲得した装備図鑑
		public string user_treasure;						//!<　ユーザートレジャー
		public string[] user_quest_reward_conditions;		//!<　報酬を受け取ってないクエスト完了条件
		public string[] new_user_parties;					//!<　変更したUserPartyリソース
		public string[] new_user_party_units;				//!<　生成したUserPartyUnitリソース
		public string[] new_user_support_slot_units;		//!<　生成したサポートスロット

		public string user_treasure_group;					//!<　ユーザートレジャー
		public string[] user_quest_groups;					//!<　クエストグループ
		public long[] not_cleared_daily_quest_ids;
		public long[] cleared_daily_quest_ids;
		public DropInfo drop_info;							//!<　ドロップしたデータ
		public string[] user_battle_items;					//!<　ユーザーが初めて入手したアイテムの一覧
		public string[] user_battle_item_materials;
		public string[] user_battle_item_recipes;			//!<　NEW!レシピ
		public string[] user_tickets;		//!<　NEW!チケット
		public long[] quest_tip_ids;						//!<　NEW!TIPS
		public int? yell_items_count;
		public int? user_presents_count;					///!< 所持ぬしプレゼント数
		public int? user_collabo_serial_codes_count;		///!< 所持コラボ契約書数 : ユーザーのコラボ契約書数が変わった時返る

		public PutQuestResult(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out user, must);
			Helper.ParseNullable(data, "user_quest_group_special_point", out user_quest_group_special_point);
			// The keys are plural while the fields are singular: user_quest reads user_quests, and
			// user_unit_record reads user_unit_records.
			user_quest = Helper.ParseArrayString(data, "user_quests");
			user_units = Helper.ParseArrayString(data, "user_units");
			user_unit_record = Helper.ParseArrayString(data, "user_unit_records");
			user_equipments = Helper.ParseArrayString(data, "user_equipments");
			user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			Helper.ParseNullable(data, "user_treasure", out user_treasure);
			user_quest_reward_conditions = Helper.ParseArrayString(data, "user_quest_reward_conditions");
			new_user_parties = Helper.ParseArrayString(data, "new_user_parties");
			new_user_party_units = Helper.ParseArrayString(data, "new_user_party_units");
			Helper.ParseNullable(data, "user_treasure_group", out user_treasure_group);
			user_quest_groups = Helper.ParseArrayString(data, "user_quest_groups");
			new_user_support_slot_units = Helper.ParseArrayString(data, "new_user_support_slot_units");
			not_cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "not_cleared_daily_quest_ids");
			cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "cleared_daily_quest_ids");
			// DropInfo receives data itself, not a sub-object, so its keys sit beside the other
			// fields of this reply.
			drop_info = new DropInfo(data);
			user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			user_battle_item_materials = Helper.ParseArrayString(data, "user_battle_item_materials");
			user_battle_item_recipes = Helper.ParseArrayString(data, "user_battle_item_recipes");
			user_tickets = Helper.ParseArrayString(data, "user_tickets");
			quest_tip_ids = Helper.ParseArrayStruct<long>(data, "quest_tip_ids");
			
			// The value is parsed into a plain int and then assigned, so the nullable field gets a
			// value only when the key exists. For example, "yell_items_count": 3 sets 3, and a
			// reply without the key leaves null; the two counts below work the same way.
			if (data.Contains("yell_items_count"))
			{
				int count = 0; Helper.Parse(data, "yell_items_count", out count, must); yell_items_count = count;
			}
			if (data.Contains("user_presents_count"))
			{
				int count = 0; Helper.Parse(data, "user_presents_count", out count, must); user_presents_count = count;
			}
			if (data.Contains("user_collabo_serial_codes_count"))
			{
				int count = 0; Helper.Parse(data, "user_collabo_serial_codes_count", out count, must); user_collabo_serial_codes_count = count;
			}
		}

		/// <summary>
		/// Groups the dropped unit and equipment IDs as long arrays and the dropped item JSON as
		/// strings; no array here is flagged required.
		/// </summary>
		public class DropInfo
		{
			public long[] drop_user_unit_ids;				//!<　ドロップしたユーザーユニットID
			public long[] drop_user_equipment_ids;			//!<　ドロップしたユーザー装備ID
			public string[] drop_items;						//!<　ドロップしたアイテムJSON

			public DropInfo(IDictionary data)
			{
				drop_user_unit_ids =  Helper.ParseArrayStruct<long>(data, "drop_user_unit_ids");
				drop_user_equipment_ids =  Helper.ParseArrayStruct<long>(data, "drop_user_equipment_ids");
				drop_items = Helper.ParseArrayString(data, "drop_items");
			}
		}
	}
}
