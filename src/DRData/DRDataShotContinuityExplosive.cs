/*
 * Adds chained-explosion columns to the common shot data, all from the same shots row. These are
 * the effect from the effect_shot list, the blast hit size and a guard-ignoring flag. They also
 * include the start offset, the range and the interval of the repeated blasts.
 */
namespace DRData
{
	using System;
	using Mono.Data.Sqlite;
	

	public class DRDataShotContinuityExplosive : DRDataShot
	{
		public DRDataShotContinuityExplosive( long id ) : base( id )
		{

		}
		/// <summary>
		/// 効果
		/// </summary>
		public EShotContinuityExplosive EffectShot { get; protected set; }
		/// <summary>
		/// 爆発当たり判定範囲
		/// </summary>
		public float CollisionSizeExplosion { get; protected set; }
		/// <summary>
		/// ガード貫通
		/// </summary>
		public bool IsDefenseIgnoring { get; protected set; }

		/// <summary>
		/// 爆炎開始範囲（ずれ）
		/// </summary>
		public float ExplosionStartRange { get; protected set; }
		/// <summary>
		/// 爆炎範囲
		/// </summary>
		public float ExplosionRange { get; protected set; }
		/// <summary>
		/// 爆炎発生 間隔
		/// </summary>
		public float ExplosionInterval { get; protected set; }
		

		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			// Holds the parsed effect_shot list outside the try block, and its first entry becomes
			// EffectShot once the query is done.
			int[]	optionValues = null;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot , blast_size , anti_guard , " );
				// The SELECT order must match the columnIndex steps below: effect, size, guard,
				// then start range, range and interval.
				this.CommandStatementBuilder.Append( "blast_start_range , blast_range , blast_interval FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();

						optionValues					=	DRUtility.Data.StringCSVToIntArray( reader.GetString( columnIndex ) );
						++columnIndex;
						// blast_size and anti_guard have no NULL fallback, while the three blast_
						// columns below default to 0 when NULL.
						this.CollisionSizeExplosion		=	DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ));
						++columnIndex;
						this.IsDefenseIgnoring				=	DRUtility.Data.DBIntegerToBool( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.ExplosionStartRange		=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32( columnIndex ));
						++columnIndex;
						this.ExplosionRange				=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32( columnIndex ));
						++columnIndex;
						this.ExplosionInterval			=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32( columnIndex ));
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
			// Only the first entry of the effect list is used.
			this.EffectShot		=	(EShotContinuityExplosive)optionValues[0];
		}
		/// <summary>
		/// Only the base resistance values are linked.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

		#endregion
	}
}
