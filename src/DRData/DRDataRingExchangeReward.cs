/*
 * Describes one ring exchange offer: its master data (type, priority, reward set, time condition
 * set, banner, ring cost and an optional exchange cap) and the user's exchange count and rings
 * spent on it. The constructor loads both from the database. The user values stay 0 when no user
 * row exists. LinkDataReferences resolves the time condition group set and the reward set by id,
 * and the time-based properties rely on that link. An offer with no time condition group set
 * counts as always held.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataRingExchangeReward : ADRDatabaseInitializedData
	{
		public DRDataRingExchangeReward(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		public EExchangeType ExchangeType { get; private set; }

		public int Priority { get; private set; }

		public long RewardSetID { get; private set; }

		public long TimeConditionSetID { get; private set; }

		public int BannerID { get; private set; }

		public int ConsumeRing { get; private set; }

		public int? MaxExchangeCount { get; private set; }

		public int ExchangeCount { get; private set; }

		public int TotalConsumeRing { get; private set; }

		public DRDataTimeConditionGroupSet TimeConditionGroupSet { get; private set; }
		public DRDataRewardSet RewardSet { get; private set; }
		/// <summary>
		/// Builds a new path on each read; the banner id is zero-padded to four digits, so banner 7
		/// gives tex_gacha_ring_0007.bin.
		/// </summary>
		public System.Text.StringBuilder ImageBannerPath
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("texture/gacha_ring_image/tex_gacha_ring_");
				sb.Append(BannerID.ToString("D4"));
				sb.Append(".bin");
				
				return sb;
			}
		}
		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;

			// Reset before querying, so a missing user row reports no exchanges and no rings used.
			ExchangeCount = 0;
			TotalConsumeRing = 0;

			try
			{
				// 純粋なマスターより交換対象情報
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT exchange_type , priority , reward_set_id , time_condition_set_id ");
				CommandStatementBuilder.Append(", banner_id , consume_ring , max_exchange_count ");
				CommandStatementBuilder.Append("FROM ring_exchange_rewards ");
				CommandStatementBuilder.Append("WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					// Post-increment reads column col and then moves to the next column.
					ExchangeType = (EExchangeType)reader.GetInt32(col++);
					Priority = reader.GetInt32(col++);
					RewardSetID = reader.GetInt64(col++);
					TimeConditionSetID = reader.GetInt64(col++);
					BannerID = reader.GetInt32(col++);
					ConsumeRing = reader.GetInt32(col++);
					MaxExchangeCount = reader.IsDBNull(col) ? (int?)null : reader.GetInt32(col++);
				}

				// ステータス情報
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT exchange_count , total_consume_ring ");
				CommandStatementBuilder.Append("FROM user_ring_exchange_rewards ");
				CommandStatementBuilder.Append("WHERE ring_exchange_reward_id = ").Append(ID);
				// The first reader is disposed before this one replaces it.
				reader.Dispose();
				reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					ExchangeCount = reader.GetInt32(col++);
					TotalConsumeRing = reader.GetInt32(col++);
				}

				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			// If this lookup returns null, IsAlwaysHolding treats the offer as always held.
			TimeConditionGroupSet = DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet(TimeConditionSetID);
			RewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(RewardSetID);
		}
		public bool IsHolding
		{
			get
			{
				if (IsAlwaysHolding)
				{
					return true;
				}
				// Uses the current server time; IsActive does the same check for a time given by
				// the caller.
				var nowTime = DRServerTime.Time;
				return TimeConditionGroupSet.IsConditionMet(nowTime);
			}
		}
		public bool IsAlwaysHolding
		{
			get
			{
				return (TimeConditionGroupSet == null);
			}
		}
		public System.DateTime EndDateTime
		{
			get
			{
				if(TimeConditionGroupSet!=null)
				{
					var nowTime = DRServerTime.Time;
					// The end boundary of the period around the current server time.
					return (System.DateTime)(TimeConditionGroupSet.GetPeriodBoundary(nowTime, DRDataTimeCondition.EPeriodBoundaryType.End));
				}
				// With no time condition set there is no end, and DateTime.MinValue is returned.
				return System.DateTime.MinValue;
			}
		}

		/// <summary>
		/// True when there is no time condition set, as IsHolding does; otherwise checked against the given time.
		/// </summary>
		public bool IsActive(DateTime time)
		{
			if (IsAlwaysHolding)
			{
				return true;
			}
			return TimeConditionGroupSet.IsConditionMet(time);
		}
	}
}
