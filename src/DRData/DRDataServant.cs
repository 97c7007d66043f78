/*
 * Holds one servants row describing how an enemy summons others: which enemy unit, how many waves
 * and how many enemies per wave, the intervals between them, an optional effective pattern,
 * whether skills are used, and an ordered list of appearance points. InitializeFromDB reads the
 * servants row and then the ids of its appearance points. LinkDataReferences then turns those ids
 * into enemy unit, pattern and appearance point objects through the data manager. Without
 * preloading, the first read of any property runs both steps through PostInitialize. With
 * preloading, the constructor only runs the queries, so LinkDataReferences must follow before
 * Enemy, EffectivePattern, the point list and IsMoleBehavior are filled.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 召喚用エネミーのデータクラスです。<br />
	/// ServantsテーブルのレコードとServantAirrearancePointsと相当します。
	/// </summary>
	public class DRDataServant : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Becomes true once InitializeFromDB has finished, whether or not its queries succeeded,
		/// and every property getter checks it.
		/// </summary>
		protected bool							_initialized;
		private long							_enemyID;
		private long?							_effectiveRangeID;
		private int								_behavior;
		private DRDataEnemyUnit					_enemyUnit;
		private int								_numAppearances;
		private int								_numEnemiesPerAppearance;
		private float							_appearanceInterval;
		private float							_enemyInterval;
		private DRDataEffectivePattern			_effectivePattern;
		private List<DRDataServantAppearancePoint> _servantAppearancePointList;
		private bool							_isMoleBehavior;
		private bool							_isUseSkill;
		/// <summary>
		/// Carries the appearance point ids from the query phase to the linking phase, in
		/// appearance_point order.
		/// </summary>
		private List<long>						_servantAppearancePointIDList	= new  List<long>();
		
		/// <summary>
		/// 出現パターンを取得します。<br />
		/// 0でモグラ、1で退却、２がんばる、3で移動、4でオートスキル利用です。<br />
		/// </summary>
		public int Behavior {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _behavior ); 
			} }

		
		/// <summary>
		/// 召喚する敵を取得します。<br />
		/// </summary>
		public DRDataEnemyUnit Enemy {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _enemyUnit ) ;
			}
		}
		
		/// <summary>
		/// 出現回数を取得します。<br />
		/// </summary>
		public int NumAppearances {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _numAppearances ) ;
			}
		}
		
		/// <summary>
		/// 出現あたりの敵数を取得します。<br />
		/// </summary>
		public int NumEnemiesPerAppearance {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _numEnemiesPerAppearance ) ;
			}
		}
		
		/// <summary>
		/// 出現間隔を取得します。<br />
		/// </summary>
		public float AppearanceInterval {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _appearanceInterval ) ;
			}
		}
		
		/// <summary>
		/// 出現時の敵間隔を取得します。<br />
		/// </summary>
		public float EnemyInterval {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _enemyInterval ) ;
			}
		}
		
		/// <summary>
		/// 有効なパターンを取得します。<br />
		/// </summary>
		public DRDataEffectivePattern EffectivePattern {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _effectivePattern ) ;
			}
		}
		
		/// <summary>
		/// モグラの出現ポイントのリストを取得します。<br />
		/// </summary>
		public List<DRDataServantAppearancePoint> ServantAppearancePointList {
			get { 
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return( _servantAppearancePointList ) ;
			}
		}
		
		/// <summary>
		/// モグラのかどうかを取得します<br />
		/// </summary>
		public bool IsMoleBehavior {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _isMoleBehavior ) ;
			}
		}
		
		/// <summary>
		/// 敵のスキルを発動するのかを取得します<br />
		/// </summary>
		public bool IsUseSkill {
			get {
				if ( !_initialized ) {
					PostInitialize () ;
				}
				return ( _isUseSkill );
			}
		}
		#region Constructor
		public DRDataServant ( long id) : base ( id )
		{
			// Created here so ServantAppearancePointList is never null, even before linking.
			_servantAppearancePointList		= new List<DRDataServantAppearancePoint>();
			if ( DRDataManager.PreloadData ) {
				InitializeFromDB () ;
			} else {
				_initialized = false ;
			}
		}
		#endregion Constructor
		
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
			
			// Cleared first so that running the load again does not duplicate ids.
			_servantAppearancePointIDList.Clear();
			try {
				// 召喚基本データ
				CommandStatementBuilder.Length	=	0;
				CommandStatementBuilder.Append("SELECT behavior , enemy_id , max_appearance_count , enemy_count , " );
				CommandStatementBuilder.Append(			"interval_seconds_per_appearance , interval_seconds_per_enemy , effective_range_id," );
				CommandStatementBuilder.Append(			"is_use_skill" );
				CommandStatementBuilder.Append(" FROM servants WHERE id = "	);
				CommandStatementBuilder.Append(ID		);
				
				SqliteDataReader reader	= db.ExecuteQuery( CommandStatementBuilder.ToString()	);
				
				// With no row, the scalar fields keep their previous values (zero on a new
				// object), but the appearance point query still runs.
				if ( reader.HasRows ) {
					int cursor	= 0 ;
					
					reader.Read() ;
					
					// 徘徊する行動かスキルを利用する行動かを取得します
					_behavior	= reader.GetInt32 ( cursor ) ;
					cursor ++ ;

					// 敵ID
					_enemyID	= reader.GetInt64 ( cursor ) ;
					cursor ++ ;

					// 召喚する合計回数
					_numAppearances	= reader.GetInt32 ( cursor ) ;
					cursor ++ ;
					
					// 出現回数あたりの召喚する敵数
					_numEnemiesPerAppearance	= reader.GetInt32 ( cursor ) ;
					cursor ++ ;

					// 次回の召喚までの間隔
					_appearanceInterval		= DRUtility.Data.DBIntegerToFloat( reader.GetInt32 ( cursor ));
					cursor ++ ;

					// 召喚毎の敵ユニット間隔
					_enemyInterval			= DRUtility.Data.DBIntegerToFloat( reader.GetInt32 ( cursor ));
					cursor ++ ;

					// 有効なパターンID
					_effectiveRangeID		=	reader.IsDBNull ( cursor ) ? null : (long?)reader.GetInt64 ( cursor ) ;  
					cursor ++ ;
					
					// 敵のスキルを発動するか
					_isUseSkill				=	reader.IsDBNull ( cursor ) ? false : DRUtility.Data.DBIntegerToBool ( reader.GetInt32 ( cursor ) ) ; ;
					cursor ++ ;
					
				} else {
					// データなしは想定しない
				}

				((System.Data.Common.DbDataReader)reader).Dispose();
				
				// 出現位置ID
				reader	= db.ExecuteQuery( "SELECT id FROM servant_appearance_points WHERE servant_id = " + ID + " ORDER BY appearance_point" );
				if( reader.HasRows ) {
					while( reader.Read() ) {
						// 召喚する位置、順番はポイント順
						long servantAppearancePoint	= reader.GetInt64 ( 0 ) ;
						_servantAppearancePointIDList.Add( servantAppearancePoint )	;
					}
				}
				((System.Data.Common.DbDataReader)reader).Dispose();

			} catch ( System.Exception ) {
				// DB要求失敗は想定しない
			}
			// Set even after a failed query, so the getters never retry the load.
			_initialized = true ;
		}
		
		/// <summary>
		/// ID参照先のProperyの作成を行います。<br />
		/// </summary>
		public override void LinkDataReferences () {
			if( ! _initialized ) {
				return ;
			}
			
			// Cleared so that linking again rebuilds the list instead of appending, and each
			// stored id adds one entry even when its lookup returns null.
			_servantAppearancePointList.Clear ();
			
			DRDataManager easyDataManager = DRDataManager.Instance ;
			
			_enemyUnit			=	easyDataManager.UnitManager.GetEnemyUnit( _enemyID );
			// The pattern comes from the skill manager, while the enemy unit and the appearance
			// points come from the unit manager.
			_effectivePattern	=	(_effectiveRangeID==null) ? null : easyDataManager.SkillManager.GetEffectivePattern( _effectiveRangeID.Value ); 

			foreach( long servantAppearancePointID in _servantAppearancePointIDList ) {
				DRDataServantAppearancePoint servantAppearancePointData = easyDataManager.UnitManager.GetServantAppearancePoint( servantAppearancePointID );
				_servantAppearancePointList.Add( servantAppearancePointData );
			}
			
			// Reads Behavior through its getter, which does not call PostInitialize again because
			// _initialized is already true at this point.
			_isMoleBehavior = Behavior == (int)DRDataDefine.DRDataServants.EHavior.Mole;
		}
	}
}
