/*
 * A message with a description, date range and platform, read from the messages table by id as
 * soon as it is constructed. InitializeFromDB turns the start_at and end_at strings into a
 * DRDataTimeConditionDateRange and the platform code into an EPlatformType. If no row matches or
 * any read throws, the properties stay unset and no error surfaces.
 */
using System;
using Mono.Data.Sqlite;
using System.Data.Common;

namespace DRData
{
	public class DRDataMessage : ADRDatabaseInitializedData
	{
		#region Constructors

		public DRDataMessage( long id )
			: base( id )
		{
			InitializeFromDB();
		}

		#endregion Constructors

		#region Public properties

		public string Description { protected set; get; }
		public DRDataTimeConditionDateRange DateRange { get; protected set; }
		public EPlatformType PlatformType { get; protected set; } 
		#endregion Public properties

		#region Overrides

		/// <summary>
		/// The reads are positional and must match the SELECT column order.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT description , start_at , end_at , platform_type " );
				CommandStatementBuilder.Append( "FROM messages WHERE id = " );
				CommandStatementBuilder.Append( ID );
				SqliteDataReader dbReader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
				if( dbReader.HasRows ) 
				{
					dbReader.Read();
					
					int cur = 0;
					Description = dbReader.GetString(cur); ++cur;
					DateTime startAt = DRUtility.Data.StringToDateTime( dbReader.GetString(cur) ); ++cur;
					DateTime endAt = DRUtility.Data.StringToDateTime( dbReader.GetString(cur) ); ++cur;
					string platformCode = dbReader.GetString(cur); ++cur;

					DateRange = new DRDataTimeConditionDateRange( startAt, endAt );
					PlatformType = DRUtility.Data.PlatformTypeFromString( platformCode );
				}
				else
				{
				}
				// This also runs when no row matched, but it is skipped if an earlier line throws.
				dbReader.Dispose();
			}
			catch( Exception )
			{
			}
		}

		public override void LinkDataReferences()
		{
			//nothing todo
		}

		#endregion Overrides
	}
}
