/*
 * Loads a tickets row by ID into a name, a description, an icon ID and an optional expiry, and
 * takes the ticket type from the ID itself. ImageIconPath builds a path from the icon ID on first
 * access and caches it. IsValid and ExpiryNonNullable treat a missing expiry as having no limit.
 */
using System;
using Mono.Data.Sqlite;
using System.Text;

namespace DRData
{
	public class DRDataTicket : ADRDatabaseInitializedData
	{
		public DRDataTicket( long id ) : base( id )
		{
			this.InitializeFromDB();
		}


		public string Name { get; private set; }
		public string Description { get; private set; }
		public ETicketType Type { get; private set; }
		public int IconID { get; private set; }
		public StringBuilder ImageIconPath
		{
			get
			{
				if ( null == this._imageIconPath )
				{
					this._imageIconPath = new StringBuilder();
					this._imageIconPath.Append( "texture/item/tex_item_" );
					// D4 pads to four digits, so IconID 7 gives texture/item/tex_item_0007.bin;
					// the same builder instance is returned on every call, so a caller that edits
					// it changes the cached path.
					this._imageIconPath.Append( this.IconID.ToString( "D4" ) );
					this._imageIconPath.Append( ".bin" );
				}
				return this._imageIconPath;
			}
		}

		public DateTime? Expiry { get; private set; }
		public DateTime ExpiryNonNullable
		{
			// A null expiry is replaced by a fixed far-future date so callers can compare without
			// a null check.
			get { return ( this.Expiry != null ) ? ( DateTime )this.Expiry : new DateTime( 2100, 1, 1 ); }
		}


		//
		// 方法
		//
		public bool IsValid( DateTime dateTime )
		{
			if ( null == this.Expiry )
			{
				return true;
			}

			// The comparison is strict, so a ticket is already invalid at its exact expiry time.
			return dateTime < this.Expiry;
		}


		public override void InitializeFromDB()
		{
			var instance = DRDatabaseManager.Instance;

			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT name , body , icon_id , expired_at FROM tickets WHERE id = ");
				this.CommandStatementBuilder.Append( this.ID );
				SqliteDataReader reader = instance.ExecuteQuery( this.CommandStatementBuilder.ToString() );

				if ( reader.HasRows )
				{
					var index = 0;

					reader.Read();

					this.Name = reader.GetString( index );
					++index;

					this.Description = reader.GetString( index );
					++index;

					this.IconID = reader.GetInt32( index );
					++index;

					// A NULL expired_at leaves Expiry null, meaning the ticket never expires.
					this.Expiry = ( reader.IsDBNull( index ) )
						? ( DateTime? )null
						: ( DateTime? )DRUtility.Data.StringToDateTime( reader.GetString( index ) );
					++index;
				}

				reader.Dispose();
			}
			catch ( Exception )
			{
			}

			// This runs outside the try, so Type is set even when the query fails or finds no row;
			// each ticket ID maps directly onto an ETicketType value.
			this.Type = ( ETicketType )( int )ID;
		}


		public override void LinkDataReferences()
		{
		}


		private StringBuilder _imageIconPath;
	}
	/* EOF */
}
