using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// Represents a TreasureSet entity that would exist in the database.
	/// </summary>
	public class DRDataTreasureSet : ADRDatabaseInitializedData
	{
		/// <summary>
		/// The Reward Collection Status.
		/// </summary>
		public enum EStatus
		{
			/// <summary>
			/// Order matters only by name; status is derived in LinkDataReferences from the user
			/// row and the collected state of every treasure.
			/// </summary>
			Incomplete,
			CompleteRewardAvailable,
			CompleteRewardCollected,
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public DRDataTreasureSet(long id)
			: base(id)
		{
			this._treasureList = new List<DRDataTreasure>();
			if (DRDataManager.PreloadData)
			{
				InitializeFromDB();
			}
			else
			{
				this._initialized = false;
			}
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return _name;
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return _description;
			}
		}

		/// <summary>
		/// Gets the list of treasure.
		/// </summary>
		/// <value>The treasure list.</value>
		public List<DRDataTreasure> TreasureList
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return _treasureList;
			}
		}

		/// <summary>
		/// Gets the reward set.
		/// </summary>
		/// <value>The reward set.</value>
		public DRDataRewardSet RewardSet
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return this._rewardSet;
			}
		}

		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>The status.</value>
		public EStatus Status
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return this._status;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="DRData.DRDataTreasureSet"/> is new.
		/// </summary>
		/// <value><c>true</c> if is new; otherwise, <c>false</c>.</value>
		public bool IsNew
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				foreach (DRDataTreasure treasure in this.TreasureList)
				{
					if (treasure.IsNew)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets the number of collected treasures in this set.
		/// </summary>
		/// <value>The collected treasure count.</value>
		public int CollectedCount
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				int count = 0;
				foreach(DRDataTreasure treasure in this.TreasureList)
				{
					if (treasure.Collected)
					{
						++count;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Gets the user treasure group identifier.
		/// </summary>
		/// <value>The user treasure group identifier.</value>
		public long UserTreasureGroupID
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return _userTreasureGroupID;
			}
		}

		/// <summary>
		/// Initializes this instance after initial load to do any more expensive operations that aren't necessary until needed.
		/// </summary>
		protected void PostInitialize()
		{
			InitializeFromDB();
			LinkDataReferences();
		}

		/// <summary>
		/// Initializes from Database.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;

			// Cleared first so reloading does not append the same treasure ids a second time.
			this._treasureIDList.Clear();

			#region Size-Zero Reduction
			try
			{
				// Get the TreasureGroupData
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT name , description , reward_set_id FROM treasure_groups WHERE id = ");
				this.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = db.ExecuteQuery(this.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					reader.Read();

					int index = 0;
					this._name = reader.GetString(index);
					index++;
					this._description = reader.GetString(index);
					index++;
					this._rewardSetID = reader.GetInt64(index);
					index++;
				}
				reader.Dispose();

				// Get the list of Treasures
				reader = db.ExecuteQuery("SELECT treasures.id FROM treasures WHERE treasures.treasure_group_id = " + this.ID + " ORDER BY treasures.id");
				if (reader.HasRows)
				{
					while (reader.Read())
					{
						this._treasureIDList.Add(reader.GetInt64(0));
					}
				}
				reader.Dispose();

				// Get the UserTreasureGroupData
				this._status = EStatus.Incomplete;
				reader = db.ExecuteQuery("SELECT id, reward_obtained FROM user_treasure_groups WHERE treasure_group_id = " + this.ID);
				if (reader.HasRows)
				{
					reader.Read();
					this._userTreasureGroupID = reader.GetInt64(0);
					bool rewardCollected = DRUtility.Data.DBIntegerToBool(reader.GetInt32(1));
					if (rewardCollected)
					{
						this._status = EStatus.CompleteRewardCollected;
					}
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
			#endregion Size-Zero Reduction

			// Marked initialized even if a query failed, matching the treasure class.
			this._initialized = true;
		}

		/// <summary>
		/// Links the other data objects it depends on.
		/// </summary>
		public override void LinkDataReferences()
		{
			if (!this._initialized)
			{
				return;
			}

			DRDataEconomyManager em = DRDataManager.Instance.EconomyManager;

			// Rebuilt from the id list each time so repeated linking does not duplicate entries.
			this._treasureList.Clear();

			// Starts true, so a set with no treasures counts as complete and its reward shows as
			// available.
			bool treasureGroupComplete = true;

			for (int i = 0; i < this._treasureIDList.Count; ++i)
			{
				DRDataTreasure treasure = em.GetTreasure(this._treasureIDList[i]);
				if (!treasure.Collected)
				{
					treasureGroupComplete = false;
				}
				this._treasureList.Add(em.GetTreasure(this._treasureIDList[i]));
			}

			// A collected reward is never downgraded, even if a treasure later reads as
			// uncollected.
			if (this.Status != EStatus.CompleteRewardCollected)
			{
				this._status = treasureGroupComplete ? EStatus.CompleteRewardAvailable : EStatus.Incomplete;
			}

			this._rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(this._rewardSetID);
		}

		private bool _initialized;

		private long _rewardSetID;
		private string _name;
		private string _description;
		private List<DRDataTreasure> _treasureList;
		private DRDataRewardSet _rewardSet;
		private EStatus _status;

		private long _userTreasureGroupID;

		private List<long> _treasureIDList = new List<long>();
	}

}
