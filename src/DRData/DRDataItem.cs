/*
 * Loads an item's name, body text and icon number from the items table, builds its icon texture
 * path, and sets its type from its own ID.
 */
using System.Text;

namespace DRData {
    public class DRDataItem : ADRDatabaseInitializedData {
        public DRDataItem( long id ) : base( id ) {
            InitializeFromDB();
        }

		// Raw fields
		public string Name						{ get; private set; }
		public string Description				{ get; private set; }
		public EItemType Type					{ get; private set; }
		public int IconID						{ get; private set; }
		
		// Shortcuts
		private StringBuilder _imageIconPath;
		/// <summary>
		/// Cached on first read; IconID 5 gives texture/item/tex_item_0005.bin.
		/// </summary>
		public StringBuilder ImageIconPath {
			get {
				if(_imageIconPath == null) {
					_imageIconPath = new StringBuilder();
					_imageIconPath.Append("texture/item/tex_item_");
					_imageIconPath.Append(IconID.ToString("D4"));
					_imageIconPath.Append(".bin");
				}
				return _imageIconPath;
			}
		}
		
		public override void InitializeFromDB() {
			DRDatabaseManager dbmgr = DRDatabaseManager.Instance;
			
			// Load the data
			try {
		    	CommandStatementBuilder.Length = 0;
		    	CommandStatementBuilder.Append("SELECT name , body , icon_id FROM items WHERE id = ");
				CommandStatementBuilder.Append( ID );
				Mono.Data.Sqlite.SqliteDataReader reader = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
				if( reader.HasRows ) {
					int index = 0;
					
					// Load in the data
					reader.Read();
					Name = reader.GetString( index );
					index++;
					// The body column supplies Description.
					Description = reader.GetString( index );
					index++;
					IconID = reader.GetInt32( index );
					index++;
				}
				else {
					// Problems?!
				}
				reader.Dispose();
			}
			catch( System.Exception ex ) {
				ex = null;
			}
			// This sits outside the try, so it runs even when the query fails. The item type is
			// the row ID cast to EItemType, so ID 3 becomes enum value 3.
			Type = ( EItemType )( int )ID;
		}
		
		public override void LinkDataReferences() {}
	}
}
