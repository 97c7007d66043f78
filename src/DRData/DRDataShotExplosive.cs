/*
 * Adds explosive columns to the common shot data, read from the same shots row after the base
 * columns. These are one effect for the shot and another for its explosion, the blast hit size,
 * and a guard-ignoring flag.
 */
using System;
using Mono.Data.Sqlite;


namespace DRData
{
	public class DRDataShotExplosive : DRDataShot
	{
		public DRDataShotExplosive( long id ) : base( id )
		{
			
		}
		
		public EShotExplosiveEffect EffectShot		{ get; protected set; }
		public EShotExplosiveEffect EffectExplosion	{ get; protected set; }
		public float	CollisionSizeExplosion { get; protected set; }
		/// <summary>
		/// ガード貫通
		/// </summary>
		public bool	IsDefenseIgnoring { get; protected set; }
		#region ADRDatabaseInitializedData

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager manager = DRDatabaseManager.Instance;
			// The effect_shot list is parsed in the try block. Its first entry becomes EffectShot
			// and its second EffectExplosion, so it must hold at least two integers.
			int[]	optionValues = null;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT effect_shot , blast_size , anti_guard FROM shots WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				using( SqliteDataReader reader = manager.ExecuteQuery( this.CommandStatementBuilder.ToString() ) )
				{
					if ( reader.HasRows == true )
					{
						int columnIndex = 0;
						reader.Read();

						optionValues					=	DRUtility.Data.StringCSVToIntArray( reader.GetString( columnIndex ) );
						++columnIndex;
						// blast_size and anti_guard have no NULL fallback.
						this.CollisionSizeExplosion  = DRUtility.Data.DBIntegerToFloat( reader.GetInt32( columnIndex ));
						++columnIndex;
						this.IsDefenseIgnoring			=	DRUtility.Data.DBIntegerToBool( reader.GetInt32( columnIndex ) );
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
			this.EffectShot		=	(EShotExplosiveEffect)optionValues[0];
			this.EffectExplosion	=	(EShotExplosiveEffect)optionValues[1];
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
