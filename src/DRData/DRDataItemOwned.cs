/*
 * Loads one user_items row, holding an item ID and the amount held. When linked, the item ID is
 * resolved to a DRDataItem through the economy manager.
 */
namespace DRData {
    public class DRDataItemOwned : ADRDatabaseInitializedData {
        public DRDataItemOwned( long id ) : base( id ) {
            InitializeFromDB();
        }

        // Raw fields
        public int Amount { get; private set; }

        // Linked fields
        public DRDataItem Item { get; private set; }

        // Shortcuts

        // Custom fields
        // Temporary variables
        private long _rewardID;

        /// <summary>
        /// With no row, Amount and the stored item ID stay 0. An exception ends the load silently.
        /// </summary>
        public override void InitializeFromDB() {
            DRDatabaseManager dbmgr = DRDatabaseManager.Instance;

            // Load the data
            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT item_id , amount FROM user_items WHERE id = " );
                CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader   reader = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
                if ( reader.HasRows ) {
                    // Load in the data
                    reader.Read();
                    // Columns are read by fixed ordinal: 0 is item_id, stored in _rewardID, and 1
                    // is amount.
                    _rewardID = reader.GetInt64( 0 );
                    Amount = reader.GetInt32( 1 );
                }
                else {
                    // Problems?!
                }

                reader.Dispose();
            }
            catch ( System.Exception ex ) {
                ex = null;
                return;
            }
        }

        /// <summary>
        /// Item stays null until this runs after InitializeFromDB. Its value is whatever GetItem
        /// returns for the stored ID.
        /// </summary>
        public override void LinkDataReferences() {
            Item = DRDataManager.Instance.EconomyManager.GetItem( _rewardID );
        }
    }
}
