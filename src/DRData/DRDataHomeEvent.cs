/*
 * A home-screen banner that either opens a URL or changes scene, loaded from home_events rows by
 * the static LoadFromDB into a caller-supplied dictionary. The single action_value column goes to
 * URL or SceneName depending on the action type, so at most one of them is set. The time-condition
 * set id is stored and the set is fetched through the misc manager on the first read of
 * TimeConditionGroupSet, which IsAvailable relies on.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataHomeEvent : ADRDatabaseInitializedData
	{
		#region Constructors
		public DRDataHomeEvent( long id , int bannerId , EHomeEventActionType actionType , string url ,string sceneName, long? timeConditionSetId , EPlatformType platform , int priority )
			: base( id )
		{
			_bannerID = bannerId;
			ActionType = actionType;
			URL = url;
			SceneName = sceneName;
			_timeConditionSetID = timeConditionSetId;
			PlatformType = platform;
			Priority = priority;

		}
		#endregion

		#region Public properties
		public int Priority { get ; private set ; }
		public EHomeEventActionType ActionType { get ; private set ; }
		public string URL { get ; private set ; }	
		public string SceneName { get ; private set ; }
		public DRDataTimeConditionGroupSet TimeConditionGroupSet {
			get {
				// The lookup repeats on each read while the cached set is still null.
				if( _timeConditionGroupSet == null && _timeConditionSetID != null ) {
					LinkDataReferences();
				}
				return _timeConditionGroupSet;
			}
		}

		public EPlatformType PlatformType { get; protected set; }

		/// <summary>
		/// The path is cached after the first build and padded to four digits, so banner 7 gives
		/// texture/event/tex_event_0007.bin. The same StringBuilder instance is shared by all
		/// readers.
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
		/// Returns true when there is no condition set, or when the condition holds at checkTime.
		/// </summary>
		public bool IsAvailable( DateTime checkTime )
		{
			bool isChecked = true;	//periodとphaseをチェックかける
			return (TimeConditionGroupSet == null) || (TimeConditionGroupSet.IsConditionMet( checkTime ) == isChecked);
		}
		#endregion

		#region Overrides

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

		public static void	LoadFromDB( ref DRDataDictionary<long, DRDataHomeEvent> homeEventDict )
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			
			// Any exception ends the load silently, and rows added earlier remain.
			try
			{
				// action_value comes before platform_type in this column list, and the positional
				// reads follow this order.
				using( SqliteDataReader dbReader = dbManager.ExecuteQuery( "SELECT id , banner_id , priority , action_type , action_value , platform_type , time_condition_set_id FROM home_events" ) )
				{
					if( dbReader.HasRows ) 
					{
						while( dbReader.Read() )
						{
							int cur = 0;

							// The id is read as a 32-bit integer and widened to long by the
							// constructor.
							int id = dbReader.GetInt32(cur); ++cur;
							int bannerId = dbReader.GetInt32(cur); ++cur;
							int priority = dbReader.GetInt32(cur); ++cur;
							EHomeEventActionType actionType =(EHomeEventActionType) dbReader.GetInt32(cur); ++cur;

							// action_valueをurlかscenenameにするかの処理
							//urlはstring	scenenameはstring
							string actionValue = dbReader.IsDBNull( cur ) ? null: dbReader.GetString(cur);++cur;

							string platformCode = dbReader.GetString(cur); ++cur;
							long? timeConditionSetId = dbReader.IsDBNull( cur ) ? (long?)null : dbReader.GetInt64(cur); ++cur;

							EPlatformType platform = DRUtility.Data.PlatformTypeFromString( platformCode );

							string urlStr = null;
							string nameStr = null;

							// For any other action type, both urlStr and nameStr stay null, so
							// action_value is not kept.
							if (actionType == EHomeEventActionType.OpenURL) 
							{
								urlStr = actionValue;
							}
							else if (actionType == EHomeEventActionType.ChangeScene) 
							{
								nameStr = actionValue;
							}
							// 生成
							DRDataHomeEvent homeEvent = new DRDataHomeEvent( id, bannerId, actionType, urlStr, nameStr, timeConditionSetId, platform, priority );

							// 登録
							homeEventDict.Add( homeEvent.ID, homeEvent );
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
		private StringBuilder _imageBannerPath;
		/** banner_id */
		private int _bannerID;
		private long? _timeConditionSetID;/** 期間種別セットマスターデータID */
		#endregion

	}
}
