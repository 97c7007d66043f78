/*
 * An invite campaign with a name, description, URL and banner, whose availability is a fixed date
 * range rather than a time-condition set. The static LoadFromDB reads every invites row, parses
 * start_at and end_at with StringToDateTime, and wraps them in a DRDataTimeConditionDateRange. It
 * then adds each record to the caller's dictionary by id. There are no references to resolve, so
 * both override methods are empty.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataInvites : ADRDatabaseInitializedData
	{
		#region Constructors
		public DRDataInvites ( long id , string name , DRDataTimeConditionDateRange dateRange , string description , string url , int bannerID  ) : base( id )
		{
			Name = name;
			DateRange = dateRange;
			Description = description;
			URL = url;
			_bannerID = bannerID;

		}
		#endregion

		#region Public properties
		public string Name { get ; private set ; }
		public DRDataTimeConditionDateRange DateRange { get; protected set; }
		public string Description { get ; private set ; }
		public string URL { get ; private set ; }

		/// <summary>
		/// The path is cached on the first read, with the banner id padded to four digits (for
		/// example, 3 gives tex_event_0003.bin).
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
		/// Returns true when DateRange is null or its condition holds at checkTime. LoadFromDB
		/// always supplies a range, so the null case only arises from a direct constructor call.
		/// </summary>
		public bool	IsAvailable( DateTime checkTime )
		{
			bool isChecked = true;	//date_rangeのチェック

			return (DateRange == null) || (DateRange.IsConditionMet( checkTime ) == isChecked);
		}
		#endregion 

		#region Overrides
		public override void InitializeFromDB() 
		{
			//do nothing
		}
		public override void LinkDataReferences()
		{
			//do nothing
		}
		#endregion Overrides

		#region Static Method
		/** 
		 * @brief 招待状態のイベント情報をDBからロードする
		 */
		public static void	LoadFromDB( ref DRDataDictionary<long, DRDataInvites> inviteDict )
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			
			try
			{
				// event_banner_id comes before url here, and the reads follow this positional
				// order.
				using( SqliteDataReader dbReader = dbManager.ExecuteQuery( "SELECT id , name , start_at , end_at , description , event_banner_id , url FROM invites " ) )
				{
					if( dbReader.HasRows ) 
					{
						while( dbReader.Read() )
						{
							int cur = 0;

							long id = dbReader.GetInt64(cur); ++cur;
							// No column has a NULL check, so a NULL anywhere throws and ends the
							// load at that row, keeping earlier rows.
							string name = dbReader.GetString(cur); ++cur;
							DateTime startAt = DRUtility.Data.StringToDateTime( dbReader.GetString(cur) ); ++cur;
							DateTime endAt = DRUtility.Data.StringToDateTime( dbReader.GetString(cur) ); ++cur;
							string description = dbReader.GetString(cur); ++cur;
							int bannerId = dbReader.GetInt32(cur); ++cur;
							string url = dbReader.GetString(cur); ++cur;

							DRDataTimeConditionDateRange dateRange = new DRDataTimeConditionDateRange(startAt, endAt);
							// 生成
							DRDataInvites inviteEvent = new DRDataInvites( id, name, dateRange, description, url, bannerId );
							
							// 登録
							inviteDict.Add( inviteEvent.ID, inviteEvent );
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

		#region   Private variable

		/** バナー画像のID */
		private int _bannerID;
		private StringBuilder _imageBannerPath;

		#endregion	

	}
}
