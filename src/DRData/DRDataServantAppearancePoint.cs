/*
 * Holds one servant_appearance_points row: the summon point, the enemy to summon, the interval
 * between appearances and the idle time after appearing. Unlike the servant classes, it always
 * runs its query in the constructor regardless of preloading. Enemy stays null until
 * LinkDataReferences resolves the stored enemy id through the unit manager.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 召喚先パターンのデータクラスです。<br />
	/// ServantAppearancePointsテーブルのレコードと相当します。
	/// </summary>
	public class DRDataServantAppearancePoint : ADRDatabaseInitializedData
	{
		#region Properties
		/// <summary>
		/// 召喚ポイントを取得します。<br />
		/// </summary>
		public int AppearancePoint { get ; private set ; }

		/// <summary>
		/// 召喚する敵を取得します。<br />
		/// </summary>
		public DRDataEnemyUnit Enemy { get; private set; }

		/// <summary>
		/// 出現の間隔を取得します。<br />
		/// </summary>
		public float AppearanceInterval { get ; private set ; }

		/// <summary>
		/// 出現後の待機時間を取得します。<br />
		/// </summary>
		public float NoneActionTime { get ; private set ; }
		#endregion Properties

		// 敵DBデータのID
		private long					_enemyID;
		
		
		#region Constructor
		/// <summary>
		/// Runs one query for every object built, and there is no lazy path that would load it
		/// later.
		/// </summary>
		public DRDataServantAppearancePoint ( long id ) : base ( id ) {
			InitializeFromDB () ;
		}
		#endregion Constructor

		/// <summary>
		/// DBからの構築を行います。<br />
		/// </summary>
		public override void InitializeFromDB () {
			// DBからこのデータを読み込みます。
			DRDatabaseManager db = DRDatabaseManager.Instance ;
			try {
				CommandStatementBuilder.Length	=	0;
				CommandStatementBuilder.Append("SELECT appearance_point , enemy_id , interval_seconds_per_appearance , none_action_time " );
				CommandStatementBuilder.Append("FROM servant_appearance_points WHERE id = "	);
				CommandStatementBuilder.Append(   ID 		);
				
				SqliteDataReader reader	= db.ExecuteQuery( CommandStatementBuilder.ToString()	);
				
				// With no matching row, all properties keep their defaults and the enemy id stays
				// 0.
				if ( reader.HasRows ) {
					int cursor	= 0;
					reader.Read() ;
				
					// 召喚ポイントを取得
					AppearancePoint	= reader.GetInt32 ( cursor ) ;
					cursor ++ ;
					
					// 敵ID
					_enemyID	= reader.GetInt64 ( cursor ) ;
					cursor ++ ;
					
					// 出現の間隔
					AppearanceInterval			= DRUtility.Data.DBIntegerToFloat( reader.GetInt32 ( cursor ));
					cursor ++ ;
					
					// 出現後の待機時間を取得
					NoneActionTime			= reader.IsDBNull ( cursor ) ? 0f :    DRUtility.Data.DBIntegerToFloat ( reader.GetInt32 ( cursor ) );
					cursor ++ ;
				} else {
					// データなしは想定しない
				}
				((System.Data.Common.DbDataReader)reader).Dispose();
			} catch ( System.Exception ) {
				// DB要求失敗は想定しない
			}
		}
		
		/// <summary>
		/// ID参照先の敵DBデータを取得します。<br />
		/// </summary>
		public override void LinkDataReferences () {
			DRDataManager easyDataManager = DRDataManager.Instance ;
			
			// Each call replaces Enemy with a fresh lookup, so Enemy is null until this has run at
			// least once.
			Enemy			=	easyDataManager.UnitManager.GetEnemyUnit( _enemyID );
		}
	}
}
