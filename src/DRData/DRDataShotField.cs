/*
 * Adds field columns to the common shot data and serves both the Field and ControllableField
 * kinds. It reads the first effect_shot entry, the field type, a recovery fall rate, three
 * absorption factors and per-attribute flags for enemy shots. RecoverFixedValue reuses the base
 * Damage instead of a column of its own.
 */
using System;
using Mono.Data.Sqlite;


namespace DRData
{
	public class DRDataShotField : DRDataShot
	{
		private long		_gunSetID;
		public DRDataShotField( long id ) : base( id )
		{
			
		}
		public EShotFieldEffect	Effect { get; protected set; }
		public EFieldType FieldType { get; protected set; }
		/// <summary>
		/// The three absorption values are filled from conversion_magnification_small, _midium and
		/// _large, in that order.
		/// </summary>
		public float AbsorptionSmall { get; protected set; }
		public float AbsorptionMedium { get; protected set; }
		public float AbsorptionLarge { get; protected set; }
		/// <summary>
		/// This is read from attenuation_magnification, the same column the bullet-time shot uses
		/// for SlowDown.
		/// </summary>
		public float RecoverFallRate { get; private set; }
		/// <summary>
		/// 固定値
		/// </summary>
		public float RecoverFixedValue { get { return this.Damage; } }

		/// <summary>
		/// Null when target_enemy_shot_attribute is NULL, otherwise parsed from a list string by
		/// BoolListStringToArray.
		/// </summary>
		public bool[] TargetEnemyShotAttributeFlags { get; private set; }

		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot , field_type , attenuation_magnification , conversion_magnification_small , ");
				this.CommandStatementBuilder.Append( "conversion_magnification_midium , conversion_magnification_large , target_enemy_shot_attribute ");
				this.CommandStatementBuilder.Append( "FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();
						
						// Parsed with IntListStringToArray, and only index 0 is kept.
						this.Effect					=	(EShotFieldEffect) DRUtility.Data.IntListStringToArray( reader.GetString(columnIndex ) )[0];
						++columnIndex;
						this.FieldType		=	(EFieldType)reader.GetInt32( columnIndex );
						++columnIndex;
						// Only the fall rate and the flag list have NULL fallbacks. The field type
						// and the three absorption values are read directly.
						this.RecoverFallRate	=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.AbsorptionSmall	=	DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.AbsorptionMedium	=	DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.AbsorptionLarge	=	DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.TargetEnemyShotAttributeFlags	=	reader.IsDBNull( columnIndex ) ? null : DRUtility.Data.BoolListStringToArray( reader.GetString( columnIndex ) );
						++columnIndex;
					}else
					{
						
					}
				}
			}
			catch( Exception error )
			{
				DRDebug.LogError("Exceptionが発生しました。");
				DRDebug.LogError( error.Message );
				DRDebug.LogError( error.StackTrace );
				DRDebug.LogError( error.Source );
			}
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
