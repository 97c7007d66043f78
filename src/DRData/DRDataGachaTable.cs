/*
 * Loads one gacha definition from the gachas table, plus the IDs of its featured units, specific
 * gachas, consumption-amount sets and bonus steps from their own tables. LinkDataReferences, run
 * after loading, resolves those IDs to objects through the economy manager and builds the per-draw
 * costs from the stored consume values. The remaining members derive display and availability
 * data: texture paths from ImageID and Type, and an end date that also honours a beginner deadline
 * counted from the player's tutorial end. They also work out how many draws the player can afford
 * and which bonus name applies at a draw step.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData {
    public class DRDataGachaTable : ADRDatabaseInitializedData {
        /// <summary>
        /// The linked lists are created before InitializeFromDB, so they are never null even if
        /// linking is skipped.
        /// </summary>
        public DRDataGachaTable( long id ) : base( id ) {
            FeaturedUnitList = new List<DRDataGachaFeaturedUnit>();
            SpecificGachaList = new List<DRDataSpecificGacha>();
            GachaConsumptionAmountSetList = new List<DRDataGachaConsumptionAmountSet>();
            GachaBonusStepList = new List<DRDataGachaBonusStep>();

            InitializeFromDB();
        }

        // Raw fields
        public EGachaType Type { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public int ImageID { get; private set; }
        public string Url { get; private set; }
        public int? DrawLimitCount { get; private set; }
        public int? DrawLimitRank { get; private set; }
        public bool Announcement { get; private set; }
        public int Priority { get; private set; }
        public string SingleDrawText { get; private set; }

        /// <summary>
        /// Delegates to the economy manager, because this class keeps no newness state of its own.
        /// </summary>
        public bool IsNew { get { return DRDataManager.Instance.EconomyManager.GetGachaTableIsNew( this ); } }

        #region Hardcoded definitions

        /// <summary>
        /// A gacha counts as a beginner gacha exactly when hour_limit_from_finish_tutorial was
        /// non-NULL.
        /// </summary>
        public bool IsBeginner { get { return _hourLimitFromFinishTutorial.HasValue; } }

        /// <summary>
        /// A non-beginner gacha gets DateTime.MaxValue, meaning no beginner cutoff. A beginner
        /// gacha gets the player's tutorial end date plus the hour limit: a tutorial ended at 10:00
        /// with a 48-hour limit gives 10:00 two days later.
        /// </summary>
        public DateTime DateEndForBeginner {
            get {
                if ( !IsBeginner ) {
                    return DateTime.MaxValue;
                }

                return DRDataManager.Instance.UserManager.Player.TutorialEndDate.AddHours( _hourLimitFromFinishTutorial.Value );
            }
        }

        #endregion
        //SingleDrawTextは掛け合わせわせるガシャでない場合の文言

        // Shortcuts
        private StringBuilder _paidImagePath;
        private StringBuilder _friendPointImagePath;
        private StringBuilder _ticketImagePath;

        /// <summary>
        /// Tutorial and Paid share the rare header image, Equipment and Ticket share the ticket
        /// image, and FriendPoint has its own. Any other type, such as HighFriendPoint, gets null.
        /// Each path is built from ImageID on first use and cached per family.
        /// </summary>
        public StringBuilder ImagePath {
            get {
                switch ( Type ) {
                    case EGachaType.Tutorial:
                    case EGachaType.Paid:
                        if ( _paidImagePath == null ) {
                            _paidImagePath = new StringBuilder();
                            _paidImagePath.Append( "texture/gacha_rare_header/tex_gacha_rare_header_" );
                            _paidImagePath.Append( ImageID.ToString( "D4" ) );
                            _paidImagePath.Append( ".bin" );
                        }

                        return _paidImagePath;

                    case EGachaType.FriendPoint:
                        if ( _friendPointImagePath == null ) {
                            _friendPointImagePath = new StringBuilder();
                            _friendPointImagePath.Append( "texture/gacha_friend_image/tex_gacha_friend_image_" );
                            _friendPointImagePath.Append( ImageID.ToString( "D4" ) );
                            _friendPointImagePath.Append( ".bin" );
                        }

                        return _friendPointImagePath;

                    case EGachaType.Equipment:
                    case EGachaType.Ticket:
                        if ( _ticketImagePath == null ) {
                            _ticketImagePath = new StringBuilder();
                            _ticketImagePath.Append( "texture/gacha_ticket_image/tex_gacha_ticket_" );
                            _ticketImagePath.Append( ImageID.ToString( "D4" ) );
                            _ticketImagePath.Append( ".bin" );
                        }

                        return _ticketImagePath;

                    default:
                        return null;
                }
            }
        }

        private StringBuilder _buttonImagePath;
        /// <summary>
        /// Unlike the other paths, this one is rebuilt on every read; the field only holds the most
        /// recent builder.
        /// </summary>
        public StringBuilder ImageButtonPath {
            get {
                _buttonImagePath = new StringBuilder();
                _buttonImagePath.Append( "texture/gacha_rare_button/tex_gacha_rare_button_" );
                _buttonImagePath.Append( ImageID.ToString( "D4" ) );
                _buttonImagePath.Append( ".bin" );

                return _buttonImagePath;
            }
        }

        public DateTime? DateStart { get; private set; }

        private DateTime? _dateEnd;
        /// <summary>
        /// Returns the earlier of the stored end and the beginner deadline. DateEndForBeginner is
        /// never null, so this never returns null: a non-beginner gacha with no end_at yields
        /// DateTime.MaxValue. Example: end_at on the 20th and a beginner deadline on the 15th gives
        /// the 15th.
        /// </summary>
        public DateTime? DateEnd {
            get {
                DateTime? dateEndBalance = DateEndForBeginner;

                if ( _dateEnd.HasValue ) {
                    dateEndBalance = ( dateEndBalance < _dateEnd ) ? ( dateEndBalance ) : ( _dateEnd );
                }

                return dateEndBalance;
            }
        }

        private EConsumeType _consumeType;
        private long? _consumeTicketID;
        private int? _consumeAmount;

        private int? _consumeCoinAmount;
        private int? _hourLimitFromFinishTutorial;

        public EDrawType DrawType { get; private set; }

        public EDrawType CoinDrawType { get; private set; }
        public DRReward CostPerDraw { get; private set; }

        public DRReward CoinCostPerDraw { get; private set; }

        public DRRewardTicket CostPerDrawAsRewardTicket { get { return ( CostPerDraw == null ) ? ( null ) : ( CostPerDraw as DRRewardTicket ); } }

        public int MaxDrawCount { get; private set; }


        private List<long> _featuredUnitsIDList = new List<long>();
        public List<DRDataGachaFeaturedUnit> FeaturedUnitList { get; private set; }

        private List<long> _specificGachaIDList = new List<long>();

        public List<DRDataSpecificGacha> SpecificGachaList { get; private set; }

        private List<long> _gachaConsumptionAmountSetIDList = new List<long>();
        public List<DRDataGachaConsumptionAmountSet> GachaConsumptionAmountSetList { get; private set; }

        private List<long> _bonusStepIDList = new List<long>();
        public List<DRDataGachaBonusStep> GachaBonusStepList { get; private set; }

        /// <summary>
        /// Start is inclusive and end is exclusive. A missing DateStart means the gacha is open
        /// from the beginning, and the end check always applies because DateEnd always has a value.
        /// </summary>
        public bool IsActive( DateTime checkTime ) {
            return ( ( ( !DateStart.HasValue ) || ( checkTime >= DateStart.Value ) ) && ( ( !DateEnd.HasValue ) || ( checkTime < DateEnd.Value ) ) );
        }

        /// <summary>
        /// Divides what the player holds by the cost per draw using integer division: 25 held at 5
        /// per draw gives 5, and 24 gives 4. Returns 0 when no cost was linked.
        /// </summary>
        public int PossibleCount { get { return ( CostPerDraw == null ) ? ( 0 ) : ( NeededCount / CostPerDraw.Amount ); } }
        /// <summary>
        /// The same calculation, using magic coins and the coin cost per draw.
        /// </summary>
        public int PossibleCountByCoin { get { return ( CoinCostPerDraw == null ) ? ( 0 ) : ( DRDataManager.Instance.EconomyManager.MagicCoins / CoinCostPerDraw.Amount ); } }
        /// <summary>
        /// Types other than Paid, Tutorial and friend point types are treated as ticket gachas, which
        /// requires CostPerDraw to be a ticket reward.
        /// </summary>
        public int NeededCount {
            get {
                if ( ( Type == EGachaType.Paid ) || ( Type == EGachaType.Tutorial ) ) { return DRDataManager.Instance.EconomyManager.MagicStones; }
                if ( ( Type == EGachaType.FriendPoint ) || ( Type == EGachaType.HighFriendPoint ) ) { return DRDataManager.Instance.EconomyManager.FriendPoints; }
                return DRDataManager.Instance.EconomyManager.GetTicketOwned( (int)CostPerDrawAsRewardTicket.Ticket.Type , false ).Amount;
            }
        }

        /// <summary>
        /// Returns a new list of the specific gachas whose IsCanApply accepts this try count, in
        /// SpecificGachaList order. The list is empty when none apply.
        /// </summary>
        public List<DRDataSpecificGacha> GetCanApplySpecificList( int tryCount ) {
            var resultList = new List<DRDataSpecificGacha>();
            foreach ( var data in SpecificGachaList ) {
                if ( data.IsCanApply( tryCount ) == true ) {
                    resultList.Add( data );
                }
            }
            return resultList;
        }

        /// <summary>
        /// Scans bonus steps in list order and returns the first match. A step applies from its
        /// Count onward: with LoopCount 0 only at exactly Count, otherwise every LoopCount steps
        /// after it. Example: Count 10 with LoopCount 5 matches steps 10, 15 and 20, but not 12 or
        /// 9. With no match the result is an empty string.
        /// </summary>
        public string GetBonusName( int step ) {
            foreach ( var data in GachaBonusStepList ) {
                int diff = step - data.Count;
                if ( diff < 0 ) {
                    continue;
                }

                if ( data.LoopCount == 0 ) { // loop しないパターン
                    if ( diff == 0 ) {
                        return data.Name;
                    }
                    continue;
                }

                // LoopCount is nonzero here, because a LoopCount of 0 has already returned or
                // continued above.
                if ( ( diff % data.LoopCount ) == 0 ) {
                    return data.Name;
                }
            }

            return string.Empty;
        }

        public override void InitializeFromDB() {
            DRDatabaseManager dbmgr = DRDatabaseManager.Instance;

            // Load the data
            try {
                // Twenty columns are read by position below, so any change to this SELECT must
                // keep the read order in step.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT type , name , description , consume_type , ticket_id , " );
                CommandStatementBuilder.Append( "consume_amount_per_draw , coin_consume_amount_per_draw , draw_type , coin_draw_type , max_draw_count , " );
                CommandStatementBuilder.Append( "image_id , start_at , end_at , url , announcement , draw_limit_count , draw_limit_rank , " );
                CommandStatementBuilder.Append( "priority , single_draw_description , hour_limit_from_finish_tutorial " );
                CommandStatementBuilder.Append( "FROM gachas WHERE id = " );
                CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader   reader = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
                if ( reader.HasRows ) {
                    int index = 0;

                    // Load in the data
                    reader.Read();
                    Type = (EGachaType)reader.GetInt32( index );
                    index++;
                    Name = reader.GetString( index );
                    index++;
                    Description = reader.GetString( index );
                    index++;
                    _consumeType = (EConsumeType)reader.GetInt32( index );
                    index++;
                    _consumeTicketID = ( reader.IsDBNull( index ) ) ? ( (long?)null ) : ( reader.GetInt64( index ) );
                    index++;
                    _consumeAmount = ( reader.IsDBNull( index ) ) ? ( (int?)null ) : ( reader.GetInt32( index ) );
                    index++;
                    _consumeCoinAmount = ( reader.IsDBNull( index ) ) ? ( (int?)null ) : ( reader.GetInt32( index ) );
                    index++;
                    // A NULL draw type falls back to EDrawType.BothDraw, for both the regular and
                    // the coin draw type.
                    DrawType = ( reader.IsDBNull( index ) ) ? ( EDrawType.BothDraw ) : ( (EDrawType)reader.GetInt32( index ) );
                    index++;
                    CoinDrawType = ( reader.IsDBNull( index ) ) ? ( EDrawType.BothDraw ) : ( (EDrawType)reader.GetInt32( index ) );
                    index++;
                    MaxDrawCount = reader.GetInt32( index );
                    index++;
                    ImageID = reader.GetInt32( index );
                    index++;
                    // Dates are stored as strings and parsed with StringToDateTime, and NULL
                    // leaves the gacha open on that side. end_at goes into _dateEnd, which DateEnd
                    // combines with the beginner deadline.
                    DateStart = ( reader.IsDBNull( index ) ) ? ( (DateTime?)null ) : ( DRUtility.Data.StringToDateTime( reader.GetString( index ) ) );
                    index++;
                    _dateEnd = ( reader.IsDBNull( index ) ) ? ( (DateTime?)null ) : ( DRUtility.Data.StringToDateTime( reader.GetString( index ) ) );
                    index++;
                    Url = reader.IsDBNull( index ) ? ( string.Empty ) : ( reader.GetString( index ) );
                    index++;
                    Announcement = ( reader.IsDBNull( index ) ) ? ( false ) : ( DRUtility.Data.DBIntegerToBool( reader.GetInt32( index ) ) ); // NOT NULLのフィールド
                    index++;
                    // Although these properties are nullable, NULL columns become 0 here, so a
                    // loaded row never leaves them null.
                    DrawLimitCount = ( reader.IsDBNull( index ) ) ? ( 0 ) : ( reader.GetInt32( index ) );
                    index++;
                    DrawLimitRank = ( reader.IsDBNull( index ) ) ? ( 0 ) : ( reader.GetInt32( index ) ); // NOT NULLのフィールド
                    index++;
                    Priority = ( reader.IsDBNull( index ) ) ? ( 0 ) : ( reader.GetInt32( index ) );
                    index++;
                    SingleDrawText = ( reader.IsDBNull( index ) ) ? ( string.Empty ) : ( reader.GetString( index ) );
                    index++;
                    // NULL here means the gacha is not a beginner gacha; see IsBeginner.
                    _hourLimitFromFinishTutorial = ( reader.IsDBNull( index ) ) ? ( (int?)null ) : ( reader.GetInt32( index ) );
                    index++;
                }
                else {
                    // Problems?!
                }

                reader.Dispose();

                _featuredUnitsIDList.Clear();
                // Featured units are kept in order_number order, while the three ID queries that
                // follow have no ORDER BY. Each list is cleared first so that a reload does not
                // duplicate IDs.
                reader = dbmgr.ExecuteQuery( "SELECT id FROM gacha_topics WHERE gacha_id = " + ID + " ORDER BY order_number" );
                if ( reader.HasRows ) {
                    while ( reader.Read() ) {
                        _featuredUnitsIDList.Add( reader.GetInt64( 0 ) );
                    }
                }

                reader.Dispose();

                _specificGachaIDList.Clear();
                reader = dbmgr.ExecuteQuery( "SELECT id FROM specific_gachas WHERE gacha_id = " + ID );
                if ( reader.HasRows ) {
                    while ( reader.Read() ) {
                        _specificGachaIDList.Add( reader.GetInt64( 0 ) );
                    }
                }

                reader.Dispose();

                _gachaConsumptionAmountSetIDList.Clear();
                reader = dbmgr.ExecuteQuery( "SELECT id FROM gacha_consumption_amount_sets WHERE gacha_id = " + ID );
                if ( reader.HasRows ) {
                    while ( reader.Read() ) {
                        _gachaConsumptionAmountSetIDList.Add( reader.GetInt64( 0 ) );
                    }
                }

                reader.Dispose();

                _bonusStepIDList.Clear();
                reader = dbmgr.ExecuteQuery( "SELECT id FROM gacha_bonus_steps WHERE gacha_id = " + ID );
                if ( reader.HasRows ) {
                    while ( reader.Read() ) {
                        _bonusStepIDList.Add( reader.GetInt64( 0 ) );
                    }
                }

                reader.Dispose();
            }
            catch ( Exception ex ) {
                // Any failure ends the load silently. Fields already read keep their new values,
                // and ID lists not yet reached keep their earlier contents.
                ex = null;
                return;
            }
        }

        /// <summary>
        /// Must run after InitializeFromDB, since it works only from the stored consume values and
        /// ID lists.
        /// </summary>
        public override void LinkDataReferences() {
            DRDataEconomyManager data_manager = DRDataManager.Instance.EconomyManager;

            // A tutorial gacha ignores the consume columns and always costs 5 of paid currency
            // with no ticket. CoinCostPerDraw stays unset for it.
            if ( Type == DRData.EGachaType.Tutorial ) {
                CostPerDraw = data_manager.GenerateRewardFromConsume( EConsumeType.PaidCurrency , 5 , null );
            }
            else {
                // Each cost is built only when its amount column was non-NULL; otherwise it stays
                // null and PossibleCount or PossibleCountByCoin returns 0. The coin cost reuses
                // the same ticket ID but always uses MagicCoin as the consume type.
                if ( _consumeAmount.HasValue ) {
                    CostPerDraw = data_manager.GenerateRewardFromConsume( _consumeType , _consumeAmount.Value , _consumeTicketID );
                }

                if ( _consumeCoinAmount.HasValue ) {
                    CoinCostPerDraw = data_manager.GenerateRewardFromConsume( EConsumeType.MagicCoin , _consumeCoinAmount.Value , _consumeTicketID );
                }
            }

            // Link the unit featured list(s)
            FeaturedUnitList.Clear();
            // Adds each lookup result as returned, with no null check, so positions match
            // _featuredUnitsIDList. The three lists below skip null results instead.
            for ( var i = 0; i < _featuredUnitsIDList.Count; i++ ) {
                FeaturedUnitList.Add( data_manager.GetGachaFeaturedUnit( _featuredUnitsIDList[i] ) );
            }

            SpecificGachaList.Clear();
            for ( var i = 0; i < _specificGachaIDList.Count; i++ ) {
                var data = data_manager.GetSpecificGacha( _specificGachaIDList[i] );
                if ( data == null ) { continue; }

                SpecificGachaList.Add( data );
            }

            GachaConsumptionAmountSetList.Clear();
            foreach ( var id in _gachaConsumptionAmountSetIDList ) {
                var data = data_manager.GetGachaConsumptionAmountSet( id );
                if ( data == null ) { continue; }

                GachaConsumptionAmountSetList.Add( data );
            }

            GachaBonusStepList.Clear();
            foreach ( var id in _bonusStepIDList ) {
                var data = data_manager.GetGachaBonusStep( id );
                if ( data == null ) { continue; }

                GachaBonusStepList.Add( data );
            }
        }
    }
}
