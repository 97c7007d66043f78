/*
 * Adds one value to the common shot data: the slow-down factor, taken from the
 * attenuation_magnification column of the same shots row.
 */
using System;
using Mono.Data.Sqlite;


namespace DRData
{
	public class DRDataShotBulletTime : DRDataShot
	{
		public DRDataShotBulletTime( long id ) : base( id )
		{
			
		}
		public float	SlowDown		{ get; protected set; }

		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT attenuation_magnification ");
				this.CommandStatementBuilder.Append( "FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						reader.Read();
						// The value is converted with DBIntegerToFloat and has no NULL fallback.
						// When no row matches, SlowDown stays 0.
						this.SlowDown		=	DRUtility.Data.DBIntegerToFloat ( reader.GetInt32( 0 ) );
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
		public override void LinkDataReferences()
		{
			// There is nothing extra to link beyond the base resistance values.
			base.LinkDataReferences();
		}

		#endregion
	}
}
