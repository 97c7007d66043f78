/*
 * Adds the combo effect to the common shot data, taken from the first entry of the effect_shot
 * list in the same shots row.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotCombo : DRDataShot
	{
		public DRDataShotCombo( long id ) : base( id )
		{
			
		}
		public EComboShotEffect	Effect { get; protected set; }
		#region ADRDatabaseInitializedData
		
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						reader.Read();
						// This is parsed with IntListStringToArray, not the StringCSVToIntArray
						// used by most other shot kinds, and only index 0 is kept.
						this.Effect					=	(EComboShotEffect)DRUtility.Data.IntListStringToArray( reader.GetString( 0 ) )[0];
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
