/*
 * Parses the reply that prepares a quest run. Scalar fields and record strings come from the data
 * object, and most are flagged required. The special sally time and type and the quest group are
 * nullable and may stay empty. Drop tables are built per wave through the nested DropEnemyGrid,
 * which builds its enemy, equipment and item drops in turn, each class taking its own dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi.Common;

namespace WebApi
{
	public class PostQuestPrepare : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;

		public string user;
		public DateTime? user_last_made_special_sally_at;
		public string user_quest;
		public string user_unit_record;
		public long quest_route_id;
		public int? special_sally_type;
		/// <summary>
		/// One entry per element of drop_enemy_grid, each holding that wave's three drop lists.
		/// </summary>
		public DropEnemyGrid[] drop_enemy_grid;
		public int remain_sub_quest_amount;
		public long[] already_acquired_point_friend_user_ids;
		public long[] not_yet_acquired_point_friend_user_ids;
		public NotFriendUser[] not_friend_users;
		public string user_quest_group;
		public string wave_enemies;
		public string user_parties;
		public long user_quest_history_id;

		public PostQuestPrepare(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "user", out user, must);
			// ParseNullable fills a nullable field, so it can hold no value instead of a default
			// time or number; the same applies to special_sally_type and user_quest_group.
			Helper.ParseNullable(data, "user_last_made_special_sally_at", out user_last_made_special_sally_at);
			Helper.Parse(data, "user_quest", out user_quest, must);
			Helper.Parse(data, "user_unit_record", out user_unit_record, must);
			Helper.Parse(data, "quest_route_id", out quest_route_id, must);
			Helper.ParseNullable(data, "special_sally_type", out special_sally_type);
			// DropEnemyGrid, like the other element types here, is constructed from one dictionary
			// per array element.
			drop_enemy_grid = Helper.ParseArray<DropEnemyGrid>(data, "drop_enemy_grid");
			Helper.Parse(data, "remain_sub_quest_amount", out remain_sub_quest_amount, must);
			not_friend_users = Helper.ParseArray<NotFriendUser>(data, "not_friend_users");
			Helper.ParseNullable(data, "user_quest_group", out user_quest_group);
			// Friend IDs come as long arrays and are read with ParseArrayStruct rather than as
			// record strings.
			already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
			Helper.Parse(data, "wave_enemies", out wave_enemies, must);
			Helper.Parse(data, "user_parties", out user_parties, must);
			Helper.Parse(data, "user_quest_history_id", out user_quest_history_id, must);
			
		}

		/// <summary>
		/// One wave's drops: wave_id is required, and the three lists are read from the same
		/// dictionary as that ID.
		/// </summary>
		public class DropEnemyGrid
		{
			public long wave_id;
			public DropEnemy[] drop_enemies;
			public DropEquipment[] drop_equipments;
			public DropItem[] drop_items;

			public DropEnemyGrid(IDictionary data)
			{
				const bool must = true;
				Helper.Parse(data, "wave_id", out wave_id, must);
				drop_enemies = Helper.ParseArray<DropEnemy>(data, "drop_enemies");
				drop_equipments = Helper.ParseArray<DropEquipment>(data, "drop_equipments");
				drop_items = Helper.ParseArray<DropItem>(data, "drop_items");
			}

			/// <summary>
			/// One enemy drop entry; drop, wave_enemy_id and doping are all flagged required.
			/// </summary>
			public class DropEnemy
			{
				public int drop;
				public long wave_enemy_id;
				public string doping;
				
				public DropEnemy(IDictionary data)
				{
					const bool must = true;
					Helper.Parse(data, "drop", out drop, must);
					Helper.Parse(data, "wave_enemy_id", out wave_enemy_id, must);
					Helper.Parse(data, "doping", out doping, must);
				}
			}

			/// <summary>
			/// An equipment drop; both IDs are flagged required.
			/// </summary>
			public class DropEquipment
			{
				public long wave_enemy_id;
				public long equipment_id;
				
				public DropEquipment(IDictionary data)
				{
					const bool must = true;
					Helper.Parse(data, "wave_enemy_id", out wave_enemy_id, must);
					Helper.Parse(data, "equipment_id", out equipment_id, must);
				}
			}
			/// <summary>
			/// An item drop; both IDs are flagged required.
			/// </summary>
			public class DropItem
			{
				public long wave_enemy_id;
				public long reward_set_id;
				
				public DropItem(IDictionary data)
				{
					const bool must = true;
					Helper.Parse(data, "wave_enemy_id", out wave_enemy_id, must);
					Helper.Parse(data, "reward_set_id", out reward_set_id, must);
				}
			}
		}
	}
}
