/*
 * Loads a user_tickets row by ID into an owned amount and a ticket ID. LinkDataReferences then
 * resolves that ID to a DRDataTicket through the economy manager. When no row matches or the query
 * throws, Amount and the ticket ID stay zero, and the zero ID is still passed to GetTicket.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataTicketOwned : ADRDatabaseInitializedData
	{
		public DRDataTicketOwned( long id ) : base( id )
		{
			this.InitializeFromDB();
		}


		public DRDataTicket Ticket { get; private set; }
		public int Amount { get; private set; }

		
		public override void InitializeFromDB()
		{
			var instance = DRDatabaseManager.Instance;

			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT ticket_id , amount FROM user_tickets WHERE id = " );
				this.CommandStatementBuilder.Append( this.ID );
				SqliteDataReader reader = instance.ExecuteQuery( this.CommandStatementBuilder.ToString() );

				if ( reader.HasRows )
				{
					reader.Read();

					this._ticketID = reader.GetInt64( 0 );
					this.Amount = reader.GetInt32( 1 );
				}
				reader.Dispose();
			}
			catch ( Exception )
			{
			}
		}


		public override void LinkDataReferences()
		{
			this.Ticket = DRDataManager.Instance.EconomyManager.GetTicket( this._ticketID );
		}


		long _ticketID;
	}
	/* EOF */
}
