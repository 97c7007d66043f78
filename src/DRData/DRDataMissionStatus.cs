/*
 * Builds per-mission progress by joining every mission with the user's mission rows, then passes
 * state along mission chains. LoadFromDB needs missionDict filled first, because each row looks up
 * its DRDataMission by id. After loading, each status that has a next mission opens that mission
 * only if this one was achieved, and carries its count forward when it is larger.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataMissionStatus : ADRDatabaseInitializedData
	{
		/// <summary>
		/// The left outer join keeps missions with no user row; their value and achieved_at come
		/// back null and are read as 0 and null.
		/// </summary>
		static string SELECT_ALL =
			"SELECT missions.id , user_missions.value , user_missions.achieved_at " +
			"FROM missions LEFT OUTER JOIN user_missions ON missions.id = user_missions.mission_id ";

		public DRDataMissionStatus(
			DRDataMission mission,
			int value,
			DateTime? achievedAt,
			bool isNew)
			: base(mission.ID)
		{
			Mission = mission;
			// The count is capped at the mission's target: TargetCount 10 with value 13 gives
			// CurrentCount 10.
			CurrentCount = mission.TargetCount < value ? mission.TargetCount : value;
			AchievedAt = achievedAt;
			IsNew = isNew;

			// Every status starts open; only the chain pass at the end of LoadFromDB can close
			// one.
			IsOpened = true;
		}

		public DRDataMission Mission { get; private set; }

		public int CurrentCount { get; private set; }

		public DateTime? AchievedAt { get; private set; }

		public bool IsOpened { get; private set; }

		public bool IsNew { get; private set; }

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

		public static void LoadFromDB(
			ref DRDataDictionary<long, DRDataMissionStatus> missionStateDict,
			ref DRDataDictionary<long, DRDataMission> missionDict,
			ref List<long> accessedMissionIDs)
		{
			// Select All Data
			var manager = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader reader = manager.ExecuteQuery(SELECT_ALL))
				{

					if (reader.HasRows == true)
					{
						int col;
						while (reader.Read())
						{
							col = 0;
							long id = reader.GetInt64(col);
							++col;

							int value = reader.IsDBNull(col) ? 0 : reader.GetInt32(col);
							++col;

							DateTime? achievedAt = reader.IsDBNull(col) == true ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(col));
							++col;

							// New means not yet achieved and not listed in accessedMissionIDs.
							bool isNew = !achievedAt.HasValue && !accessedMissionIDs.Contains(id);

							// schema上はあり得ないっぽいが、Missions にはあるが user_missions にはない
							// という状態がありうるらしい、そのせいで crash（log より）
							DRDataMission mission = missionDict.DRGetValue(id, true);
							DRDataMissionStatus status = new DRDataMissionStatus(mission, value, achievedAt, isNew);
							missionStateDict.Add(status.ID, status);
						}
					}
					else
					{
						// データが０件は有り得ないはず
					}
				}

			}
			catch (Exception)
			{
			}

			foreach (DRDataMissionStatus missionStatus in missionStateDict.Values)
			{
				if (missionStatus.Mission.NextMissionID.HasValue == true)
				{
					DRDataMissionStatus nextStatus = missionStateDict.DRGetValue(missionStatus.Mission.NextMissionID.Value, true);
					// Example: mission 1 with count 4 and not achieved points to mission 2 with
					// count 0, so mission 2 becomes closed and its count rises to 4.
					nextStatus.IsOpened = missionStatus.AchievedAt.HasValue;
					if (nextStatus.CurrentCount < missionStatus.CurrentCount)
					{
						nextStatus.CurrentCount = missionStatus.CurrentCount;
					}
				}
			}
		}
	}
}
