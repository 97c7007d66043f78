/*
 * Represents one quest group loaded from the quest_groups table, together with the ordered IDs of
 * its quests and the ID of the player's user_quest_groups row. Groups are built in bulk by
 * LoadFromDB, which reads each table once and passes the values to the constructor, or are
 * reloaded one at a time through InitializeFromDB. LinkDataReferences turns the stored IDs into
 * object references and fills every cached reference in one pass; the lazy getters call it on
 * demand. Status, QuestList and GetActiveEvent then combine those references with server time to
 * report availability and progress.
 */
namespace DRData {
	using RewardIDList = System.Collections.Generic.List< long >;
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Text;

	public class DRDataQuestGroup : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Builds a group from row values that have already been read, without querying. The
		/// questIDs argument is kept as the same list object, and userQuestID is the player's
		/// status row ID, which is resolved to a status object only in LinkDataReferences.
		/// </summary>
		public DRDataQuestGroup
		(
			long id,
			string name,
			EQuestType kind,
			int orderNumber,
			long? rewardSetID,
			string url,
			EElement trademark,
			long? timeConditionSetID,
            int? specialQuestType,
            long? questCategoryID,
            int? iconID,
            bool isImpossibleRec,
            string rankingUrl,
			List<long> questIDs,
			long? userQuestID
		)
		: base( id )
		{
			Name = name;
			Type = kind;
			OrderNumber = orderNumber;
			_clearRewardSetID = rewardSetID;
			SpecialWebViewURL = url;
			Element = trademark;
			_timeConditionSetID = timeConditionSetID;
            _specialQuestType = specialQuestType;
            _questCategoryId = questCategoryID;
            _iconId = iconID;
			IsImpossibleRec = isImpossibleRec;
			_questIDList = questIDs;
			_statusID = userQuestID;
            _rankingUrlFormat = rankingUrl;
		}

        public string Name { get; private set; }
		public EQuestType Type { get; private set; }
		public int OrderNumber { get; private set; }

		/// <summary>
		/// Main and Sub groups start as Unavailable; Special and Gate groups start NotCleared (open) only when
		/// at least one of their quests can be accessed by default. Any player status row overrides
		/// this.
		/// </summary>
		public EQuestStatus Status
		{
			get
			{
				// Types other than the four handled below keep (EQuestStatus)0 unless a status row
				// is linked.
				EQuestStatus result = (EQuestStatus)0;

				// Reads _hasDefaultAccessQuest and _status directly rather than through a lazy
				// getter, so the result reflects the last LinkDataReferences call. Before any call
				// both are false and null, so Special and Gate groups report Unavailable.
				switch( Type )
				{
				case EQuestType.Main:
				case EQuestType.Sub:
					result = EQuestStatus.Unavailable;
					break;
				case EQuestType.Special:
				case EQuestType.Gate:
					result = _hasDefaultAccessQuest ? EQuestStatus.NotCleared : EQuestStatus.Unavailable;
					break;
				}
				// A linked player status replaces the default outright. After that, a single
				// available quest marked New lifts the whole group to New, even when the stored
				// status says otherwise.
				if( _status != null ){
					result = _status.Status;
					// _status is set only by LinkDataReferences, which also builds the quest list,
					// so this read does not trigger another link.
					var list = FullQuestList;
					for (int i = 0; i < list.Count; i++)
					{
						var quest = list[i];
						// Entries in FullQuestList can be null when the quest manager has no quest
						// for an ID, so those are skipped.
						if( quest != null && quest.IsAvailable( DRServerTime.Time ) && quest.Status == EQuestStatus.New )
						{
							result = EQuestStatus.New;
							break;
						}
					}
				}
				return result;
			}
		}

		public List< DRDataQuest > QuestList
		{
			get
			{
				// Built fresh on each read. It keeps only the non-null quests that are available
				// at the current server time, in the order_number order of the IDs.
				var result = new List< DRDataQuest >();
				foreach( var quest in FullQuestList )
				{
					if( quest == null || ! quest.IsAvailable( DRServerTime.Time )){continue;}
					result.Add( quest );
				}
				return result;
			}
		}

		public List< DRDataQuest > FullQuestList
		{
			get
			{
				// A null list means the group has not been linked yet. The link fills every cached
				// reference at once, not just this list.
				if( _fullQuestList == null )
				{
					LinkDataReferences();
				}
				return _fullQuestList;
			}
		}

		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			get
			{
				// With no time condition set ID the link leaves this field null, so each read runs
				// LinkDataReferences again and still returns null. IsAvailable treats null as
				// always available.
				if( _timeConditionGroupSet == null )
				{
					LinkDataReferences();
				}
				return _timeConditionGroupSet;
			}
		}

		public string SpecialWebViewURL { get; private set; }

		public DRDataRewardSet ClearRewardSet
		{
			get
			{
				// Because of the ID check, a group without a clear reward returns null without
				// relinking.
				if( _clearRewardSet == null && _clearRewardSetID.HasValue )
				{
					LinkDataReferences();
				}
				return _clearRewardSet;
			}
		}

		public EElement Element { get; private set; }

        /// <summary>
        /// 特殊ポイント情報テーブル初期化
        /// </summary>
        public DRDataQuestGroupSpecialPointTable SpecialPointTable
        {
            get
            {
                // Only groups whose special quest type is SpecialPoint trigger a link; other
                // groups get the field as it is.
                if ( _specialPointTable == null && _specialQuestType.HasValue && _specialQuestType.Value == (int)ESpecialQuestType.SpecialPoint )
                {
                    LinkDataReferences();
                }

                return _specialPointTable;
            }
        }

		public bool IsTimeAttackQuest() {
			// Reads the field, not the lazy SpecialPointTable property, so it never triggers a
			// link. It is true only for the TimeAttack special type when no special point table is
			// attached.
			return _specialPointTable == null
				&& _specialQuestType.HasValue
				&& _specialQuestType.Value == (int)ESpecialQuestType.TimeAttack;
		}

        public DRDataQuestCategory QuestCategory
        {
            get
            {
                if ( _questCategory == null && _questCategoryId.HasValue )
                {
                    LinkDataReferences();
                }

                return _questCategory;
            }
        }

        public bool IsAvailable( DateTime checkTime )
        {
            bool isCheckMet = true;
            // A group without time conditions is always available; otherwise IsConditionMet must
            // return true for checkTime.
            return ( TimeConditionGroupSet == null ) || ( TimeConditionGroupSet.IsConditionMet( checkTime ) == isCheckMet );
        }

        /// <summary>
        /// 特殊ポイント画像パス
        /// </summary>
        public StringBuilder ImageSpecialPointPath
        {
            get
            {
                // Built once and cached, so every caller gets the same StringBuilder instance. The
                // ID is zero-padded to six digits: ID 42 gives
                // texture/specialpoint/tex_specialpoint_000042.bin.
                if ( _imageSpecialPointPath == null )
                {
                    _imageSpecialPointPath = new StringBuilder();
                    _imageSpecialPointPath.Append("texture/specialpoint/tex_specialpoint_" );
                    _imageSpecialPointPath.Append( ID.ToString( "D6" ) );
                    _imageSpecialPointPath.Append( ".bin" );
                }
                return _imageSpecialPointPath;
            }
        }

        /// <summary>
        /// アイコン画像パス
        /// </summary>
        public StringBuilder ImageIconPath
        {
            get
            {
                if ( _imageIconPath == null )
                {
                    // Without an icon ID nothing is cached, and every read returns null. Icon 7
                    // gives tex_specialquest_icon_0007.bin, padded to four digits.
                    if ( !_iconId.HasValue )
                    {
                        return null;
                    }

                    _imageIconPath = new StringBuilder();
                    _imageIconPath.Append( "texture/specialquest_icon/tex_specialquest_icon_" );
                    _imageIconPath.Append( _iconId.Value.ToString( "D4" ) );
                    _imageIconPath.Append( ".bin" );
                }
                return _imageIconPath;
            }
        }

        public bool IsImpossibleRec { get; private set; }

        public string TimeAttackRankingURL
        {
            get
            {
				// A null or empty format gives null. InitializeFromDB stores an empty string and
				// LoadFromDB stores null for a missing column, and both cases end here.
				if( string.IsNullOrEmpty( _rankingUrlFormat ) ){ return null; }

                var invitecode = DRDataManager.Instance.UserManager.Player.InviteCode;
                // Every literal {0} in the stored format is replaced with the current player's
                // invite code. This is plain text replacement, not string.Format.
                return _rankingUrlFormat.Replace( "{0}", invitecode );
            }
        }

		public long? EntriedRankingQuestID
		{
			get
			{
				// Null until a status row has been linked, and also when that status has no
				// entered ranking quest.
				if( _status == null || !_status.EntriedRankingQuestID.HasValue )
				{
					return null;
				}
				return _status.EntriedRankingQuestID.Value;
			}
		}

		public override void InitializeFromDB()
		{
			var dbManager = DRDatabaseManager.Instance;
            // Reloads this one group's row, quest IDs and status row ID, each with its own query.
            // The quest ID list is emptied and refilled in place. Cached references are not
            // rebuilt here; they change only when LinkDataReferences runs.
            _questIDList.Clear();
            // Any exception in the three queries is caught and dropped. Fields assigned before the
            // failure keep their new values, and later fields keep their old ones.
            try
            {
                CommandStatementBuilder.Length = 0;
                // The column order of this SELECT must match the index order read below.
                CommandStatementBuilder.Append( "SELECT name , kind , order_number , reward_set_id , url , trademark , time_condition_set_id , special_quest_type , quest_category_id , icon_id , is_impossible_rec , ranking_url " );
                CommandStatementBuilder.Append( "FROM quest_groups WHERE id=" );
                CommandStatementBuilder.Append( ID );
                using( var reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        int i = 0;
                        // Only the first matching row is read.
                        reader.Read();
                        this.Name = reader.GetString( i ); ++i;
                        this.Type = (EQuestType)reader.GetInt32( i ); ++i;
                        this.OrderNumber = reader.GetInt32( i ); ++i;
                        _clearRewardSetID = reader.IsDBNull( i ) ? (long?)null : reader.GetInt64( i ); ++i;
                        this.SpecialWebViewURL = reader.IsDBNull( i ) ? null : reader.GetString( i ); ++i;
                        this.Element = (EElement)reader.GetInt32( i ); ++i;
                        _timeConditionSetID = reader.IsDBNull( i ) ? (long?)null : reader.GetInt64( i ); ++i;
                        _specialQuestType = reader.IsDBNull( i ) ? (int?)null : reader.GetInt32( i ); ++i;
                        _questCategoryId = reader.IsDBNull( i ) ? (long?)null : (long?)((int?)reader.GetInt64( i )); ++i;
                        _iconId = reader.IsDBNull( i ) ? (int?)null : (int)reader.GetInt64( i ); ++i;
                        this.IsImpossibleRec = reader.IsDBNull( i ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( i ) ); ++i;
                        // A missing ranking URL becomes an empty string here, which
                        // TimeAttackRankingURL treats the same as null.
                        _rankingUrlFormat = reader.IsDBNull( i ) ? string.Empty : reader.GetString( i ); ++i;
                    }
                }

				// Quest IDs arrive in order_number order, which FullQuestList and QuestList
				// preserve.
				using( var reader = dbManager.ExecuteQuery( "SELECT id FROM quests WHERE quest_group_id=" + ID +" ORDER BY order_number" ) )
				{
					if( reader.HasRows )
					{
						while( reader.Read() )
						{
							_questIDList.Add( reader.GetInt64( 0 ) );
						}
					}
				}

				using( var reader = dbManager.ExecuteQuery( "SELECT id FROM user_quest_groups WHERE quest_group_id=" + ID ) )
				{
					// Cleared before reading, so a group with no player row ends with no status
					// ID.
					_statusID = null;
					if( reader.HasRows )
					{
						reader.Read();
						_statusID = reader.GetInt64( 0 );
					}
				}
            }
            catch( Exception ){
            }
		}

		public override void LinkDataReferences()
		{
			var dataManager = DRDataManager.Instance;
			// Each call assigns a new list rather than changing the old one, so lists returned
			// earlier by FullQuestList stay as they were.
			_fullQuestList = new List<DRDataQuest>();
			var questManager = dataManager.QuestManager;
			_hasDefaultAccessQuest = false;
			// Null results from GetQuest are kept so that positions line up with _questIDList. One
			// quest with CanDefaultAccess is enough to open a Special or Gate group in Status.
			for( int i = 0 ; i < _questIDList.Count ; ++i )
			{
				var quest = questManager.GetQuest( _questIDList[ i ] );
				_fullQuestList.Add( quest );
				if( quest != null && quest.CanDefaultAccess )
				{
					_hasDefaultAccessQuest = true;
				}
			}

			if( _statusID.HasValue )
			{
				_status = questManager.GetQuestGroupStatus( _statusID.Value );
			}

			// Cleared first so that repeated links do not duplicate events. Every quest event is
			// scanned and kept if its group ID list names this group.
			_eventList.Clear();
			foreach( var questEvent in questManager.QuestEventDict.Values )
			{
				if( questEvent.QuestGroupIDList.Contains( this.ID ) )
				{
					_eventList.Add( questEvent );
				}
			}

			if( _clearRewardSetID.HasValue )
			{
				_clearRewardSet = dataManager.EconomyManager.GetRewardSet( _clearRewardSetID.Value );
			}

			// A missing special quest type is logged as an error and leaves _specialPointTable as
			// it was.
			if( _specialQuestType.HasValue == false )
			{
				Debug.LogError( "DRDataQuestGroup _specialQuestType is null." );
			}
			else
			{
	            _specialPointTable = null;
	            if ( _specialQuestType.Value == (int)ESpecialQuestType.SpecialPoint )
	            {
	                _specialPointTable = questManager.GetQuestGroupSpecialPointTable( ID );
	            }
			}
			
			if( _questCategoryId.HasValue )
			{
				_questCategory = DRDataManager.Instance.QuestManager.GetQuestCategory( _questCategoryId.Value );
			}

			// Assigned on every link, so a group without a time condition ID always ends with null
			// here.
			_timeConditionGroupSet = _timeConditionSetID.HasValue ?
				dataManager.MiscManager.GetTimeConditionGroupSet( _timeConditionSetID.Value ) :
				null;
		}

		public DRDataQuestEvent GetActiveEvent( System.DateTime checkTime )
		{
			// Returns the first linked event whose time condition holds at checkTime, in the order
			// QuestEventDict yielded them. It returns null when none match, or before any link,
			// since _eventList starts empty.
			foreach( var _event in _eventList )
			{
				if( _event.TimeConditionGroupSet.IsConditionMet( checkTime ) )
				{
					return _event;
				}
			}
			return null;
		}

		public static void LoadFromDB( ref DRDataDictionary<long,DRDataQuestGroup> questGroupDict )
		{
			var dbManager = DRDatabaseManager.Instance;
			// Quest ID lists and player status IDs are gathered first with table-wide queries.
			// Each quest_groups row is then paired with them by group ID, so no per-group queries
			// run.
			var questIDListDict = new DRDataDictionary<long,RewardIDList>();
			LoadQuestIDFromDB( ref questIDListDict );
			var userQuestGroupIDDict = new DRDataDictionary<long,long>();
			LoadUserQuestGroupIDFromDB( ref userQuestGroupIDDict );
            // An exception on any row stops the loop, and the groups already added stay in the
            // dictionary.
            try
            {
                using( var reader = dbManager.ExecuteQuery( SELECT_ALL ) )
                {
                    if( reader.HasRows )
                    {
                        while( reader.Read() )
                        {
                            int i = 0;
                            long id = reader.GetInt64( i ); ++i;
                            string name = reader.GetString( i ); ++i;
                            var kind = (EQuestType)reader.GetInt32( i ); ++i;
                            int orderNum = reader.GetInt32( i ); ++i;
                            long? rewardSetID = reader.IsDBNull( i ) ? (long?)null : reader.GetInt64( i ); ++i;
                            string url = reader.IsDBNull( i ) ? null : reader.GetString( i ); ++i;
                            var trademark = (EElement)reader.GetInt32( i ); ++i;
                            long? timeConditionSetID = reader.IsDBNull( i ) ? (long?)null : reader.GetInt64( i ); ++i;
                            int? specialQuestType = reader.IsDBNull( i ) ? (int?)null : reader.GetInt32( i ); ++i;
                            long? questCategoryID = reader.IsDBNull( i ) ? (long?)null : (long?)((int?)reader.GetInt64( i )); ++i;
                            int? iconID = reader.IsDBNull( i ) ? (int?)null : (int)reader.GetInt64( i ); ++i;
                            bool isImpossibleRec = reader.IsDBNull( i ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( i ) ); ++i;
                            string rankingUrl = reader.IsDBNull( i ) ? null : reader.GetString( i ); ++i;

                            var questIDs = questIDListDict.DRGetValue( id );
                            // ContainsKey is checked first, so a group without a player row gets a
                            // null status ID.
                            long? userQuestGroupID = userQuestGroupIDDict.ContainsKey( id ) ? (long?)userQuestGroupIDDict.DRGetValue( id ) : null;

                            var questGroup = new DRDataQuestGroup( id, name, kind, orderNum, rewardSetID, url, trademark, timeConditionSetID, specialQuestType, questCategoryID, iconID, isImpossibleRec, rankingUrl, questIDs, userQuestGroupID );
                            questGroupDict.Add( questGroup.ID, questGroup );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
		}

		private static void LoadQuestIDFromDB(ref DRDataDictionary<long,RewardIDList> questIDDict)
		{
			var dbManager = DRDatabaseManager.Instance;
            try
            {
                // Rows arrive in order_number order across all groups, so appending per group
                // keeps each group's list sorted. The first quest seen for a group creates that
                // group's list.
                using( var reader = dbManager.ExecuteQuery( "SELECT id, quest_group_id FROM quests ORDER BY order_number " ) )
                {
                    if( reader.HasRows )
                    {
                        while( reader.Read() )
                        {
                            long questID = reader.GetInt64( 0 );
                            long questGroupID = reader.GetInt64( 1 );
                            var questList = questIDDict.DRGetValue( questGroupID, logWarning: false );
                            if( questList == null )
                            {
                                questList = new List<long>();
                                questIDDict.Add( questGroupID, questList );
                            }
                            questList.Add( questID );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
		}

		private static void LoadUserQuestGroupIDFromDB( ref DRDataDictionary<long, long> userQuestGroupIDDict )
		{
			var dbManager = DRDatabaseManager.Instance;
            try
            {
                using( var reader = dbManager.ExecuteQuery( "SELECT id , quest_group_id FROM user_quest_groups" ) )
                {
                    if( reader.HasRows )
                    {
                        while( reader.Read() )
                        {
                            long userQuestGroupID = reader.GetInt64( 0 );
                            long questGroupID = reader.GetInt64( 1 );
                            // Keyed by quest group ID, with the user_quest_groups row ID as the
                            // value; that value becomes the group's _statusID.
                            userQuestGroupIDDict.Add( questGroupID, userQuestGroupID );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
		}

		private List<DRDataQuest> _fullQuestList;
		private DRDataTimeConditionGroupSet _timeConditionGroupSet;
		private DRDataRewardSet _clearRewardSet;
        private DRDataQuestGroupSpecialPointTable _specialPointTable;
        private DRDataQuestCategory _questCategory;

		/// <summary>
		/// The column order here must match the read order in LoadFromDB. It starts with id, unlike
		/// the per-group query in InitializeFromDB.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , name , kind , order_number , reward_set_id , url , trademark , time_condition_set_id ,"
	                                                +"special_quest_type , quest_category_id , icon_id , is_impossible_rec , ranking_url "
                                                    +"FROM quest_groups ";

        /// <summary>
        /// Overwritten by the list passed to the constructor.
        /// </summary>
        private List<long> _questIDList = new List<long>();
        private List<DRDataQuestEvent> _eventList = new List<DRDataQuestEvent>();
		/// <summary>
		/// The player's progress for this group, set by LinkDataReferences from _statusID. Status
		/// and EntriedRankingQuestID read it directly.
		/// </summary>
		private DRDataQuestGroupStatus _status;

		private System.Text.StringBuilder _imageSpecialPointPath;
        private System.Text.StringBuilder _imageIconPath;

		private long? _statusID;
		private long? _clearRewardSetID;
		private long? _timeConditionSetID;
        private int? _specialQuestType;
		private string _rankingUrlFormat;
        /// <summary>
        /// True when at least one linked quest has CanDefaultAccess. It is meaningful only after
        /// LinkDataReferences has run.
        /// </summary>
        private bool _hasDefaultAccessQuest;
        private long? _questCategoryId;
        private int? _iconId;
	}
}
