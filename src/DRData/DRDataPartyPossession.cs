/*
 * Loads one party possession row: a reward given as type, id and amount, and a factor type.
 * InitializeFromDB keeps the raw reward fields. LinkDataReferences turns them into a DRReward
 * through the economy manager's GenerateReward, so Reward stays null until linking.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataPartyPossession : ADRDatabaseInitializedData
	{
		public DRDataPartyPossession(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		public DRReward Reward { get; private set; }
		public ERewardFactorType FactorType { get; private set; }

		private ERewardType _rewardType;
		private long _rewardID;
		private int _rewardAmount;

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;

			// Stays 0 when no row matches or the query throws, and then goes through the same
			// defined-value check below.
			int factorType = 0;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT reward_parent_type , reward_parent_id , reward_amount , factor_type ");
				CommandStatementBuilder.Append("FROM user_party_possessions ");
				CommandStatementBuilder.Append("WHERE id = ");
				CommandStatementBuilder.Append(ID);

				using (SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString()))
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					// reward_parent_type is cast to ERewardType with no range check.
					_rewardType = (ERewardType)reader.GetInt32(col);
					++col;
					_rewardID = reader.GetInt64(col);
					++col;
					_rewardAmount = reader.GetInt32(col);
					++col;
					factorType = reader.GetInt32(col);
					++col;
				}
			}
			catch (Exception)
			{
			}

			// The check uses ERewardType although the value is cast to ERewardFactorType; a value
			// not defined in ERewardType maps to Etc.
			FactorType = Enum.IsDefined(typeof(ERewardType), factorType) ? (ERewardFactorType)factorType : ERewardFactorType.Etc;
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			Reward = DRDataManager.Instance.EconomyManager.GenerateReward(_rewardType, _rewardID, _rewardAmount);
		}
	}
}
