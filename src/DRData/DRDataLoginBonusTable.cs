/*
 * Loads one login board by id: its name, its start and end strings turned into a date range, its
 * bonus numbers with reward set ids in ascending number order, and the user's progress (last index
 * and last receive time). The constructor reads the database at once. LinkDataReferences must run
 * afterwards to turn the stored reward set ids into RewardSetDict entries through the economy
 * manager. Any exception while loading is swallowed, so fields set before it keep their values and
 * the rest stay unset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataLoginBonusTable : ADRDatabaseInitializedData
	{
		public DRDataLoginBonusTable(long id)
			: base(id)
		{
			RewardSetDict = new Dictionary<int, DRDataRewardSet>();
			InitializeFromDB();
		}

		public string Name { get; protected set; }
		/// <summary>
		/// Keyed by the bonus number column, not by list position; only LinkDataReferences fills
		/// it.
		/// </summary>
		public Dictionary<int, DRDataRewardSet> RewardSetDict { get; protected set; }

		public DRDataTimeConditionDateRange DateRange { get; protected set; }

		public DateTime? LastRewardTime { get; protected set; }

		public int? LastRewardIndex { get; protected set; }

		/// <summary>
		/// Parallel lists: entry i of _rewardNumber pairs with entry i of _rewardSetIDList.
		/// </summary>
		private List<int> _rewardNumber = new List<int>();
		private List<long> _rewardSetIDList = new List<long>();

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;
			string startAt = null;
			string endAt = null;

			// Cleared first so a repeated InitializeFromDB does not append a second copy of the
			// bonuses.
			_rewardNumber.Clear();
			_rewardSetIDList.Clear();

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT name , start_at , end_at ");
				CommandStatementBuilder.Append("FROM login_boards WHERE id=");
				CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();
					Name = reader.GetString(col);
					++col;
					startAt = reader.GetString(col);
					++col;
					endAt = reader.GetString(col);
					++col;

					DateRange = DRUtility.Data.DBStringsToTimeConditionDateRange(startAt, endAt);
				}
				else
				{
				}
				reader.Dispose();


				// ログインボーナス
				reader = manager.ExecuteQuery("SELECT number , reward_set_id FROM login_board_bonuses WHERE login_board_id=" + ID + " ORDER BY number");
				if (reader.HasRows == true)
				{
					while (reader.Read())
					{
						int col = 0;
						_rewardNumber.Add(reader.GetInt32(col));
						++col;
						_rewardSetIDList.Add(reader.GetInt64(col));
						++col;
					}
				}
				else
				{
				}
				reader.Dispose();

				reader = manager.ExecuteQuery("SELECT current_number , received_at FROM user_login_board_bonuses WHERE login_board_id=" + ID);
				// Reset before reading, so a board with no user row reports null for both.
				LastRewardIndex = null;
				LastRewardTime = null;
				if (reader.HasRows == true)
				{
					reader.Read();
					int col = 0;
					LastRewardIndex = reader.IsDBNull(col) == true ? (int?)null : reader.GetInt32(col);
					++col;
					LastRewardTime = reader.IsDBNull(col) == true ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(col));
					++col;
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			DRDataEconomyManager dataEconomyManager = DRDataManager.Instance.EconomyManager;

			RewardSetDict.Clear();

			for (int i = 0; i < _rewardNumber.Count; ++i)
			{
				// Dictionary.Add throws on a repeated key, so two bonus rows with the same number
				// stop the linking at the second one.
				RewardSetDict.Add(_rewardNumber[i], dataEconomyManager.GetRewardSet(_rewardSetIDList[i]));
			}
		}
	}
}
