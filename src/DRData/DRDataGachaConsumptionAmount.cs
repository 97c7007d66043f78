/*
 * Loads one gacha_consumption_amounts row: the owning set's ID, a trial number and the amount
 * consumed. DRDataGachaConsumptionAmountSet collects these rows by set ID and takes the largest
 * NumberOfTrials as its TrialNumberMax.
 */
namespace DRData {
    public class DRDataGachaConsumptionAmount : ADRDatabaseInitializedData {
        public DRDataGachaConsumptionAmount( long id ) : base( id ) {
            InitializeFromDB();
        }

        // Raw fields
        public long GachaConsumptionAmountSetID { get; private set; }
        public int NumberOfTrials { get; private set; }
        public int ConsumptionAmount { get; private set; }

        /// <summary>
        /// A missing row is logged as a warning and leaves all three properties at 0. An exception
        /// is logged as an error and ends the load.
        /// </summary>
        public override void InitializeFromDB() {
            DRDatabaseManager       dbmgr = DRDatabaseManager.Instance;

            // Load the data
            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT gacha_consumption_amount_set_id , number_of_trials , consumption_amount " );
                CommandStatementBuilder.Append( "FROM gacha_consumption_amounts WHERE id = " );
                CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader   reader = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
                if ( reader.HasRows ) {
                    int index = 0;

                    // Load in the data
                    reader.Read();
                    // Values are read by position in SELECT order: the set ID as a 64-bit integer,
                    // then two 32-bit values.
                    GachaConsumptionAmountSetID = reader.GetInt64( index );
                    index++;
                    NumberOfTrials = reader.GetInt32( index );
                    index++;
                    ConsumptionAmount = reader.GetInt32( index );
                    index++;
                }
                else {
                    DRDataDebug.LogWarning( string.Format( "could not load DRDataGachaConsumptionAmount data from database for id=[{0}]",
                        ID ) );
                }

                reader.Dispose();
            }
            catch ( System.Exception ex ) {
                DRDataDebug.LogError( "Exception caught: " + ex );
                return;
            }
        }

        /// <summary>
        /// There are no references to resolve here; the set links these objects, not the other way
        /// round.
        /// </summary>
        public override void LinkDataReferences() {}
    }
}
