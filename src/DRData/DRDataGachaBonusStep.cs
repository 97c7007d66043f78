/*
 * Reads one row of gacha_bonus_steps by ID: a step count, a loop interval and a display name.
 * DRDataGachaTable.GetBonusName matches these against a draw step.
 */
namespace DRData {
    public class DRDataGachaBonusStep : ADRDatabaseInitializedData {
        public DRDataGachaBonusStep( long id ) : base( id ) {
            InitializeFromDB();
        }

        // Raw fields
        public int Count { get; private set; }
        public int LoopCount { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// With no matching row the properties keep their defaults: 0, 0 and a null Name. An
        /// exception is swallowed and the method simply returns.
        /// </summary>
        public override void InitializeFromDB() {
            DRDatabaseManager dbmgr = DRDatabaseManager.Instance;

            // Load the data
            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT count , loop_count , name FROM gacha_bonus_steps WHERE id = " );
                CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader   reader = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
                if ( reader.HasRows ) {

                    int             index       = 0;

                    // Load in the data
                    reader.Read();
                    Count       = reader.GetInt32( index );
                    index++;
                    LoopCount   = reader.GetInt32( index );
                    index++;
                    Name        = reader.GetString( index );
                    index++;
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
        /// There is nothing to link, because the row holds no references to other records.
        /// </summary>
        public override void LinkDataReferences() {}
    }
}
