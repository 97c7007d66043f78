/*
 * Extends the common shot data for bullets that can be destroyed. Raw life and defense values,
 * each with two coefficients, are loaded as nullable fields, and GetBulletLife and
 * GetBulletDefense turn them into level-scaled numbers. A NULL fixed life marks the default
 * collision, and a fixed life of 0 marks an unbreakable bullet. LinkDataReferences resolves the
 * drop set id into a drop set, or OnDeathDropList does it lazily the first time it is read.
 */
namespace DRData
{
	using System;
	using System.Collections.Generic;
	using Mono.Data.Sqlite;

	
	public class DRDataShotBreakableBullet : DRDataShot
	{
		/// <summary>
		/// 弾の耐久値
		/// </summary>
		private int?		_bulletLifeFixed			=	null;	
		
		//当たり判定耐久力係数
		private	float?	_bulletLifeCoefficient1		=	null;
		/// <summary>
		/// The life fields stay null when their columns are NULL, and GetBulletLife returns 0
		/// unless all three are set.
		/// </summary>
		private	float?	_bulletLifeCoefficient2		=	null;
		//--------
		private int?	_bulletDefenseFixed			=	null;
		/// <summary>
		/// The defense fields stay null when their columns are NULL, and GetBulletDefense returns 0
		/// unless the fixed value and both coefficients are set.
		/// </summary>
		private float?	_bulletDefenseCoefficient1	=	null;
		private float?	_bulletDefenseCoefficient2	=	null;

		//撃破演出抽選IDの外部キー
		private long?	_deathDropSetID 				=	null;
		//--------
		private DRDataDropSet _onDeathDropSet	=	null;
		public DRDataShotBreakableBullet( long id ) : base(id)
		{

		}
		public EShotBreakableBullet EffectShot		{ get; protected set; }

		/// <summary>
		/// はかいできない弾
		/// </summary>
		public bool IsUnbreakable { 
			// True only when a fixed life is present and equals 0. A NULL fixed life counts as
			// breakable here.
			get
			{
				bool result	=	false;
				if( this._bulletLifeFixed != null )
				{
					if( this._bulletLifeFixed == 0 )
						result = true;
				}
				return result;
			}
		}

		/// <summary>
		/// 標準の当たり判定かどうか
		/// （攻撃と同じ判定か、攻撃に無い当たりひかどうか）
		/// </summary>
		public bool IsDefaultCollision{ 
			// True exactly when the fixed life column was NULL, so this and IsUnbreakable are
			// never both true.
			get
			{
				bool result	=	false;
				if( this._bulletLifeFixed == null )
					result = true;
				return result; 
			} 
		}

		/// <summary>
		/// 破壊されたときのドロップリスト
		/// </summary>
		public List<DRDataDrop>	OnDeathDropList
		{
			get
			{
				// Resolves the set on first access when a drop set id exists but
				// LinkDataReferences has not run yet. This also rebuilds the base resistance
				// values.
				if( this._onDeathDropSet == null && this._deathDropSetID != null )
				{
					LinkDataReferences();
				}
				// Returns null when there is no drop set id or the drop set is still unresolved
				// after linking.
				return this._onDeathDropSet == null ? null : this._onDeathDropSet.DropList;
			}
		}

		/// <summary>
		/// 弾の耐久値
		/// </summary>
		public int GetBulletLife( int enemyLevel )
		{
			int result	=	0;
			if( this._bulletLifeFixed != null && this._bulletLifeCoefficient1 != null && this._bulletLifeCoefficient2 != null)
			{
				// Life is fixed × coefficient1 + (level − 1) × fixed × coefficient2, truncated to
				// int. For example, fixed 100 with coefficients 1.5 and 0.5 at level 3 gives 150 +
				// 2 × 100 × 0.5 = 250.
				float? fixedValue		=	(int)this._bulletLifeFixed * _bulletLifeCoefficient1;
				float? valueAddition	=	(float?)(( enemyLevel - 1 ) * _bulletLifeFixed) * _bulletLifeCoefficient2;
				result	=	(int)( fixedValue + valueAddition );
			}
			return result;
		}
		/// <summary>
		/// 弾当たり判定防御力
		/// 値の範囲 = 0 ～ 160
		/// </summary>
		public int GetBulletDefense( int enemyLevel )
		{
			int result	=	0;
			if( this._bulletDefenseFixed != null && this._bulletDefenseCoefficient1 != null && this._bulletDefenseCoefficient2 != null)
			{
				// Defense is (fixed − 1) + coefficient1 + (level − 1) × coefficient2 × (fixed −
				// 1), truncated to int. For example, fixed 11 with coefficients 2 and 0.5 at level
				// 5 gives 10 + 2 + 4 × 0.5 × 10 = 32.
				float? firstValue	=	( this._bulletDefenseFixed - 1 ) + this._bulletDefenseCoefficient1;
				float? secondValue	=	( ( enemyLevel - 1 ) * this._bulletDefenseCoefficient2 ) * ( this._bulletDefenseFixed - 1 );
				result	=	(int)( firstValue + secondValue );
			}
			return result;
		}

		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager manager = DRDatabaseManager.Instance;
			int[]	optionValues = null;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot , bullet_life_fixed , bullet_life_coefficient_1 , bullet_life_coefficient_2 , " );
				this.CommandStatementBuilder.Append( "bullet_defense_fixed, bullet_defense_coefficient_1 , bullet_defense_coefficient_2 , drop_set_id " );
				this.CommandStatementBuilder.Append( "FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();

						// effect_shot is a comma-separated integer list. Its first entry becomes
						// EffectShot after the try block.
						optionValues				=	DRUtility.Data.StringCSVToIntArray( reader.GetString( columnIndex ) );
						++columnIndex;
						this._bulletLifeFixed		=   reader.IsDBNull( columnIndex ) ? (int?)null : reader.GetInt32( columnIndex );
						++columnIndex;
						this._bulletLifeCoefficient1	=	reader.IsDBNull( columnIndex ) ? (float?)null : DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ));
						++columnIndex;
						this._bulletLifeCoefficient2	=	reader.IsDBNull( columnIndex ) ? (float?)null : DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ));
						++columnIndex;
						this._bulletDefenseFixed		=	reader.IsDBNull( columnIndex ) ? (int?)null : reader.GetInt32( columnIndex );
						++columnIndex;
						this._bulletDefenseCoefficient1	=	reader.IsDBNull( columnIndex ) ? (float?)null : DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ));
						++columnIndex;
						this._bulletDefenseCoefficient2	=	reader.IsDBNull( columnIndex ) ? (float?)null : DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ));
						++columnIndex;
						this._deathDropSetID					=	reader.IsDBNull( columnIndex ) ? (long?)null : reader.GetInt64( columnIndex );
						++columnIndex;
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
			this.EffectShot				=	(EShotBreakableBullet)optionValues[0];
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			DRDataManager		dropManager = DRDataManager.Instance;
			DRDataUnitManager	unitManager	=	dropManager.UnitManager;
			// The id is looked up in the unit manager's drop sets, so those must be loaded before
			// this runs.
			this._onDeathDropSet				=	this._deathDropSetID == null ? null : unitManager.GetDropSet( this._deathDropSetID.Value );
		}

		#endregion
	}
}
