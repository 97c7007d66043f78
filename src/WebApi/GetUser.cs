/*
 * Parses the whole user snapshot from one get response, all of it read from the data object. Most
 * entries are string arrays copied element by element; the rest are counters, flags, one nullable
 * time, long id lists and two nested shapes. Each list key the constructor reads must hold a list,
 * because every ParseArrayString, ParseArrayStruct and ParseArray call reads the Count of the list
 * it finds. The nested UserFriendRequests and Not_Friend_Users classes are built from their own
 * dictionaries through the same Helper calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUser : HttpResponse
	{
		/*
		 *		User Information Directly Parse
		 */
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		User no data.
		 */
		public string user;
		/*
		 *		INT assist_count_friend_only;
		 */
		public int assist_count_friend_only;
		/*
		 *		INT assist_count_without_friend
		 */
		public int assist_count_without_friend;
		/*
		 * 		INT sub_quest_request_remain_times;
		 */
		public int sub_quest_request_remain_times;
		/*
		 * 		leader_unit
		 */
		public string leader_unit;
		/*
		 *		user_units
		 */
		public string[] user_units;
		/*
		 *		user_equipments
		 */
		public string[] user_equipments;
		/*
		 *		user_equipment_records
		 */
		public string[] user_equipment_records;
		/*
		 *		user_unit_records
		 */
		public string[] user_unit_records;

		/*
		 *		user_parties
		 */
		public string[] user_parties;
		/*
		 *		user_party_possessions
		 */
		public string[] user_party_possessions;
		/*
		 *		user_party_units
		 */
		public string[] user_party_units;

		/*
		 *		user_friend_requests
		 */
		public UserFriendRequests user_friend_requests;
		/*
		 *		user_tickets
		 */
		public string[] user_tickets;
		/*
		 *		user_quests
		 */
		public string[] user_quests;
		/*
		 *		THE QUEST_ID AS KEY.
		 *		user_treasures
		 */
		public string[] user_treasures;

		/*
		 *		user_options
		 */
		public string[] user_options;
		
		/*
		 *		user_login_board_bonuses
		 */
		public string[] user_login_board_bonuses;
		/*
		 *		user_login_total_bonuses
		 */
		public string[] user_login_total_bonuses;
		/*
		 *		total_login_count
		 */
		public int total_login_count;
		/*
		 *		login_board_bonus_receive
		 */
		public bool login_board_bonus_receive;
		/*
		 *		login_total_bonus_receive
		 */
		public bool login_total_bonus_receive;
	
		/*
		 *		user_items
		 */
		public string[] user_items;
		/*
		 *		user_quest_reward_conditions
		 */
		public string[] user_quest_reward_conditions;
		/*
		 *		user_gachas
		 */
		public string[] user_gachas;
		/*
		 *		user_quest_groups
		 */
		public string[] user_quest_groups;
		/*
		 *		user_invites
		 */
		public string[] user_invites;

		/*
		 * 		user_tutorial
		 */
		public string user_tutorial;

		/// <summary>
		/// Filled from the list under data.user_treasure_groups, one string per element.
		/// </summary>
		public string[] user_treasure_groups;

		/*
		 * 		user_quest_events
		 */
		public string[] user_quest_events;

		/*
		 * 		user_quest_group_special_points
		 */
		public string[] user_quest_group_special_points;

		/*
		 * 		user_support_slot_units
		 */
		public string[] user_support_slot_units;

		/*
		 * 		invited_flag
		 */
		public bool invited_flag;

		/*
		 * 		last_drew_free_gacha_at
		 */
		public DateTime? last_drew_free_gacha_at;

		/// <summary>
		/// Copied element by element from the data.quest_sub_schedules list.
		/// </summary>
		public string[] quest_sub_schedules;

		/// <summary>
		/// Kept as raw strings here, while GetSpecialSally builds typed SpecialSallyMenu objects
		/// from a list of the same name.
		/// </summary>
		public string[] special_sally_menus;

		/*
		 *		user_group
		 */
		public int user_group;

		/*
		 *		not_cleared_daily_quest_ids
		 */
		public long[] not_cleared_daily_quest_ids;

		/*
		 *		cleared_daily_quest_ids
		 */
		public long[] cleared_daily_quest_ids;

		/*
		 *		already_acquired_point_friend_user_ids
		 */
		public long[] already_acquired_point_friend_user_ids;

		/*
		 *		not_yet_acquired_point_friend_user_ids
		 */
		public long[] not_yet_acquired_point_friend_user_ids;

		/*
		 *		not_friend_users
		 */
		public Not_Friend_Users[] not_friend_users;

		/*
		 * 		already_transmitted_yell_user_ids
		 */
		public long[] already_transmitted_yell_user_ids;

		/*
		 * 		user_battle_items
		 */
		public string[] user_battle_items;
		/*
		 * 		user_battle_item_materials
		 */
		public string[] user_battle_item_materials;
		/*
		 * 		user_battle_item_recipes
		 */
		public string[] user_battle_item_recipes;
		/*
		 * 		user_fragment_soul_exchange_rewards
		 */
		public string[] user_fragment_soul_exchange_rewards;
		/*
		 * 		user_ring_exchange_rewards
		 */
		public string[] user_ring_exchange_rewards;
		/*
		 * 		user_shop_item_set_bonuses
		 */
		public string[] user_shop_item_set_bonuses;
		/*
		 * 		yell_items_count
		 */
		public int yell_items_count;
		/*
		 * 		user_presents_count
		 */
		public int user_presents_count;
		/*
		 * 		user_collabo_serial_codes_count
		 */
		public int user_collabo_serial_codes_count;

		/// <summary>
		/// A null list, or a null or unconvertible value for an int, bool or DateTime field, makes
		/// construction throw; a null value for a string field just yields null.
		/// </summary>
		public GetUser(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			// Convert.ChangeType accepts only a value that is already a string or is IConvertible,
			// so user must arrive as a scalar, not as a nested object.
			Helper.Parse(data, "user", out user);
			Helper.Parse(data, "assist_count_friend_only", out assist_count_friend_only);
			Helper.Parse(data, "assist_count_without_friend", out assist_count_without_friend);
			Helper.Parse(data, "sub_quest_request_remain_times", out sub_quest_request_remain_times);
			Helper.Parse(data, "leader_unit", out leader_unit);
			user_units = Helper.ParseArrayString(data, "user_units");
			user_equipments = Helper.ParseArrayString(data, "user_equipments");
			user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			user_parties = Helper.ParseArrayString(data, "user_parties");
			user_party_possessions = Helper.ParseArrayString(data, "user_party_possessions");
			user_party_units = Helper.ParseArrayString(data, "user_party_units");
			// This is the one nested object read here; Cast hands its dictionary to
			// UserFriendRequests, whose requesting list must be present.
			user_friend_requests = new UserFriendRequests(Helper.Cast<IDictionary>(data, "user_friend_requests"));
			user_tickets = Helper.ParseArrayString(data, "user_tickets");
			user_quests = Helper.ParseArrayString(data, "user_quests");
			user_treasures = Helper.ParseArrayString(data, "user_treasures");
			user_options = Helper.ParseArrayString(data, "user_options");
			user_login_board_bonuses = Helper.ParseArrayString(data, "user_login_board_bonuses");
			user_login_total_bonuses = Helper.ParseArrayString(data, "user_login_total_bonuses");
			// Numbers pass through Convert.ChangeType, so a JSON double such as 3.0 becomes the
			// int 3, and a value outside the int range throws OverflowException.
			Helper.Parse(data, "total_login_count", out total_login_count);
			// Flags follow Convert.ToBoolean rules: boolean values, "true"/"false" strings, or
			// numbers, where 0 is false and any other number is true.
			Helper.Parse(data, "login_board_bonus_receive", out login_board_bonus_receive);
			Helper.Parse(data, "login_total_bonus_receive", out login_total_bonus_receive);
			user_items = Helper.ParseArrayString(data, "user_items");
			user_quest_reward_conditions = Helper.ParseArrayString(data, "user_quest_reward_conditions");
			user_gachas = Helper.ParseArrayString(data, "user_gachas");
			user_quest_groups = Helper.ParseArrayString(data, "user_quest_groups");
			user_invites = Helper.ParseArrayString(data, "user_invites");
			Helper.Parse(data, "user_tutorial", out user_tutorial);
			user_treasure_groups = Helper.ParseArrayString(data, "user_treasure_groups");
			user_quest_events = Helper.ParseArrayString(data, "user_quest_events");
			user_quest_group_special_points = Helper.ParseArrayString(data, "user_quest_group_special_points");
			user_support_slot_units = Helper.ParseArrayString(data, "user_support_slot_units");
			Helper.Parse(data, "invited_flag", out invited_flag);
			// Stays null when the value is null; otherwise it is converted to DateTime, which
			// needs a DateTime or a string that parses as one.
			Helper.ParseNullable(data, "last_drew_free_gacha_at", out last_drew_free_gacha_at);
			quest_sub_schedules = Helper.ParseArrayString(data, "quest_sub_schedules");
			special_sally_menus = Helper.ParseArrayString(data, "special_sally_menus");
			Helper.Parse(data, "user_group", out user_group);
			// Each element of these id lists is converted to long one at a time, so integer or
			// double JSON numbers are both accepted.
			not_cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "not_cleared_daily_quest_ids");
			cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "cleared_daily_quest_ids");
			already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
			// Each element dictionary of the list is passed to the Not_Friend_Users constructor
			// below.
			not_friend_users = Helper.ParseArray<Not_Friend_Users>(data, "not_friend_users");
			already_transmitted_yell_user_ids = Helper.ParseArrayStruct<long>(data, "already_transmitted_yell_user_ids");
			user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			user_battle_item_materials = Helper.ParseArrayString(data, "user_battle_item_materials");
			user_battle_item_recipes = Helper.ParseArrayString(data, "user_battle_item_recipes");
			user_fragment_soul_exchange_rewards = Helper.ParseArrayString(data, "user_fragment_soul_exchange_rewards");
			user_ring_exchange_rewards = Helper.ParseArrayString(data, "user_ring_exchange_rewards");
			user_shop_item_set_bonuses = Helper.ParseArrayString(data, "user_shop_item_set_bonuses");
			Helper.Parse(data, "yell_items_count", out yell_items_count);
			Helper.Parse(data, "user_presents_count", out user_presents_count);
			Helper.Parse(data, "user_collabo_serial_codes_count", out user_collabo_serial_codes_count);
		}

		/// <summary>
		/// Wraps the user_friend_requests object; only its requesting list is read.
		/// </summary>
		public class UserFriendRequests
		{
			/*
			 * 		requesting
			 */
			public Record[] requesting;

			public UserFriendRequests(IDictionary data)
			{
				/* parse prop: requesting */
				requesting = Helper.ParseArray<Record>(data, "requesting");
			}

			/// <summary>
			/// One element of the requesting list; every value is converted to string.
			/// </summary>
			public class Record
			{	
				/* user_friend_request */
				public string user_friend_request;
				/* user */
				public string user;
				/* leader_unit */
				public string leader_unit;
				/* user_equipment */
				public string leader_unit_equipment;

				public Record(IDictionary data)
				{
					Helper.Parse(data, "user_friend_request", out user_friend_request);
					Helper.Parse(data, "user", out user);
					Helper.Parse(data, "leader_unit", out leader_unit);
					// The key is user_equipment, even though the field is named
					// leader_unit_equipment.
					Helper.Parse(data, "user_equipment", out leader_unit_equipment);
				}
			}
		}

		/*
		 *		not_friend_users
		 */
		public class Not_Friend_Users
		{	
			/*
			 *		user
			 */
			public string user;
			/*
			 *		leader_unit
			 */
			public string leader_unit;
			/*
			 *		leader_unit_equipment
			 */
			public string leader_unit_equipment;
			/*
			 *		already_acquired_point
			 */
			public int already_acquired_point;

			/// <summary>
			/// Reads the same keys as the friend request Record, plus already_acquired_point, again
			/// taking leader_unit_equipment from the user_equipment key.
			/// </summary>
			public Not_Friend_Users(IDictionary data)
			{
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "leader_unit", out leader_unit);
				Helper.Parse(data, "user_equipment", out leader_unit_equipment);
				// already_acquired_point must convert to int; a null value throws.
				Helper.Parse(data, "already_acquired_point", out already_acquired_point);
			}
		}
	}
}
