/*
 * An event banner record, built from rows of the events table by the static LoadFromDB, which
 * fills a caller-supplied dictionary keyed by id. Only the time-condition set id is stored; the
 * first read of TimeConditionGroupSet calls LinkDataReferences to fetch the set through the misc
 * manager. IsAvailable, GetStartDate and GetEndDate all go through that property. An event with no
 * condition set counts as always available and reports DateTime.MinValue for both dates.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;
using System.Data.Common;

namespace DRData
{
	public class DRDataEvent : ADRDatabaseInitializedData
	{
		#region Constructors

		public DRDataEvent( long id , int bannerId , string description , string url , long? timeConditionSetId , EPlatformType platform , bool hideTime , int priority )
			: base( id )
		{
			_bannerID = bannerId;
			Description = description;
			URL = url;
			_timeConditionSetID = timeConditionSetId;
			PlatformType = platform;
			IsHideTime = hideTime;
			Priority = priority;
		}

		#endregion Constructors
		
		#region Public properties

		public string Description { get ; private set ; }
		public string URL { get ; private set ; }

		public DRDataTimeConditionGroupSet TimeConditionGroupSet {
			get {
				// The check tests only the cached field, so a lookup that returns null is retried
				// on every read.
				if( _timeConditionGroupSet == null && _timeConditionSetID != null ) {
					LinkDataReferences();
				}
				return _timeConditionGroupSet;
			}
		}

		public EPlatformType PlatformType { get; protected set; }
		public bool IsHideTime { get; protected set ; }
		 
		public int Priority { get; private set ; }

		/// <summary>
		/// The path is built once and cached. The banner id is zero-padded to four digits, so id 12
		/// gives texture/event/tex_event_0012.bin. The same StringBuilder is returned each time, so
		/// anything a caller appends persists for later reads.
		/// </summary>
		public StringBuilder ImageBannerPath {
			get {
				if (_imageBannerPath == null) {
					_imageBannerPath = new StringBuilder ();
					_imageBannerPath.Append ("texture/event/tex_event_");
					_imageBannerPath.Append (string.Format ("{0:D4}", _bannerID));
					_imageBannerPath.Append (".bin");
				}
				return _imageBannerPath;
			}
		}

		#endregion

		#region Public methods
		/// <summary>
		/// Returns true when there is no condition set, or when IsConditionMet is true for
		/// checkTime.
		/// </summary>
		public bool IsAvailable( DateTime checkTime )
		{
			bool isChecked = true;	//periodとphaseをチェックかける
			return (TimeConditionGroupSet == null) || (TimeConditionGroupSet.IsConditionMet( checkTime ) == isChecked);
		}

		/// <summary>
		/// The boundary is measured against DRServerTime.Time, not a caller-supplied time. It
		/// returns DateTime.MinValue when there is no set or no start boundary.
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
		/// Mirrors GetStartDate using the End boundary, but logs a Unity warning in each of the two
		/// fallback cases.
		/// </summary>
		public DateTime GetEndDate()
		{
			DateTime retEndDate = DateTime.MinValue;
			if( TimeConditionGroupSet == null ){
				UnityEngine.Debug.LogWarning( string.Format("TimeConditionGroupSet is null in DRDataEvent.id={0}", ID) );
			} else {
				DateTime? endDate = TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.End );
				if( endDate == null ) {
					UnityEngine.Debug.LogWarning( "EndDate is null in DRDataEvent." );
					return retEndDate;
				}else{
					retEndDate = endDate.Value;
				}
			}
			return retEndDate;
		}
		#endregion

		#region Overrides

		/// <summary>
		/// All data arrives through the constructor from LoadFromDB, so there is no per-id read.
		/// </summary>
		public override void InitializeFromDB()
		{
			//do nothing
		}

		public override void LinkDataReferences()
		{
			_timeConditionGroupSet = _timeConditionSetID == null ? null : DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet( _timeConditionSetID.Value );
		}

		#endregion Overrides

		#region  static method

		/** 
		 * @brief イベント情報をDBからロードする
		 */
		public static void	LoadFromDB( ref DRDataDictionary<long, DRDataEvent> eventDict )
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			
			// Any exception ends the whole load silently, and rows added before it stay in the
			// dictionary.
			try
			{
				// Columns are read by position, so the reads must follow this SELECT order. The
				// using block disposes the reader even when the exception below is swallowed.
				using( SqliteDataReader dbReader = dbManager.ExecuteQuery( "SELECT id , body , banner_id , url , platform_type , time_condition_set_id , is_hide_time , priority FROM events" ) )
				{
					if( dbReader.HasRows ) 
					{
						while( dbReader.Read() )
						{
							int cur = 0;
							long id = dbReader.GetInt64(cur); ++cur;
							string description = dbReader.GetString(cur); ++cur;
							int bannerId = dbReader.GetInt32(cur); ++cur;
							string url = dbReader.GetString(cur); ++cur;
							string platformCode = dbReader.GetString(cur); ++cur;

							// time_condition_set_id, is_hide_time and priority may be NULL and
							// then default to no set, false and 0. The first five columns have no
							// NULL check.
							long? timeConditionSetId = dbReader.IsDBNull( cur ) ? (long?)null : dbReader.GetInt64(cur); ++cur;
							bool isHideTime = dbReader.IsDBNull( cur ) ? false : DRUtility.Data.DBIntegerToBool( dbReader.GetInt32(cur) ); ++cur;
							int priority = dbReader.IsDBNull( cur ) ? 0 : dbReader.GetInt32(cur); ++cur;

							EPlatformType platform = DRUtility.Data.PlatformTypeFromString( platformCode );

							//生成と登録
							DRDataEvent eventData = new DRDataEvent( id, bannerId, description, url, timeConditionSetId, platform,isHideTime ,priority );
							eventDict.Add( eventData.ID, eventData );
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
		#region Private variable
		
		private DRDataTimeConditionGroupSet _timeConditionGroupSet;	//!< 期間条件グループセット
		
		#endregion
		#region property variable

		private StringBuilder _imageBannerPath;//バナー用ではない画像の文字列は別定義にしといてください。

		/** バナー画像のID */
		private int _bannerID;
		
		/** 期間種別セットマスターデータID */
		private long? _timeConditionSetID;
		
		#endregion
	}
}
