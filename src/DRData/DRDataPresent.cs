/*
 * Loads one user present by id: its message, the reward's type, id and amount, the time it was
 * created and an optional expiry. The constructor reads the database, and LinkDataReferences later
 * builds Reward from the stored raw fields through the economy manager.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataPresent : ADRDatabaseInitializedData
	{
		public DRDataPresent(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		public string Message { get; protected set; }

		public DRReward Reward { get; protected set; }

		/// <summary>
		/// Keeps DateTime's default value when no row matches the id.
		/// </summary>
		public DateTime TimeReceived { get; protected set; }

		public DateTime? TimeExpires { get; protected set; }

		private ERewardType _rewardType;
		private long _rewardID;
		private int _rewardAmount;

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT message , parent_type , parent_id , amount , created_at , expired_at ");
				CommandStatementBuilder.Append("FROM user_presents WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					Message = reader.GetString(col);
					++col;
					_rewardType = (ERewardType)reader.GetInt32(col);
					++col;
					_rewardID = reader.GetInt64(col);
					++col;
					_rewardAmount = reader.GetInt32(col);
					++col;
					TimeReceived = DRUtility.Data.StringToDateTime(reader.GetString(col));
					++col;
					// A null expired_at leaves TimeExpires null; created_at is read without a null
					// check, so TimeReceived has no such case.
					TimeExpires = reader.IsDBNull(col) == true ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(col));
					++col;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			Reward = DRDataManager.Instance.EconomyManager.GenerateReward(_rewardType, _rewardID, _rewardAmount);
		}
	}
}
