/*
 * A news topic with a title, URL, tutorial flag and optional time-condition set, created by the
 * static LoadFromDB from event_topics rows into a caller-supplied dictionary. The set is resolved
 * through the misc manager on the first read of TimeConditionGroupSet, and IsAvailable and the
 * date getters depend on that property. Without a set, a topic is always available and both dates
 * are DateTime.MinValue, returned without any warning.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEventTopics : ADRDatabaseInitializedData
	{
		#region Constructors
		public DRDataEventTopics( long id , string title , string url , bool isTutorial , long? timeConditionSetId )
			: base( id )
		{
			URL = url;
			Title = title;
			IsTutorial = isTutorial;
			_timeConditionSetID = timeConditionSetId;
		}
		
		#endregion

		#region Public properties

		public string Title { get ; private set; }
		public string URL { get ; private set; }
		public bool IsTutorial { get ; private set ; }
		public DRDataTimeConditionGroupSet TimeConditionGroupSet {
			get {
				// While the lookup yields null, every read of the property repeats it.
				if( _timeConditionGroupSet == null && _timeConditionSetID != null ) {
					LinkDataReferences();
				}
				return _timeConditionGroupSet;
			}
		}


		#endregion

		#region Public method

		/// <summary>
		/// Returns true when there is no set, or when the set's condition holds at checkTime.
		/// </summary>
		public bool IsAvailable( DateTime checkTime )
		{
			bool isChecked = true;	//periodとphaseをチェックかける
			return (TimeConditionGroupSet == null) || (TimeConditionGroupSet.IsConditionMet( checkTime ) == isChecked);
		}

		/// <summary>
		/// The start boundary is measured against DRServerTime.Time; it falls back to
		/// DateTime.MinValue when there is no set or no boundary.
		/// </summary>
		public DateTime GetStartDate()
		{
			DateTime retStartDate = DateTime.MinValue;
			if( TimeConditionGroupSet == null ){
			} else {
				DateTime? startDate = TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start );
				if( startDate == null ) {
					return retStartDate;
				}
				retStartDate = startDate.Value;
			}
			return retStartDate;
		}

		/// <summary>
		/// Same as GetStartDate, but for the End boundary.
		/// </summary>
		public DateTime GetEndDate() 
		{
			DateTime retEndDate = DateTime.MinValue;
			if( TimeConditionGroupSet == null ){
			} else {
				DateTime? endDate = TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.End );
				if( endDate == null ) {
					return retEndDate;
				}else{
					retEndDate = endDate.Value;
				}
			}
			return retEndDate;
		}
		#endregion

		#region Overrides
		public override void InitializeFromDB(){
			//do nothing
		}
		/// <summary>
		/// A null id clears any cached set, and calling this again refetches the set from the misc
		/// manager.
		/// </summary>
		public override void LinkDataReferences(){
			_timeConditionGroupSet = _timeConditionSetID == null ? null : DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet( _timeConditionSetID.Value );
		}
		#endregion Overrides
		#region Follow the initialize list for __EventTopics Master Data
		public static void	LoadFromDB( ref DRDataDictionary<long, DRDataEventTopics> eventTopicDict )
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			
			// An exception stops the load silently, keeping rows already added.
			try
			{
				// Reads below are positional and follow this column order.
				using( SqliteDataReader dbReader = dbManager.ExecuteQuery( "SELECT id , title , url , is_tutorial , time_condition_set_id FROM event_topics" ) )
				{
					if( dbReader.HasRows ) 
					{
						while( dbReader.Read() )
						{
							int cur = 0;
							long id = dbReader.GetInt64(cur); ++cur;
							// Title and url may be NULL and are then stored as null.
							string title = dbReader.IsDBNull( cur ) ? null : dbReader.GetString(cur); ++cur;
							string url = dbReader.IsDBNull( cur ) ? null : dbReader.GetString(cur); ++cur;
							
							// A NULL is_tutorial means false, and a NULL time_condition_set_id
							// means no time restriction.
							bool isTutorial = dbReader.IsDBNull( cur ) ? false : DRUtility.Data.DBIntegerToBool( dbReader.GetInt32(cur) ); ++cur;
							long? timeConditionSetId = dbReader.IsDBNull( cur ) ? (long?)null : dbReader.GetInt64(cur); ++cur;

							// 3. 生成
							DRDataEventTopics eventTopic = new DRDataEventTopics( id, title, url, isTutorial, timeConditionSetId );
							
							// 4. 登録
							eventTopicDict.Add( eventTopic.ID, eventTopic );
						}
					}
					else
					{
					}
				}
			}
			catch( Exception )
			{
			}
		}
		#endregion

		#region property variable

		#region Association
		/** 期間種別セット */
		private DRDataTimeConditionGroupSet _timeConditionGroupSet;
		#endregion

		#region ForeignKey
		/** 期間種別セットマスターデータID */
		private long? _timeConditionSetID;
		#endregion

		#endregion

	}
}
