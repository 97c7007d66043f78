/*
 * Loads one specific_gachas row by ID into a draw count, an additional draw count and the IDs of a
 * gacha table and a time-condition set. LinkDataReferences then resolves those IDs to objects
 * through the data manager. IsCanApply depends on the linked time-condition set, so it returns
 * false until LinkDataReferences has run after InitializeFromDB.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataSpecificGacha : ADRDatabaseInitializedData
	{
		public DRDataSpecificGacha( long id ) : base( id )
		{
			this.InitializeFromDB();
		}


		public int AdditionalDrawCount { get; private set; }
		public DRDataGachaTable Gacha { get; private set; }
		public DRDataTimeConditionGroupSet TimeConditionSet { get; private set; }


		public override void InitializeFromDB()
		{
			var instance = DRDatabaseManager.Instance;

			SqliteDataReader reader = null;

			try
			{
				// Clears whatever text an earlier query left in the shared builder before the new
				// statement is built.
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT gacha_id , draw_count , additional_draw_count , time_condition_set_id FROM specific_gachas WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				reader = instance.ExecuteQuery( this.CommandStatementBuilder.ToString() );

				if ( reader.HasRows )
				{
					var index = 0;

					reader.Read();

					// Columns are read by position in SELECT order, so a change to the SELECT list
					// needs matching changes to these reads; a NULL column loads as zero.
					this._gachaID = ( reader.IsDBNull( index ) ) ? 0L : reader.GetInt64( index );
					++index;

					this._conditionalDrawCount = ( reader.IsDBNull( index ) ) ? 0 : reader.GetInt32( index );
					++index;

					this.AdditionalDrawCount = ( reader.IsDBNull( index ) ) ? 0 : reader.GetInt32( index );
					++index;

					this._timeConditionSetID = ( reader.IsDBNull( index ) ) ? 0L : reader.GetInt64( index );
					++index;
				}
			}
			catch ( System.Exception )
			{
			}

			// Disposal sits outside the try, so the reader is released even when reading throws;
			// it stays null if ExecuteQuery itself failed.
			if ( null != reader )
			{
				reader.Dispose();
				reader = null;
			}
		}


		public override void LinkDataReferences()
		{
			var instance = DRDataManager.Instance;

			// Zero means no ID was loaded, so Gacha stays null.
			if ( 0L != this._gachaID )
			{
				this.Gacha = instance.EconomyManager.GetGachaTable( this._gachaID );
			}

			if ( 0L != this._timeConditionSetID )
			{
				this.TimeConditionSet = instance.MiscManager.GetTimeConditionGroupSet( this._timeConditionSetID );
			}
		}


		/// <summary>
		/// Example: with draw_count 10, IsCanApply(10) can pass while IsCanApply(1) or
		/// IsCanApply(0) returns false.
		/// </summary>
		public bool IsCanApply( int tryCount )
		{
			if ( 0 == tryCount )
			{
				return false;
			}

			if ( 0 == this._conditionalDrawCount )
			{
				return false;
			}

			if ( tryCount != this._conditionalDrawCount )
			{
				return false;
			}

			// The set is null when the ID was zero or linking has not run, so such an entry never
			// applies.
			if ( null == this.TimeConditionSet )
			{
				return false;
			}

			if ( false == this.TimeConditionSet.IsConditionMet( DRServerTime.Time ) )
			{
				return false;
			}

			return true;
		}


		int _conditionalDrawCount;
		long _gachaID;
		long _timeConditionSetID;
	}
	/* EOF */
}
