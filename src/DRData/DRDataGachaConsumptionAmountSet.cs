/*
 * Loads a gacha consumption-amount set in two stages. InitializeFromDB reads the set's own row,
 * then the IDs of every gacha_consumption_amounts row that points at this set. LinkDataReferences,
 * run afterwards, resolves those IDs to DRDataGachaConsumptionAmount objects through the economy
 * manager and records the highest trial number among them. The private ID list is the state
 * carried from the first call to the second.
 */
using System.Collections.Generic;

namespace DRData {
    public class DRDataGachaConsumptionAmountSet : ADRDatabaseInitializedData {
        public DRDataGachaConsumptionAmountSet( long id ) : base( id ) {
            // Created before InitializeFromDB, so the list exists even if linking never runs and
            // LinkDataReferences can always clear it.
            ConsumptionAmountList = new List<DRDataGachaConsumptionAmount>();

            InitializeFromDB();
        }

        // Raw fields
        public long GachaID { get; private set; }
        public int DrawCount { get; private set; }
        public EGachaConsumptionAmountConsumeType ConsumeType { get; private set; }
        public EGachaConsumptionAmountLoopType LoopType { get; private set; }

        // Linked fields
        private List<long> _gachaConsumptionAmountIDList = new List<long>();

        public List<DRDataGachaConsumptionAmount> ConsumptionAmountList { get; private set; }

        /// <summary>
        /// The largest NumberOfTrials among the linked amounts. It is 0 until LinkDataReferences
        /// runs, or when no amount resolves.
        /// </summary>
        public int TrialNumberMax { get; private set; }

        public bool IsDailyReset { get; private set; }

        public override void InitializeFromDB() {
            DRDatabaseManager       dbmgr = DRDatabaseManager.Instance;

            // Load the data
            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT gacha_id , consumption_type , draw_count , loop_type , daily_reset " );
                CommandStatementBuilder.Append( "FROM gacha_consumption_amount_sets WHERE id = " );
                CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader   reader      = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
                if ( reader.HasRows ) {
                    int             index       = 0;

                    // Load in the data
                    reader.Read();
                    // consumption_type comes before draw_count in the SELECT, so ConsumeType is
                    // read before DrawCount.
                    GachaID             = reader.GetInt64( index );
                    index++;
                    ConsumeType         = (EGachaConsumptionAmountConsumeType)reader.GetInt32( index );
                    index++;
                    DrawCount           = reader.GetInt32( index );
                    index++;
                    LoopType            = (EGachaConsumptionAmountLoopType)reader.GetInt32( index );
                    index++;
                    // A NULL daily_reset means no daily reset. Otherwise the integer is converted
                    // with DBIntegerToBool.
                    IsDailyReset        = ( reader.IsDBNull( index ) ) ? ( false ) : ( DRUtility.Data.DBIntegerToBool( reader.GetInt32( index ) ) );
                    index++;
                }
                else {
                    DRDataDebug.LogWarning( string.Format(
                        "could not load DRDataGachaConsumptionAmountSet data from database for id=[{0}]", ID ) );
                }

                reader.Dispose();

                // Load Links
                _gachaConsumptionAmountIDList.Clear();
                // This query runs after the ID list has been cleared, so a reload replaces the IDs
                // instead of appending duplicates. An empty result only logs a warning.
                reader = dbmgr.ExecuteQuery( "SELECT id FROM gacha_consumption_amounts WHERE gacha_consumption_amount_set_id = " + ID );
                if ( reader.HasRows ) {

                    while ( reader.Read() ) {
                        _gachaConsumptionAmountIDList.Add( reader.GetInt64( 0 ) );
                    }
                }
                else {
                    DRDataDebug.LogWarning( string.Format(
                        "could not load _gachaConsumptionAmountIDList data from database for gacha_consumption_amount_set_id=[{0}]", ID ) );
                }

                reader.Dispose();
            }
            catch ( System.Exception ex ) {
                DRDataDebug.LogError( "Exception caught: " + ex );
                return;
            }
        }

        /// <summary>
        /// Clears and rebuilds ConsumptionAmountList on each call, so relinking does not duplicate
        /// entries.
        /// </summary>
        public override void LinkDataReferences() {
            DRDataEconomyManager        emgr = DRDataManager.Instance.EconomyManager;

            // Link ConsumptionAmountList
            ConsumptionAmountList.Clear();

            // Example: amounts with NumberOfTrials 1, 3 and 2 leave maxTrialNum at 3. IDs for
            // which the manager returns null are skipped and do not count.
            int                 maxTrialNum = 0;
            foreach ( long id in _gachaConsumptionAmountIDList ) {
                var dataGCAmount = emgr.GetGachaConsumptionAmount( id );
                if ( dataGCAmount != null ) {
                    ConsumptionAmountList.Add( dataGCAmount );

                    if ( maxTrialNum < dataGCAmount.NumberOfTrials ) {
                        maxTrialNum = dataGCAmount.NumberOfTrials;
                    }
                }
            }
            TrialNumberMax = maxTrialNum;
        }
    }
}
