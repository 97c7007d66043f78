/*
 * Groups quest groups into a category and decides which of them are shown at the current server
 * time. LoadFromDB collects group IDs per category from quest_groups in order_number order, then
 * builds categories in their own order_number order. Links are lazy: FullQuestGroupList and
 * TimeConditionGroupSet call LinkDataReferences on first read. QuestGroupList and Status both
 * filter groups by availability at DRServerTime.Time and by group status.
 */
using System;
using System.Collections.Generic;

namespace DRData
{
	public class DRDataQuestCategory : ADRDatabaseInitializedData 
	{
		/// <summary>
		/// Null means LinkDataReferences has not run yet.
		/// </summary>
		private List<DRDataQuestGroup> _fullQuestGroupList;
		private DRDataTimeConditionGroupSet _timeConditionGroupSet;
        private List<long> _questGroupIDList;
		private long? _timeConditionSetID;

		public DRDataQuestCategory( long id, string name, EQuestType type, string url, List<long> questGroupIDList, long? timeConditionSetID )
			: base( id )
		{
			Name = name;
			Type = type;
			SpecialWebViewURL = url;
			_questGroupIDList = questGroupIDList;
			_timeConditionSetID = timeConditionSetID;
        }
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; private set; }
		/// <summary>
		/// カテゴリータイプ
		/// </summary>
		public EQuestType Type { get; private set; }
		/// <summary>
		/// クエストグループ
		/// </summary>
		public List<DRDataQuestGroup> QuestGroupList
		{
			get
			{
				// A new list is built on every read. It skips groups that are outside their time
				// window or whose status is Unavailable.
				var list = new List<DRDataQuestGroup>();

				foreach( var group in FullQuestGroupList )
				{
					if( !group.IsAvailable( DRServerTime.Time ) )
					{
						continue;
					}

					if( EQuestStatus.Unavailable == group.Status )
					{
						continue;
					}

					list.Add( group );
				}

				return list;
			}
		}

		public List<DRDataQuestGroup> FullQuestGroupList
		{
			get
			{
				if( _fullQuestGroupList == null ) {
					LinkDataReferences();
				}
				return _fullQuestGroupList;
			}
		}
		/// <summary>
		/// 開催期間
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			get {
				// Relinks only when a set ID exists, so categories without one do not relink on
				// every read.
				if( _timeConditionGroupSet == null && _timeConditionSetID != null ) {
					LinkDataReferences ();
				}
				return _timeConditionGroupSet;
			}
		}
		/// <summary>
		/// クエストカテゴリーの状態
		/// </summary>
		public EQuestStatus Status
		{
			get
			{
				// NotCleared as soon as one group passes the same filter as QuestGroupList. An
				// empty or fully filtered category is Unavailable.
				foreach( var item in FullQuestGroupList )
				{
					var nowDate = DRServerTime.Time;
					if( item.IsAvailable( nowDate ) &&
						EQuestStatus.Unavailable != item.Status )
					{
						return EQuestStatus.NotCleared;
					}
				}
				return EQuestStatus.Unavailable;
			}
		}
		/// <summary>
		/// 専用Web画面表示
		/// </summary>
		public string SpecialWebViewURL
		{
			get;
			private set;
		}

		/// <summary>
		/// 現在開始可能であるか
		/// </summary>
		public bool IsAvailable(DateTime checkTime)
		{
			bool isAvailable = true;

			// Same rule as a quest: no time condition set means always available.
			return TimeConditionGroupSet == null || ( TimeConditionGroupSet.IsConditionMet( checkTime ) == isAvailable );
		}

		// --------------------------------------------------------------------------------------------
		public override void InitializeFromDB ()
		{
		}

		public override void LinkDataReferences ()
		{
			DRDataManager dataManager = DRDataManager.Instance;
			// A new list each call, so linking again replaces the groups instead of appending.
			_fullQuestGroupList = new List<DRDataQuestGroup>();
			DRDataQuestManager questManager = dataManager.QuestManager;
			for( int i = 0; i < _questGroupIDList.Count; ++i ) {
				DRDataQuestGroup group = questManager.GetQuestGroup( _questGroupIDList[i] );
				_fullQuestGroupList.Add( group );
			}

			if( _timeConditionSetID != null ) {
				_timeConditionGroupSet = dataManager.MiscManager.GetTimeConditionGroupSet( _timeConditionSetID.Value );
			}
		}

		public static void LoadFromDB( ref DRDataDictionary<long, DRDataQuestCategory> questCategoryDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			var groupIDsDict = new DRDataDictionary<long, List<long> >();
			LoadQuestGroupIDFromDB( ref groupIDsDict );

			try {
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id , name , kind , url , time_condition_set_id FROM quest_categories ORDER BY order_number " ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							int col = 0;
							long id = reader.GetInt64( col ); col++;
							string name       = reader.GetString( col ); col++;
							EQuestType type   = (EQuestType)reader.GetInt32( col ); col++;
							string url        = reader.IsDBNull( col ) ? null : reader.GetString( col ); col++;
							long? timeConditionSetID = reader.IsDBNull( col ) ? new long?() : (long?)reader.GetInt64( col ); col++;

							var groupIDs = groupIDsDict.DRGetValue( id, true );
						
							var category = new DRDataQuestCategory( id, name, type, url, groupIDs, timeConditionSetID );
							questCategoryDict.Add( category.ID, category );
						}
					}
				}
			} catch( Exception e ) {
				// Errors are logged, and categories read before the failure stay in the
				// dictionary.
				UnityEngine.Debug.LogException( e );
			}
		}

		private static void LoadQuestGroupIDFromDB( ref DRDataDictionary<long, List<long> > questGroupIDDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try {
				// Groups without a category are excluded, and each category's IDs keep
				// order_number order.
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id , quest_category_id FROM quest_groups WHERE quest_category_id IS NOT NULL ORDER BY order_number " ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							long id = reader.GetInt64( 0 );
							long questCategoryId = reader.GetInt64( 1 );
							List<long> idList = questGroupIDDict.DRGetValue( questCategoryId, false );
							if( idList == null ) {
								idList = new List<long>();
								questGroupIDDict.Add( questCategoryId, idList );
							}
							idList.Add( id );
						}
					}
				}
			} catch( Exception e ) {
				UnityEngine.Debug.LogException( e );
			}
		}
	}
}
