/*
 * Loads shot definitions from the shots table of the SQLite database and builds one subclass
 * instance per shot kind. The static LoadFromDB overloads read each row's kind and pass it to
 * CreateInstance, whose constructor call runs the virtual InitializeFromDB. The base version fills
 * the common columns and collects enemy resistance value ids, and each subclass override then
 * queries the same row again for its own columns. LinkDataReferences is a separate, later step
 * that turns the stored ids into resistance value objects held by the unit manager. Query failures
 * are logged and swallowed, so a shot may come back only partly filled.
 */
namespace DRData
{
	using System;
	using System.Collections.Generic;
	using Mono.Data.Sqlite;
	
	
	/// <summary>
	/// Common numeric columns are stored as integers and become floats through
	/// DRUtility.Data.DBIntegerToFloat, while MinimumDamage and DamageResistanceKind keep the raw
	/// integers.
	/// </summary>
	public abstract class DRDataShot : ADRDatabaseInitializedData
	{

		private List<DRDataEnemyResistanceValues>	_resistanceValues	=	new List<DRDataEnemyResistanceValues>();//敵属性耐性値

		/// <summary>
		/// Ids of the enemy_resistance_values rows whose set_id matches this shot's
		/// resistance_set_id. InitializeFromDB fills this list and LinkDataReferences resolves it
		/// into _resistanceValues.
		/// </summary>
		private List<long>		_resistanceIDs		=	new List<long>();

		//------------------------------------------------------------

		public DRDataShot( long id ) : base( id )
		{
			// InitializeFromDB is virtual, so this call runs the most derived override. A
			// subclass's columns are therefore loaded before the subclass constructor body runs.
			InitializeFromDB();
		}
		public float	EffectScale		{ get; protected set; }

		/// <summary>
		/// ショットの描画されている円を衝突した事とする円の中心とのずれ。
		/// </summary>
		public float	CollisionOffset		{ get; protected set; }

		/// <summary>
		/// ショットの効果の種類。
		/// </summary>
		public EShotType Type{ get; protected set; }
		/// <summary>
		/// 弾効果の属性。
		/// </summary>
		public EElement	Element			{ get; protected set; }
		/// <summary>
		/// ダメージ。範囲0 ～ 999999。0 ～ 3000を推奨。自機狙い弾(小)のダメージの100％。
		/// </summary>
		public float	Damage			{ get; protected set; }
		/// <summary>
		/// 最低ダメージ ( 0の場合は1になる )
		/// </summary>
		public int		MinimumDamage	{ get; protected set; }
		/// <summary>
		/// 速度。範囲0 ～ 999999。全速前進の速さの23.0 ％。
		/// </summary>
		public float	Speed			{ get; protected set; }
		/// <summary>
		/// 円判定の半径
		/// ボス弾と盾の判定半径の初期値10（座標のピクセル換算）
		/// ボスの自機狙い弾と自機の判定半径の初期値10（座標のピクセル換算）
		/// </summary>
		public float	CollisionRadius { get; protected set; }

		/// <summary>
		/// 自機弾や敵弾のロスト時の描画モーション。
		/// </summary>
		public	EDeathAnimation	DeathAnimation	{ get; protected set; }

		/// <summary>
		/// ダメージ耐性種別
		/// </summary>
		public int DamageResistanceKind { get; protected set; }

		/// <summary>
		/// 攻撃ヒット時の敵の被ダメージエフェクト種別
		/// </summary>
		public EDamageElementType HitDamageEffectType { get; protected set; }

		/// <summary>
		/// This list stays empty until LinkDataReferences has run. The same list instance is
		/// returned on every call, and LinkDataReferences clears and refills it in place.
		/// </summary>
		public List<DRDataEnemyResistanceValues> ResistanceValues
		{
			get{ return _resistanceValues; }
		}

		#region ADRDatabaseInitializedData

		/// <summary>
		/// Reads the common columns of the shot row whose id equals ID. If that row names a
		/// resistance set, it then reads the ids of that set's resistance value rows.
		/// </summary>
		public override void InitializeFromDB()
		{
			// The list is cleared first so that a repeated call does not append the same ids
			// twice.
			_resistanceIDs.Clear();
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				// This stays null when no row matches or the column is NULL. In that case the
				// second query is skipped and the id list stays empty.
				long? resistanceSetId = null;
				// Every query of this object reuses CommandStatementBuilder, so its length is
				// reset before each new statement.
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_scale, collision_offset, kind , damage_class , damage , speed , hit_detect_range , death_motion , minimum_damage , damage_resistance_kind , effect_hit , resistance_set_id ");
				this.CommandStatementBuilder.Append( "FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						// columnIndex must advance in the same order as the SELECT list above, so
						// adding or moving a column means editing both.
						int columnIndex = 0;
						// Only the first matching row is read.
						reader.Read();

						// NULL columns fall back to defaults: effect scale 1, element Fire, hit
						// effect Blow, and 0 for the other numbers.
						EffectScale				=	reader.IsDBNull( columnIndex ) ? 1 :	DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						CollisionOffset			=	reader.IsDBNull( columnIndex) ?  0 :	DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						// kind and death_motion are cast straight to their enums with no NULL
						// fallback.
						this.Type						=	(EShotType) reader.GetInt32( columnIndex );
						++columnIndex;
						this.Element		=	reader.IsDBNull( columnIndex ) ? EElement.Fire : (EElement)reader.GetInt32( columnIndex );
						++columnIndex;
						this.Damage			=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.Speed			=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.CollisionRadius	=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.DeathAnimation	=	(EDeathAnimation) reader.GetInt32( columnIndex );
						++columnIndex;
						this.MinimumDamage  =	reader.IsDBNull( columnIndex ) ? 0 : reader.GetInt32( columnIndex );
						++columnIndex;
						this.DamageResistanceKind	= reader.IsDBNull( columnIndex ) ? 0 : reader.GetInt32( columnIndex );
						++columnIndex;
						this.HitDamageEffectType = reader.IsDBNull( columnIndex ) ? EDamageElementType.Blow : (EDamageElementType)reader.GetInt32( columnIndex );
						++columnIndex;
						// A NULL here means the shot has no resistance set.
						resistanceSetId		=	reader.IsDBNull( columnIndex ) ? (long?)null : reader.GetInt64( columnIndex );
						++columnIndex;
					}else
					{

					}
				}
				if( resistanceSetId != null )
				{
					this.CommandStatementBuilder.Length = 0;
					this.CommandStatementBuilder.Append( "SELECT id FROM enemy_resistance_values " );
					// The set id is appended as a number, so the statement text needs no quoting.
					this.CommandStatementBuilder.Append( " WHERE set_id = " ).Append( resistanceSetId.Value );
					using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
					{
						if ( reader.HasRows == true )
						{
							while ( reader.Read() == true )
							{
								// Ids are kept in query order, and LinkDataReferences preserves
								// that order when it resolves them.
								this._resistanceIDs.Add( reader.GetInt64( 0 ) );
							}
						}
					}
				}
			}
			catch ( Exception error )
			{
				// Errors are logged and not rethrown. Properties set before the failure keep their
				// values, and the rest keep their defaults.
				DRDebug.LogError("Exceptionが発生しました。");
				DRDebug.LogError( error.Message );
				DRDebug.LogError( error.StackTrace );
				DRDebug.LogError( error.Source );
			}
		}
		/// <summary>
		/// Must run after the unit manager has loaded the enemy resistance values, because each
		/// stored id is looked up there. Calling it again rebuilds the entries from the stored ids.
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataManager		dropManager = DRDataManager.Instance;
			DRDataUnitManager	unitManager	=	dropManager.UnitManager;
			// The list is cleared first so it ends up with exactly one entry per stored id, in the
			// same order.
			this._resistanceValues.Clear();
			foreach ( long id in this._resistanceIDs )
			{
				this._resistanceValues.Add( unitManager.GetEnemyResistanceValuesDict( id ) );
			}
		}

		#endregion
		/*-----------------------------------------------------------------*/
		public static void LoadFromDB( ref DRDataDictionary<long,DRDataShot> shotDict )
		{
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				// Only id and kind are read here. Each instance's constructor loads the remaining
				// columns, so every shot costs further queries against the same table.
				using( SqliteDataReader reader = manager.ExecuteQuery( "SELECT id, kind FROM shots" ) )
				{
					if ( reader.HasRows == true )
					{
						while ( reader.Read() == true )
						{
							int		columnIndex	=	0;
							long	id	=	reader.GetInt64( columnIndex );
							++columnIndex;
							EShotType	type	=	(EShotType) reader.GetInt32( columnIndex );
							++columnIndex;
							// A kind that CreateInstance does not handle adds a null value under
							// its id. ResistanceValues of each entry stays empty until
							// LinkDataReferences is called on it.
							shotDict.Add( id, CreateInstance( id, type ) );
							
						}
					}else
					{
						
					}
				}
			}
			catch ( Exception error )
			{
				// A failure stops the scan, and shots added before it stay in the dictionary.
				DRDebug.LogError("Exceptionが発生しました。");
				DRDebug.LogError( error.Message );
				DRDebug.LogError( error.StackTrace );
				DRDebug.LogError( error.Source );
			}
		}
		
		/// <summary>
		/// Returns null when no row has this id, when CreateInstance does not handle the kind, or
		/// when the query throws.
		/// </summary>
		public static DRDataShot LoadFromDB( long id )
		{
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			DRDataShot	shot				=	null;
			try
			{
				using( SqliteDataReader reader = manager.ExecuteQuery( string.Format( "SELECT kind FROM shots WHERE id={0}", id ) ) )
				{
					if ( reader.HasRows == true )
					{
						// If several rows matched, each one builds an instance and the last one is
						// returned.
						while ( reader.Read() == true )
						{
							int		columnIndex	=	0;
							EShotType	type	=	(EShotType) reader.GetInt32( columnIndex );
							++columnIndex;
							shot = CreateInstance( id, type );
						}
					}else
					{
						
					}
				}
			}
			catch ( Exception error )
			{
				DRDebug.LogError("Exceptionが発生しました。");
				DRDebug.LogError( error.Message );
				DRDebug.LogError( error.StackTrace );
				DRDebug.LogError( error.Source );
			}
			return shot;
		}

		/// <summary>
		/// Maps the kind column to the subclass that reads that kind's extra columns. SpecialShot
		/// builds DRDataShotBreakableBullet, and both Field and ControllableField build
		/// DRDataShotField. Any other kind returns null.
		/// </summary>
		private static DRDataShot CreateInstance( long id, EShotType type )
		{
			DRDataShot shot	=	null;
			switch( type )
			{
				case EShotType.Normal:
					shot			=	new DRDataShotNormal( id );
					break;
				case EShotType.Laser:
					shot			=	new DRDataShotLaser( id );
					break;
				case EShotType.Explosive:
					shot			=	new DRDataShotExplosive( id );
					break;
				case EShotType.LockLaser:
					shot			=	new DRDataShotLockLaser( id );
					break;
				case EShotType.Option:
					shot			=	new DRDataShotOption( id );
					break;
				case EShotType.Field:
					shot			=	new DRDataShotField( id );
					break;
				case EShotType.Boomerang:
					shot			=	new DRDataShotBoomerang( id );
					break;
				case EShotType.HomingLaser:
					shot			=	new DRDataShotHomingLaser( id );
					break;
				case EShotType.BulletTime:
					shot			=	new DRDataShotBulletTime( id );
					break;
				case EShotType.Combo:
					shot			=	new DRDataShotCombo( id );
					break;
				case EShotType.DamageArea:
					shot			=	new DRDataShotDamageArea( id );
					break;
				case EShotType.SpecialShot:
					shot			=	new DRDataShotBreakableBullet( id );
					break;
				case EShotType.ContinuouslySlash:
					shot			=	new DRDataShotContinuouslySlash( id );
					break;
				
				case EShotType.Slash:
					shot			=	new DRDataShotSlash( id );
					break;
				case EShotType.ControllableField:
					shot			=	new DRDataShotField( id );
					break;

				case EShotType.ReflectionLaser:
					shot			=	new DRDataShotReflectionLaser( id );
					break;
				case EShotType.ReflectionHomingLaser:
					shot			=	new DRDataShotReflectionHomingLaser( id );
					break;

				case EShotType.ContinuityExplosive:
					shot			=	new DRDataShotContinuityExplosive( id );
					break;
			}
			return shot;
		}

	}
}
