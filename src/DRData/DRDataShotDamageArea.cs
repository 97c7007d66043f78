/*
 * Adds damage-area columns to the common shot data, all read from the same shots row after the
 * base columns. These are two effects from the effect_shot list, how long the area's hit check
 * lasts, its hit size, and optional multi-hit settings.
 */
namespace DRData
{
	using System;
	using Mono.Data.Sqlite;
	

	public class DRDataShotDamageArea : DRDataShot
	{
		public DRDataShotDamageArea( long id ) : base( id )
		{

		}
		public EShotDamageAreaEffect EffectShot { get; protected set; }
		/// <summary>
		/// This uses the same enum type as EffectShot and takes the second entry of the effect_shot
		/// list.
		/// </summary>
		public EShotDamageAreaEffect EffectDamageArea { get; protected set; }
		/// <summary>
		/// 判定持続時間
		/// </summary>
		public float EffectiveTimeDamageArea { get; protected set; }
		/// <summary>
		/// 爆発当たり判定範囲
		/// </summary>
		public float CollisionSizeDamageArea { get; protected set; }
		/// <summary>
		/// マルチヒット属性があるかどうか。
		/// </summary>
		public bool IsMultihit { get; protected set; }
		/// <summary>
		/// マルチヒットの判定間隔 [単位：フレーム]
		/// </summary>
		public float MultihitInterval { get; protected set; }

		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager manager = DRDatabaseManager.Instance;
			// The list is filled inside the try block and split into EffectShot and
			// EffectDamageArea after it, so effect_shot must list at least two integers.
			int[]	optionValues = null;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot , hit_detect_laser_effective_time , blast_size , multi_hit , multi_hit_decision_time FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();

						optionValues						=	DRUtility.Data.StringCSVToIntArray( reader.GetString( columnIndex ) );
						++columnIndex;
						// The effective time comes from hit_detect_laser_effective_time and the
						// size from blast_size, and neither has a NULL fallback.
						this.EffectiveTimeDamageArea	=	DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ));
						++columnIndex;
						this.CollisionSizeDamageArea	=	DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ));
						++columnIndex;
						// When the columns are NULL, multi-hit defaults to false and its interval
						// to 0.
						this.IsMultihit		=	reader.IsDBNull( columnIndex ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.MultihitInterval	=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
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
			this.EffectShot		=	(EShotDamageAreaEffect)optionValues[0];
			this.EffectDamageArea	=	(EShotDamageAreaEffect)optionValues[1];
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
