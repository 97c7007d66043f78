/*
 * Holds the replacement gun set an enemy switches to for one battle ability, read from
 * enemy_shoot_backs where battle_ability_id equals this object's id. Without preloading, the first
 * read of ShootBackGunSet runs the query and then links the gun set through the weapon manager.
 * With preloading, the constructor only runs the query, so LinkDataReferences must be called
 * before ShootBackGunSet returns anything other than null.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 敵専用の武器変更を管理するためのデータクラスです。<br />
	/// Enemy_Shoot_Backsと対応しています。<br />
	/// </summary>
	public class DRDataEnemyShootBack : ADRDatabaseInitializedData
	{
		private bool					_initialized					= false ;
		
		// 武器変更用のGunSetです。
		private DRDataGunSet _shootBackGunSet ;
		public DRDataGunSet	ShootBackGunSet {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _shootBackGunSet ) ;
			}
			private set { _shootBackGunSet = value ; }
		}

		private long? _shootBackGunSetID;

		public DRDataEnemyShootBack ( long id ) : base ( id )
		{
			if ( DRDataManager.PreloadData ) {
				InitializeFromDB () ;
			} else {
				_initialized = false ;
			}
		}

		/// <summary>
		/// 最初にプロパティにアクセスされたタイミングでDataへの参照リンク作成を行います。<br />
		/// </summary>
		protected void PostInitialize () {
			InitializeFromDB () ;
			LinkDataReferences () ;
		}

		/// <summary>
		/// DBからの構築を行います。<br />
		/// </summary>
		public override void InitializeFromDB () {
			// DBからこのデータを読み込みます。
			DRDatabaseManager db = DRDatabaseManager.Instance ;
			try {
				// Battle Ability基本データ
				CommandStatementBuilder.Length	=	0;
				CommandStatementBuilder.Append("SELECT weapon_set_id" + " " );
				CommandStatementBuilder.Append("FROM enemy_shoot_backs WHERE battle_ability_id = "	);
				CommandStatementBuilder.Append(ID		);
				
				// Only the first matching row is used, and with no row the id stays null, so the
				// linked gun set is null.
				SqliteDataReader reader	= db.ExecuteQuery( CommandStatementBuilder.ToString()	);
				
				_shootBackGunSetID	= null ;
				
				if ( reader.HasRows ) {
					int cursor	= 0;
					
					reader.Read();
						
					// 武器変更に使用する武器セットID
					_shootBackGunSetID	= (long)reader.GetInt32( cursor );	cursor ++;
				} else {
					// データなしは想定しない
				}

				((System.Data.Common.DbDataReader)reader).Dispose();
			} catch ( System.Exception ) {
				// DB要求失敗は想定しない
			}
			// Set even when the query threw, so a failure is not retried and the gun set stays
			// null.
			_initialized = true ;
		}
		
		/// <summary>
		/// ID参照先のProperyの作成を行います。<br />
		/// </summary>
		public override void LinkDataReferences () {
			// Skips linking until the query has run, because _shootBackGunSetID has not been read
			// yet.
			if( ! _initialized ) {
				return ;
			}
			DRDataManager easyDataManager = DRDataManager.Instance ;

			ShootBackGunSet = ( null == _shootBackGunSetID )? null: easyDataManager.WeaponManager.GetGunSet( _shootBackGunSetID.Value );
			
		}

	}
}
