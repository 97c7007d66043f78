using Mono.Data.Sqlite;
using System;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// Represents a Treasure entity that would exist in the database.
	/// </summary>
	public class DRDataTreasure : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public DRDataTreasure(long id)
			: base(id)
		{
			// When preloading is on, the database is read at once; otherwise every getter loads
			// lazily on first access.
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
					// Lazy path also links the quest, which the preload path in the constructor
					// does not do.
					this.PostInitialize();
				}
				return this._name;
			}
		}

		/// <summary>
		/// Gets the collected state.
		/// </summary>
		/// <value>The collected state.</value>
		public bool Collected
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return this._collected;
			}
		}

		/// <summary>
		/// Gets the element.
		/// </summary>
		/// <value>The element.</value>
		public EElement Element
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return this._element;
			}
		}

		/// <summary>
		/// Gets the quest.
		/// </summary>
		/// <value>The quest.</value>
		public DRDataQuest Quest
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return this._quest;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="DRData.DRDataTreasure"/> is new.
		/// </summary>
		/// <value><c>true</c> if is new; otherwise, <c>false</c>.</value>
		public bool IsNew
		{
			get
			{
				// Only a collected treasure can count as new; an uncollected one is never new
				// whatever the economy manager holds.
				return this.Collected && DRDataManager.Instance.EconomyManager.GetTreasureIsNew(this);
			}
		}

		/// <summary>
		/// Gets the user treasure identifier.
		/// </summary>
		/// <value>The user treasure identifier.</value>
		public long UserTreasureID
		{
			get
			{
				if (!this._initialized)
				{
					this.PostInitialize();
				}
				return _userTreasureID;
			}
		}

		/// <summary>
		/// Initializes this instance after initial load to do any more expensive operations that aren't necessary until needed.
		/// </summary>
		protected void PostInitialize()
		{
			// Loading must come before linking, since linking needs the quest id read here and
			// returns early until the object is initialized.
			InitializeFromDB();
			LinkDataReferences();
		}

		/// <summary>
		/// Initializes from Database.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;

			#region Size-Zero Reduction
			// Any exception is logged and the fields keep their earlier values; the object stays
			// uninitialized, so a later access retries the load.
			try
			{
				// Get the TreasureData
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT name FROM treasures ");
				this.CommandStatementBuilder.Append("WHERE treasures.id = ");
				this.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = db.ExecuteQuery(this.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					reader.Read();
					this._name = reader.GetString(0);
				}
				else
				{
					Debug.LogWarning(string.Format("could not load Treasure data from database for id=[{0}]", this.ID));
				}
				reader.Dispose();

				// Get the UserTreasureData
				this._collected = false;
				reader = db.ExecuteQuery("SELECT id , user_treasures.amount FROM user_treasures WHERE user_treasures.treasure_id = " + this.ID);
				if (reader.HasRows)
				{
					reader.Read();
					this._userTreasureID = reader.GetInt64(0);
					// The amount column is turned into a flag, so any owned amount is treated as
					// collected.
					this._collected = DRUtility.Data.DBIntegerToBool(reader.GetInt32(1));
				}
				reader.Dispose();

				// Get the quest ID
				reader = db.ExecuteQuery("SELECT quest_groups.trademark , quests.id FROM treasures , quest_treasures , quests , quest_groups WHERE treasures.id = "
						+ this.ID
						+ " AND treasures.id = quest_treasures.treasure_id AND quest_treasures.quest_id = quests.id AND quests.quest_group_id = quest_groups.id"
				);
				if (reader.HasRows)
				{
					reader.Read();
					int index = 0;
					// The quest group's trademark column is read as the element; only the first
					// joined row is used if a treasure is in several quests.
					_element = (EElement)reader.GetInt32(index);
					++index;
					_questID = reader.GetInt64(index);
					++index;
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return;
			}
			#endregion  Size-Zero Reduction

			// Set after a load, even one with missing rows, so getters do not query again on every
			// access.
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
			// A quest id of zero, left when no quest row was found, is passed through unchanged to
			// the quest manager.
			this._quest = DRDataManager.Instance.QuestManager.GetQuest(this._questID);
		}

		private bool _initialized;

		private long _questID;
		private string _name;
		private bool _collected;
		private EElement _element;
		private DRDataQuest _quest;
		private long _userTreasureID;
	}

}
