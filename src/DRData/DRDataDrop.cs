/*
 * Holds one enemy drop definition, either read from the enemy_drop_items table by id or built
 * directly from values with an id of -1. The id constructor loads at once through
 * InitializeFromDB, which reads the row's columns in a fixed order and converts the stored value
 * according to the drop type.
 */
using System;
using Mono.Data.Sqlite;
using System.Data.Common;

namespace DRData
{
	public class DRDataDrop : ADRDatabaseInitializedData
	{
		#region Constructors

		public DRDataDrop( long id )
			: base( id )
		{
			InitializeFromDB();
		}

		/// <summary>
		/// Builds a drop purely in memory; no database query runs here.
		/// </summary>
		public DRDataDrop( int effectID , int obtainEffectID , EDropType type , EHomingType homingType , float amount , float homingRangeRate )
			: base( -1 )
		{
			EffectID = effectID;
			ObtainEffectID = obtainEffectID;
			Type = type;
			HomingType = homingType;
			Amount = amount;
			HomingRangeRate = homingRangeRate;
		}

		#endregion Constructors

		#region Public properties

		public int EffectID { get; protected set; }

		public int ObtainEffectID { get; protected set; }

		public EDropType Type { get; protected set; }

		public EHomingType HomingType { get; protected set; }

		public float Amount { get; protected set; }

		public float HomingRangeRate { get; protected set; }

		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Columns are read by position, so the reads below must follow the SELECT order. If no row
		/// matches or any read throws, the properties keep their defaults and nothing is reported.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT effect , get_effect , kind , homing_type , value , homing_range_rate " );
				CommandStatementBuilder.Append( "FROM enemy_drop_items WHERE id = " );
				CommandStatementBuilder.Append( ID );
				SqliteDataReader dbReader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
				if( dbReader.HasRows ) 
				{
					int cur = 0;
					dbReader.Read();

					EffectID = dbReader.GetInt32(cur); ++cur;
					ObtainEffectID = dbReader.GetInt32(cur); ++cur;
					Type = (EDropType)dbReader.GetInt32(cur); ++cur;
					HomingType = (EHomingType)dbReader.GetInt32(cur); ++cur;
					// The value column is held as a raw integer until Type is known, because its
					// meaning depends on the drop type.
					int valueDB = dbReader.GetInt32(cur); ++cur;
					// A NULL homing_range_rate falls back to 1; otherwise the stored integer is
					// converted with DBIntegerToFloat.
					HomingRangeRate = dbReader.IsDBNull( cur ) ? 1f : DRUtility.Data.DBIntegerToFloat( dbReader.GetInt32(cur) ); ++cur;

					// Gold, SpecialPoint and ComboShot take the integer unchanged, while Skill and
					// Health convert it with DBIntegerToFloat. Any other type leaves Amount at its
					// default of 0.
					switch( Type )
					{
					case EDropType.Gold:
					case EDropType.SpecialPoint:
					case EDropType.ComboShot:
						Amount = valueDB;
						break;

					case EDropType.Skill:
					case EDropType.Health:
						Amount = DRUtility.Data.DBIntegerToFloat( valueDB );
						break;
					}

					dbReader.Dispose();
				}
				else
				{
				}
			}
			catch( Exception )
			{
			}
		}

		public override void LinkDataReferences()
		{

		}

		#endregion Public methods
	}
}
