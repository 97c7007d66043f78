/*
 * Adds boomerang columns to the common shot data, read from the same shots row after the base
 * columns. These are the first value of the effect_shot list, a float range, a multi-hit flag and
 * the interval between hits.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotBoomerang : DRDataShot
	{

		public DRDataShotBoomerang( long id ) : base( id )
		{
			
		}
		public EShotBoomerangEffect Effect { get; protected set; }
		public float Range	{ get; protected set; }
		public bool IsMultihit { get; protected set; }
		public float MultihitInterval { get; protected set; }

		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot , range , multi_hit , multi_hit_decision_time FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();
						// effect_shot holds a comma-separated integer list, and only its first
						// entry is used. It is read without a NULL check, unlike the columns after
						// it, which default to 0 or false.
						this.Effect = (EShotBoomerangEffect)DRUtility.Data.StringCSVToIntArray( reader.GetString( columnIndex ) )[0];
						++columnIndex;
						this.Range = reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32( columnIndex ));
						++columnIndex;
						this.IsMultihit = reader.IsDBNull( columnIndex ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( columnIndex ) );
						++columnIndex;
						this.MultihitInterval = reader.IsDBNull( columnIndex ) ? 0 : DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ) );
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
		/// There is nothing extra to link, so only the base resistance values are resolved.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

		#endregion
	}
}
