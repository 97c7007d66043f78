/*
 * Holds one cumulative login bonus: the play day count it needs, its reward set, and whether the
 * user has already received it. The constructor queries the master row and then the user table.
 * LinkDataReferences later resolves the stored reward set id through the economy manager.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataLoginTotalBonus : ADRDatabaseInitializedData
	{
		public DRDataLoginTotalBonus(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		public int Count { get; private set; }

		long _rewardSetId;

		public DRDataRewardSet RewardSet { get; private set; }

		public bool Received { get; private set; }

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT play_day_count , reward_set_id ");
				CommandStatementBuilder.Append("FROM login_total_bonuses WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());

				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					Count = reader.GetInt32(col);
					col++;
					_rewardSetId = reader.GetInt64(col);
					col++;
				}
				reader.Dispose();

				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT id ");
				CommandStatementBuilder.Append("FROM user_login_total_bonuses WHERE login_total_bonus_id = ");
				CommandStatementBuilder.Append(ID);
				reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				// Only whether a user row exists is checked; the selected id value is never read.
				Received = reader.HasRows;

				reader.Dispose();

			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			DRDataEconomyManager dataEconomyManager = DRDataManager.Instance.EconomyManager;

			// RewardSet
			RewardSet = dataEconomyManager.GetRewardSet(_rewardSetId);
		}
	}
}
