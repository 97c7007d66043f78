/*
 * Represents one mission row and bulk-loads all missions into a dictionary. Instances are filled
 * by LoadFromDB through the constructor, and InitializeFromDB does nothing. The reward set is
 * resolved lazily: the first read of RewardSet calls LinkDataReferences while the cached value is
 * null. NextMissionID links missions into chains that DRDataMissionStatus walks.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataMission : ADRDatabaseInitializedData
	{
		public DRDataMission(
			long id,
			string name,
			string description,
			int targetCount,
			long rewardSetID,
			long? nextMissionID)
			: base(id)
		{
			Name = name;
			Description = description;
			TargetCount = targetCount;
			_rewardSetID = rewardSetID;
			NextMissionID = nextMissionID;
		}

		public string Name { get; private set; }

		public string Description { get; private set; }

		public int TargetCount { get; private set; }

		public DRDataRewardSet RewardSet
		{
			get
			{
				// If GetRewardSet returns null, each read repeats the lookup, because null is also
				// the not-yet-linked marker.
				if (_rewardSet == null)
				{
					LinkDataReferences();
				}

				return _rewardSet;
			}
		}
		DRDataRewardSet _rewardSet;
		long _rewardSetID;

		public long? NextMissionID { get; private set; }

		public override void InitializeFromDB()
		{

		}

		public override void LinkDataReferences()
		{
			_rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(_rewardSetID);
		}

		/// <summary>
		/// Adds every mission to missionDict; any exception, including a duplicate id, is logged
		/// and leaves the dictionary partly filled.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataMission> missionDict)
		{
			var manager = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader reader = manager.ExecuteQuery(
					"SELECT " +
					"id " +
					", name " +
					", description " +
					", target_count " +
					", reward_set_id " +
					", next_mission_id " +
					"FROM missions " +
					""))
				{

					if (reader.HasRows == true)
					{

						var col = 0;
						while (reader.Read())
						{
							col = 0;
							long id = reader.GetInt64(col);
							++col;
							string name = reader.GetString(col);
							++col;
							// A null description becomes an empty string; name has no such guard.
							string description = reader.IsDBNull(col) ? string.Empty : reader.GetString(col);
							++col;
							int targetCount = reader.GetInt32(col);
							++col;
							long rewardSetID = reader.GetInt64(col);
							++col;
							// A null next_mission_id marks the last mission of a chain.
							long? nextMissionID = reader.IsDBNull(col) == true ? (long?)null : reader.GetInt64(col);
							++col;

							var mission = new DRDataMission(
								id, name, description, targetCount, rewardSetID, nextMissionID);

							missionDict.Add(mission.ID, mission);
						}
					}
					else
					{
						// データが０件は有り得ないはず
					}
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
	}
}
