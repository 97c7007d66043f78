/*
 * Loads the ordered list of drop ids for one set from enemy_drop_items_sets and resolves each id
 * to a DRDataDrop through the unit manager. With PreloadData set, the constructor reads only the
 * ids. Otherwise nothing loads until DropList is first read, which runs InitializeFromDB and then
 * LinkDataReferences.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data.Common;

namespace DRData
{
	public class DRDataDropSet : ADRDatabaseInitializedData
	{
		#region Constructors

		public DRDataDropSet( long id )
			: base( id )
		{
			_dropList = new List<DRDataDrop>();

			// On preload, only the ids are read here, and DropList stays empty until
			// LinkDataReferences is called.
			if( DRDataManager.PreloadData ) {
				InitializeFromDB();
			} else {
				_initialized = false;
			}
		}

		#endregion Constructors

		#region Public properties

		public List<DRDataDrop> DropList {
			get{
				if( !_initialized ) {
					PostInitialize();
				}
				return _dropList;
			}
		}

		#endregion Public properties

		#region Overrides

		protected void PostInitialize()
		{
			InitializeFromDB();
			LinkDataReferences();
		}

		public override void InitializeFromDB()
		{
			// Clearing first keeps a repeated call from duplicating ids.
			_dropIDList.Clear();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT enemy_drop_item_id FROM enemy_drop_items_sets " );
				CommandStatementBuilder.Append( "WHERE set_id=" );
				CommandStatementBuilder.Append( ID );
				// The numbering column fixes the order of drops in DropList.
				CommandStatementBuilder.Append( " ORDER BY numbering" );
				SqliteDataReader dbReader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );

				if( dbReader.HasRows ) 
				{
					while( dbReader.Read() ) 
					{
						_dropIDList.Add( dbReader.GetInt64(0) );
					}
				}
				else
				{
				}
				dbReader.Dispose();
			}
			catch( Exception )
			{
			}
			// This is set even after a failed or empty query, so DropList does not retry the load
			// and returns an empty list.
			_initialized = true;
		}

		public override void LinkDataReferences()
		{
			if( !_initialized ) {
				return;
			}

			// _initialized is already true at this point, so reading DropList here does not
			// re-enter PostInitialize.
			DropList.Clear();
			DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
			for( int i = 0 ; i < _dropIDList.Count ; i++ ) 
			{
				// Drops are added in the same order as _dropIDList.
				DropList.Add( unitManager.GetDrop( _dropIDList[i] ) );
			}
		}
		#endregion Overrides

		#region Private variable

		private bool _initialized = false;
		private List<DRDataDrop> _dropList = null;

		private List<long> _dropIDList = new List<long>();

		#endregion Private variable
	}
}
