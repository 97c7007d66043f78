/*
 * Loads one fragment-soul exchange reward by ID: its definition from
 * fragment_soul_exchange_rewards and the player's progress from
 * user_fragment_soul_exchange_rewards, both read in the constructor through InitializeFromDB.
 * LinkDataReferences, run afterwards, turns the stored TimeConditionSetID and RewardSetID into
 * objects from the data manager. The holding and end-date properties then test that linked time
 * condition set against server time. Until linking runs, or when no set is linked, the reward
 * counts as always holding.
 */
namespace DRData {
    public class DRDataFragmentSoulExchangeReward : ADRDatabaseInitializedData {
        public DRDataFragmentSoulExchangeReward( long id )        : base( id ) {
            InitializeFromDB();
        }
        
        public EExchangeType  ExchangeType           { get; private set; }
        public int              Priority               { get; private set; }
        public long             RewardSetID            { get; private set; }
        public long             TimeConditionSetID     { get; private set; }
        public int              BannerID               { get; private set; }
        public int              ConsumeFragmentSoul    { get; private set; }
        public int?             MaxExchangeCount       { get; private set; }
        public int              ExchangeCount          { get; private set; }
        public int              TotalConsumeFragmentSoul { get; private set; }

        public DRDataTimeConditionGroupSet TimeConditionGroupSet   { get; private set; }

        public DRDataRewardSet RewardSet { get; private set; }
        
        /// <summary>
        /// Builds a new path on every read. D4 pads the banner number to at least four digits, so
        /// BannerID 7 gives texture/gacha_soul_image/tex_gacha_soul_0007.bin.
        /// </summary>
        public System.Text.StringBuilder ImageBannerPath {
            get {
                var sb = new System.Text.StringBuilder();
                sb.Append( "texture/gacha_soul_image/tex_gacha_soul_" );
                sb.Append( BannerID.ToString( "D4" ) );
                sb.Append( ".bin" );
                return sb;
            }
        }

        public override void InitializeFromDB() {
        DRDatabaseManager        dbmgr   = DRDatabaseManager.Instance;

        // Zeroed first because the progress query below finds no row for a reward the player has
        // never exchanged, and in that case these stay 0.
        ExchangeCount             = 0;
        TotalConsumeFragmentSoul  = 0;
        // Load the data
        try {
            // Clearing the shared builder stops text from an earlier query from being prefixed to
            // this one.
            CommandStatementBuilder.Length  = 0;
            CommandStatementBuilder.Append( "SELECT exchange_type , priority , reward_set_id , time_condition_set_id " );
            CommandStatementBuilder.Append( ", banner_id , consume_fragment_soul , max_exchange_count " );
            CommandStatementBuilder.Append( "FROM fragment_soul_exchange_rewards " );
            CommandStatementBuilder.Append( "WHERE id = " ).Append( ID );

            Mono.Data.Sqlite.SqliteDataReader   reader      = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
            if ( reader.HasRows ) {

                var index = 0;
                reader.Read();

                // Columns are read by position, so the read order must match the SELECT list
                // above.
                ExchangeType            = (EExchangeType)reader.GetInt32( index++ );
                Priority                = reader.GetInt32( index++ );
                RewardSetID             = reader.GetInt64( index++ );
                TimeConditionSetID      = reader.GetInt64( index++ );
                BannerID                = reader.GetInt32( index++ );
                ConsumeFragmentSoul     = reader.GetInt32( index++ );
                // A NULL max_exchange_count stays null instead of becoming 0, which keeps "no
                // value" apart from a zero limit.
                MaxExchangeCount        = ( reader.IsDBNull( index ) ) ? ( (int?)null ) : ( reader.GetInt32( index++ ) );
            }

            reader.Dispose();


            // The second query reads the player's own totals for this reward. It is keyed by
            // fragment_soul_exchange_reward_id, not by id.
            CommandStatementBuilder.Length  = 0;
            CommandStatementBuilder.Append( "SELECT exchange_count , total_consume_fragment_soul " );
            CommandStatementBuilder.Append( "FROM user_fragment_soul_exchange_rewards " );
            CommandStatementBuilder.Append( "WHERE fragment_soul_exchange_reward_id = " ).Append( ID );

            reader  = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
            if ( reader.HasRows ) {

                var index = 0;
                reader.Read();

                ExchangeCount               = reader.GetInt32( index++ );
                TotalConsumeFragmentSoul    = reader.GetInt32( index++ );
            }

            reader.Dispose();
        }
        catch ( System.Exception ) {
        }
    }

        /// <summary>
        /// Needs the IDs loaded by InitializeFromDB. The linked objects are whatever the misc and
        /// economy managers return for those IDs.
        /// </summary>
        public override void LinkDataReferences() {
        base.LinkDataReferences();
        
        // Link DataReferences
        TimeConditionGroupSet			= DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet( TimeConditionSetID );
        RewardSet						= DRDataManager.Instance.EconomyManager.GetRewardSet( RewardSetID );
        }
        
        /// <summary>
        /// Short-circuits on IsAlwaysHolding, so IsConditionMet is only called when a time
        /// condition set is linked.
        /// </summary>
        public bool IsHolding { get { return ( ( IsAlwaysHolding ) || ( TimeConditionGroupSet.IsConditionMet( DRServerTime.Time ) ) ); } }

        public bool IsAlwaysHolding { get { return ( TimeConditionGroupSet == null ); } }
        /// <summary>
        /// With no linked set this returns DateTime.MinValue. Otherwise it asks the set for its End
        /// boundary at the current server time and unwraps the nullable result with Value.
        /// </summary>
        public System.DateTime EndDateTime { get {
            return ( TimeConditionGroupSet != null ) ? TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time,
                DRDataTimeCondition.EPeriodBoundaryType.End ).Value : System.DateTime.MinValue;
        } }

        /// <summary>
        /// Like IsHolding, a missing time condition set counts as always holding.
        /// </summary>
        public bool IsActive( System.DateTime time ) { return ( ( IsAlwaysHolding ) || ( TimeConditionGroupSet.IsConditionMet( time ) ) ); }
    }
}
