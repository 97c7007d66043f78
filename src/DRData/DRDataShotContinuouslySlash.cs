/*
 * Adds repeated-slash columns to the common shot data. These are the first effect_shot entry, a
 * range, guard-ignoring and piercing flags, and a hit count with the interval between hits.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotContinuouslySlash : DRDataShot
	{
		public DRDataShotContinuouslySlash( long id ) : base( id )
		{
			
		}
		public EShotContinuouslySlash	Effect { get; protected set; }
		public float	Range	{ get; protected set; }
		public bool IsPenetrating	{ get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }
		public int MultihitCount { get; protected set; }
		public float MultihitInterval { get; protected set; }

		#region ADRDatabaseInitializedData
		
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				// anti_guard comes before armor_piercing, and the reads below follow that order.
				// The first becomes IsDefenseIgnoring and the second IsPenetrating, so reordering
				// either list swaps the flags.
				this.CommandStatementBuilder.Append( "SELECT effect_shot , range , anti_guard , armor_piercing , multi_hit_count , multi_hit_decision_time ");
				this.CommandStatementBuilder.Append( "FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();
						
						// Only index 0 of the comma-separated effect list is kept.
						this.Effect				=	(EShotContinuouslySlash)DRUtility.Data.StringCSVToIntArray( reader.GetString( columnIndex ) )[0];
						++columnIndex;
						this.Range			=	reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.IsDefenseIgnoring	=	DRUtility.Data.DBIntegerToBool(reader.GetInt32( columnIndex ));
						++columnIndex;
						this.IsPenetrating	=	DRUtility.Data.DBIntegerToBool(reader.GetInt32( columnIndex ));
						++columnIndex;
						// The count and the interval default to 0 when NULL, while the two flags
						// above have no NULL fallback.
						this.MultihitCount		=	reader.IsDBNull( columnIndex ) ? 0 : reader.GetInt32( columnIndex );
						++columnIndex;
						this.MultihitInterval	=	reader.IsDBNull( columnIndex ) ? 0 :DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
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
