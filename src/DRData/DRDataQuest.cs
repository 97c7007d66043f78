/*
 * Holds one quest's master data and works out the player-facing state from it. LoadFromDB first
 * groups route, treasure and transformation IDs by quest, and open condition IDs by set. It then
 * builds one object per quests row, and each constructor queries user_quests for the player's
 * progress row ID. LinkDataReferences must run afterwards to turn the stored IDs into objects
 * through the quest, economy and misc managers. Until then QuestGroup is null, so Status and
 * IsEntriedRanking cannot be read, and ClearCount is 0. Name, Difficulty, Status and the special
 * clear status are recomputed from the linked progress record on every read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// クエストクラス
	/// </summary>
	public class DRDataQuest : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Filled by LinkDataReferences in the order of _routeIDs. It is cleared first, so linking
		/// again replaces the entries instead of appending to them.
		/// </summary>
		public List<DRDataRoute> RouteList;

		private string _name;
		private int _difficulty;
		/// <summary>
		/// Player progress, linked only when InitializeFromDB found a user_quests row. While it is
		/// null, ClearCount is 0, DailyStatus is NotCleared and Status keeps its computed fallback.
		/// </summary>
		private DRDataQuestStatus _questStatus;
		private long? _rewardSetID;
		private int _orderNumber;
		/// <summary>
		/// Stays null when user_quests has no row for this quest or the query throws.
		/// </summary>
		private long? _questStatusID;	//試合状態のID
		private long _questGroupID;
		/// <summary>
		/// When null, AddLevel stays 0 and logs on every read.
		/// </summary>
		private float? _difficultyCoefficient;	//攻撃力増加係数
		private long? _timeConditionSetID;
		/// <summary>
		/// Upper cap applied to AddLevel. Null means no cap.
		/// </summary>
		private int? _levelUpLimit;		//攻撃力増加最大レベル
		private long? _previousQuestId;	//先行クエストのID
		private long? _openConditionSetId;	//開放条件セットのID
		private List<long> _routeIDs = new List<long>();
		private List<long> _treasureIDs = new List<long>();
		private List<long> _transformationIDs = new List<long>();
		private List<long> _openConditionIds = new List<long>();
		/// <summary>
		/// Resolved from _openConditionIds by LinkDataReferences. Any entry here makes
		/// HasPreviousQuestsId true.
		/// </summary>
		private List<DRDataQuestOpenCondition> _openConditions = new List<DRDataQuestOpenCondition>();

		public DRDataQuest(
			long id,
			string name,
			int difficulty,
			int staminaRequired,
			long? rewardSetID,
			int orderNumber,
			Vector2 mapPosition,
			int bgID,
			ESubQuestType subQuestType,
			long questGroupID,
			EQuestRoutineType routineType,
			bool isEnemyLevelUp,
			bool isRouteTransformation,
			float? difficultyCoefficient,
			long? previousQuestId,
			long? timeConditionSetID,
			bool isContinueImpossible,
			bool isSpecialContinueImpossible,
			int? levelUpLimit,
			bool isBeginner,
			int dailyClearLimit,
			int specialClearConditionOpenClearCount,
			EReviewType reviewType,
			string reviewTitle,
			string reviewDescription,
			int? timeLimit,
			List<long> routeIDs,
			List<long> treasureIDs,
			List<long> transformIDs,
			List<long> openConditionIDs)
			: base(id)
		{
			_name = name;
			_difficulty = difficulty;
			StaminaRequired = staminaRequired;
			_rewardSetID = rewardSetID;
			_orderNumber = orderNumber;
			MapPosition = mapPosition;
			BGID = bgID;
			SubQuestType = subQuestType;
			_questGroupID = questGroupID;
			RoutineType = routineType;
			IsEnemyLevelUp = isEnemyLevelUp;
			IsRouteTransformation = isRouteTransformation;
			_difficultyCoefficient = difficultyCoefficient;
			_previousQuestId = previousQuestId;
			_timeConditionSetID = timeConditionSetID;
			IsContinueImpossible = isContinueImpossible;
			IsSpecialContinueImpossible = isSpecialContinueImpossible;
			_levelUpLimit = levelUpLimit;
			IsBeginner = isBeginner;
			DailyClearLimit = dailyClearLimit;
			SpecialClearConditionOpenClearCount = specialClearConditionOpenClearCount;
			ReviewType = reviewType;
			ReviewTitle = reviewTitle;
			ReviewDescription = reviewDescription;
			TimeLimit = timeLimit;
			_routeIDs = routeIDs;
			_treasureIDs = treasureIDs;
			_transformationIDs = transformIDs;
			_openConditionIds = openConditionIDs;
			RouteList = new List<DRDataRoute>();
			TreasureList = new List<DRDataTreasure>();
			QuestTransformationList = new List<DRDataQuestTransformation>();

			// Runs last, after base(id) has set ID, so every quest built by LoadFromDB issues one
			// user_quests query.
			InitializeFromDB();
		}

		/// <summary>
		/// 名前
		/// </summary>
		public string Name
		{
			get
			{
				string ret;
				// With no transformations the stored name is returned unchanged.
				if (QuestTransformationList.Count == 0) {
					ret = _name;
				} else {
					int clearCount = ClearCount;
					string transformedName = null;

					// The first transformation whose range contains the clear count wins. The list
					// is unordered, so where ranges overlap the result depends on the row order
					// the IDs came back in.
					foreach (var transformation in QuestTransformationList) {
						// ClearCountTo is inclusive and IsEndless drops the upper bound. For
						// example, From 0 To 4 matches clear counts 0 through 4.
						if (transformation.ClearCountFrom <= clearCount &&
							(transformation.IsEndless || transformation.ClearCountTo >= clearCount)) {
							transformedName = transformation.Name;
							break;
						}
					}

					if (transformedName == null) {
						ret = _name;
					} else {
						// The transformed name is a format string filled with the number of the
						// next run. For example, ClearCount 2 and a name of "Round {0}" gives
						// "Round 3".
						ret = string.Format(transformedName, ClearCount + 1);
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// 突入に必要なスタミナ
		/// </summary>
		public int StaminaRequired { get; private set; }
		/// <summary>
		/// 攻撃力（難易度）
		/// </summary>
		public int Difficulty
        {
			get
            {
				// The enemy level bonus is added only for level-up quests. For example, base 10
				// with AddLevel 3 gives 13.
				int difficulty = _difficulty;

				if ( IsEnemyLevelUp )
                {
					difficulty += AddLevel;
				}

				return difficulty;
			}
		}
		/// <summary>
		/// ストーリー終了後のルーティンタイプ
		/// </summary>
		public EQuestRoutineType RoutineType
        {
			get;
			private set;
		}
		/// <summary>
		/// クエストの状態
		/// </summary>
		public EQuestStatus Status
		{
			get
            {
                // Keeps the zero value of EQuestStatus for quest types outside the four handled
                // cases when the progress status is not taken. The flag records whether the
                // progress record may still decide the result.
                EQuestStatus	viewStatus					= default( EQuestStatus );
                bool			isDecideUnavailableNow		= true;

                // Needs QuestGroup, so LinkDataReferences must have run.
                switch( QuestGroup.Type )
                {
                case EQuestType.Main:	// 魔神の破界
				case EQuestType.Sub:	// 魔物の強襲

                    // Main and Sub quests fall back to Unavailable only when there is no progress
                    // record.
                    viewStatus	= EQuestStatus.Unavailable;
                    break;

                case EQuestType.Special:	// 聖骸の解放
				case EQuestType.Gate:		// 電脳の接続

                    // Beginner quests and quests with prerequisites are Unavailable until their
                    // prerequisites are cleared. Until then their progress status is ignored.
                    if ( IsBeginner || HasPreviousQuestsId )
                    {
                        viewStatus			= EQuestStatus.Unavailable;

                        if ( PreviousQuestsCleared == false )
                        {
                            isDecideUnavailableNow	= false;
                        }
                    }
                    else
                    {
                        viewStatus		= EQuestStatus.New;
                    }
                    break;
				}

                // Hitting the daily limit forces Unavailable, whatever the progress says.
                if ( DailyStatus == EQuestDailyStatus.Finished )
                {
                    viewStatus = EQuestStatus.Unavailable;

                    isDecideUnavailableNow	= false;
                }

                // Progress status replaces the fallback only when no earlier block blocked it and
                // a record exists.
                if (isDecideUnavailableNow == true && _questStatus != null)
                {
                    viewStatus	= _questStatus.Status;

                    // レビュー挑戦ボタン問題
                    if ( ReviewType == EReviewType.BeforeBattle )
                    {
                        // Quests that show a review before battle hide a cleared state by
                        // reporting Unavailable.
                        if ( viewStatus == EQuestStatus.Cleared || viewStatus == EQuestStatus.SpecialCleared )
                        {
                            viewStatus	= EQuestStatus.Unavailable;
                        }
                    }
                }

				return viewStatus;
			}
		}
		/// <summary>
		/// クエストクリア回数
		/// </summary>
		public int ClearCount
		{
			get
            {
				return (_questStatus == null) ? 0 : _questStatus.ClearCount;
			}
		}

		/// <summary>
		/// Clear count needed before the special clear rewards become Active. LoadFromDB uses 1
		/// when the column is null.
		/// </summary>
		public int SpecialClearConditionOpenClearCount { get; private set; }
		/// <summary>
		/// Null until LinkDataReferences runs. Null or empty makes SpecialClearConditionStatus
		/// Unavailable.
		/// </summary>
		public List<DRDataQuestClearConditionReward> SpecialClearConditionRewardList { get; private set; }
		public DRDataQuestSortieConditionSet SortieConditionSet { get; private set; }

		public List<DRDataQuestClearCountReward> QuestClearCountRewardList { get; private set; }
		public List<DRDataTreasure>TreasureList { get; private set; }

		/// <summary> クリア回数によるクエスト情報変化リスト (順不同) </summary>
		public List<DRDataQuestTransformation> QuestTransformationList { get; private set; }

		public DRDataRewardSet RewardSet { get; private set; }

		/// <summary>
		/// Explicit values start at 1.
		/// </summary>
		public enum ESpecialClearConditionStatus
		{
		    Unavailable     = 1,	//閉じている
		    Active          = 2,	//有効
		    Cleared         = 3,	//クリア済み
		}
		/// <summary>
		/// 特殊クリア報酬の状態
		/// </summary>
		public ESpecialClearConditionStatus SpecialClearConditionStatus
		{
			get
			{
				// The checks run in order. With no rewards the result is Unavailable, even after a
				// special clear. A SpecialCleared record gives Cleared. Otherwise the clear count
				// threshold decides: with threshold 1, one normal clear gives Active and zero
				// clears gives Unavailable.
				var resultSpecialClearConditionStatus = ESpecialClearConditionStatus.Unavailable;

				if( null == SpecialClearConditionRewardList ||
					0 == SpecialClearConditionRewardList.Count )
				{
					// 報酬が設定されていなければない
					resultSpecialClearConditionStatus = ESpecialClearConditionStatus.Unavailable;
				}
				else if( null != _questStatus &&
					( EQuestStatus.SpecialCleared == _questStatus.Status ) )
				{
					// クリア済み
					resultSpecialClearConditionStatus = ESpecialClearConditionStatus.Cleared;
				}
				else if( ClearCount >= SpecialClearConditionOpenClearCount )
				{
					// クリア回数の条件を満たしている
					resultSpecialClearConditionStatus = ESpecialClearConditionStatus.Active;
				}
				else
				{
					// クリア回数が足らない
					resultSpecialClearConditionStatus = ESpecialClearConditionStatus.Unavailable;
				}

				return resultSpecialClearConditionStatus;
			}
		}
		/// <summary>
		/// 表示順のオーダー
		/// </summary>
		public int OrderNumber
		{
			get { return _orderNumber; }
		}
		/// <summary>
		/// マップの位置
		/// </summary>
		public Vector2 MapPosition
        {
			get;
			private set;
		}
		public int BGID
        {
			get;
			private set;
		}
		public ESubQuestType SubQuestType
        {
			get;
			private set;
		}
		/// <summary>
		/// 章情報
		/// </summary>
		public DRDataQuestGroup QuestGroup
        {
			get;
			private set;
		}
		public bool IsEnemyLevelUp
        {
			get;
			private set;
		}
		public bool IsRouteTransformation
        {
			get;
			private set;
		}
		/// <summary>
		/// クリア回数による攻撃値用算出
		/// </summary>
		public int AddLevel
		{
			get
            {
				// Bonus is clear count times coefficient, truncated toward zero by the int cast,
				// then capped. For example, 5 clears at 0.3 gives 1.5, which becomes 1. A limit of
				// 0 would then lower it to 0.
				int addLevel = 0;

				float? difficultyCoefficient = _difficultyCoefficient;	//攻撃力増加係数

				if( !difficultyCoefficient.HasValue )
                {
					Debug.Log( "_difficultyCoefficient is null in DRDataQuest." );
				}
				else
                {
                    addLevel = (int)( ClearCount * difficultyCoefficient.Value );
				}

				int? levelUpLimit = _levelUpLimit;	//攻撃力増加最大レベル

				// The cap only lowers the value and is skipped when no limit is set.
				if( levelUpLimit.HasValue )
                {
					if( levelUpLimit.HasValue && ( addLevel > levelUpLimit.Value ) )
                    {
						addLevel = levelUpLimit.Value;
					}
				}

				return addLevel;
			}
		}
		/// <summary>
		/// 初期化で最初から選択可能であるか
		/// </summary>
		public bool CanDefaultAccess
		{
			get
            {
				// True when there are no prerequisites and the quest is either not a beginner
				// quest or already has a progress row. A beginner quest never played gives false.
				return ( !HasPreviousQuestsId && ( !IsBeginner || _questStatusID.HasValue ) );
			}
		}
		/// <summary>
		/// 前提クエストがあるか
		/// </summary>
		public bool HasPreviousQuestsId
        {
			get
            {
                // _openConditions is filled only by LinkDataReferences, so before linking only
                // _previousQuestId counts.
                return ( _previousQuestId.HasValue || ( _openConditions.Count > 0 ) );
			}
		}
		/// <summary>
		/// 前提クエストがクリア状態であるか
		/// </summary>
		public bool PreviousQuestsCleared
        {
			get
            {
				if( !HasPreviousQuestsId )
                {
					return true;
				}

                // The previous quest needs at least one clear. If PreviousQuest did not resolve,
                // this check is skipped and only the open conditions decide.
                if ( PreviousQuest != null && PreviousQuest.ClearCount <= 0 )
                {
                    return false;
                }

                // Every open condition must be cleared. An empty list passes.
                foreach( var condition in _openConditions )
                {
					if( !condition.IsCleared )
                    {
						return false;
					}
				}

				return true;
			}
		}
		/// <summary>
		/// 前提クエスト
		/// </summary>
		public DRDataQuest PreviousQuest
        {
			get;
			private set;
		}
		/// <summary>
		/// 開始可能な条件
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
        {
			get;
			private set;
		}
		public bool IsContinueImpossible
        {
			get;
			private set;
		}
		/// <summary>
		/// 特殊な敗北があり継続不可か
		/// </summary>
		public bool IsSpecialContinueImpossible
        {
			get;
			private set;
		}
		/// <summary>
		/// 現在開始可能であるか
		/// </summary>
		public bool IsAvailable( DateTime checkTime )
        {
			bool isAvailable = true;

			// No time condition set means always available. Otherwise the result is whatever
			// IsConditionMet gives for checkTime.
			return TimeConditionGroupSet == null || ( TimeConditionGroupSet.IsConditionMet( checkTime ) == isAvailable );
		}
		/// <summary>
		/// 初心者クエストであるか
		/// </summary>
		public bool IsBeginner
        {
			get;
			private set;
		}
		/// <summary>
		/// 日替わり毎のクリア回数
		/// </summary>
		public int DailyClearLimit
        {
			get;
			private set;
		}
		/// <summary>
		/// 日替わり毎のクエストであるか
		/// </summary>
		public bool IsDaily
		{
			get
            {
				// Any positive limit makes the quest daily. LoadFromDB stores 0 for a null column.
				return DailyClearLimit > 0;
			}
		}
		/// <summary>
		/// 日替わり毎の状態
		/// </summary>
		public EQuestDailyStatus DailyStatus
		{
			get
			{
				return _questStatus != null ? _questStatus.DailyStatus : EQuestDailyStatus.NotCleared;
			}
		}
		/// <summary>
		/// ベストレコード
		/// </summary>
		public TimeSpan? BestRecord
        {
			get
            {
                // Null when there is no progress record or it holds no best time.
                if ( _questStatus != null && _questStatus.BestRecord.HasValue )
                {
					return (TimeSpan)_questStatus.BestRecord.Value;
				}
                else
                {
					return null;
				}
			}
		}
		/// <summary>
		/// 挑戦前にレビュー表示するクエストであるか
		/// </summary>
		public EReviewType ReviewType
		{
			get;
			private set;
		}
		public string ReviewTitle
		{
			get;
			private set;
		}
		public string ReviewDescription
		{
			get;
			private set;
		}
		public int? TimeLimit
		{
			get;
			private set;
		}
		public bool IsEntriedRanking
		{
			get
			{
				// Compares the group's entered ranking quest ID with this ID, so QuestGroup must
				// be linked.
				long? entriedID = QuestGroup.EntriedRankingQuestID;
				return entriedID.HasValue && entriedID.Value == ID;
			}
		}

		// --------------------------------------------------------------------------------------------

		private static readonly string SELECT_ALL = 
			"SELECT " +
			"id , " +
			"name , " +
			"difficulty , " +
			"consumption_stamina , " +
			"reward_set_id, " +
			"order_number , " +
			"map_x , " +
			"map_y , " +
			"bg_id , " +
			"secret_type , " +
			"quest_group_id , " +
			"technical , " +
			"is_enemy_level_up , " +
			"is_route_transformation , " +
			"difficulty_coefficient , " +
			"previous_quest_id , " +
			"time_condition_set_id , " +
			"is_continue_impossible , " +
			"is_special_continue_impossible , " +
			"level_up_limit , " +
			"is_beginner , " +
			"daily_clear_limit , " +
			"quest_open_condition_set_id , " +
			"quest_reward_condition_open_clear_count , " +
			"review_type , " +
			"review_title , " +
			"review_description , " +
			"time_limit " +
			"FROM quests ";

		public override void InitializeFromDB ()
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try {
				// CommandStatementBuilder is a shared builder, so it is emptied before building
				// this query.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.AppendFormat( "SELECT id FROM user_quests WHERE quest_id={0} ", ID );
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( CommandStatementBuilder.ToString() ) ) {
					// Only the first matching user_quests row is used.
					if( reader.HasRows ) {
						reader.Read();
						_questStatusID = reader.GetInt64( 0 ); // ID
					}
				}
			} catch( System.Exception ) {
			}
		}

		/// <summary>
		/// Turns stored IDs into objects. _questStatus must be linked here before ClearCount, Name,
		/// Difficulty or the status properties give real values.
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
			DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;

			// ルート情報
			RouteList.Clear();
			for( int i = 0; i < _routeIDs.Count; ++i ) {
				RouteList.Add( questManager.GetRoute( _routeIDs[i] ) );
			}

			// 報酬
			if( _rewardSetID != null ) {
				// When the ID is null, RewardSet keeps its current value.
				RewardSet = economyManager.GetRewardSet( _rewardSetID.Value );
			}

			// 試合状態
			if( _questStatusID != null ) {
				_questStatus = questManager.GetQuestStatus( _questStatusID.Value );
			}

			// 章情報
			QuestGroup = DRDataManager.Instance.QuestManager.GetQuestGroup( _questGroupID );

			// 宝情報
			TreasureList.Clear();
			for( int i = 0; i < _treasureIDs.Count; ++i ) {
				TreasureList.Add( economyManager.GetTreasure( _treasureIDs[i] ) );
			}

			// These three are looked up by this quest's ID rather than by stored IDs.
			QuestClearCountRewardList = questManager.GetQuestClearCountRewardList( ID );
			SpecialClearConditionRewardList = questManager.GetQuestSpecialClearRewardList( ID );
			SortieConditionSet = questManager.GetQuestSortieConditionSet( ID );

			// クエスト変更情報
			QuestTransformationList.Clear();
			for( int i = 0; i < _transformationIDs.Count; ++i ) {
				QuestTransformationList.Add( questManager.GetQuestTransformation( _transformationIDs[i] ) );
			}

			// 前提クエスト
			if( _previousQuestId != null ) {
				// Resolved through the same manager, so the previous quest must already be loaded
				// for the lookup to find it.
				PreviousQuest = questManager.GetQuest( _previousQuestId.Value );
			}

			// 開放条件
			_openConditions.Clear();

			for( int i = 0; i < _openConditionIds.Count; ++i )
            {
				_openConditions.Add( questManager.GetQuestOpenCondition( _openConditionIds[i] ) );
			}

			// 時間条件
			TimeConditionGroupSet = _timeConditionSetID == null ? null : DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet( _timeConditionSetID.Value );
		}

		/// <summary>
		/// The four ID maps are built before the main query so that each quests row can take its
		/// lists as it is read.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataQuest> questDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			var routeIDsDict = new DRDataDictionary<long, List<long> >();
			LoadQuestRouteIDsFromDB( ref routeIDsDict );

			var treasureIDsDict = new DRDataDictionary<long, List<long> >();
			LoadQuestTreasureIDsFromDB( ref treasureIDsDict );

			var transformIDsDict = new DRDataDictionary<long, List<long> >();
			LoadQuestTransformIDsFromDB( ref transformIDsDict );

			var openConditionIDsDict = new DRDataDictionary<long, List<long> >();
			LoadQuestOpenConditionIDsFromDB( ref openConditionIDsDict );

			// Any exception ends loading silently. Quests already added stay in questDict.
			try {
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( SELECT_ALL ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							// col must advance in exactly the column order of SELECT_ALL. A new
							// column needs its read inserted at the matching position.
							int col = 0;
							long id = reader.GetInt64( col ); col++;
							string name = reader.GetString( col ); col++;
							int difficulty = reader.GetInt32( col ); col++;
							int staminaRequired = reader.GetInt32( col ); col++;
							long? rewardSetID = reader.IsDBNull( col ) ? new long?() : (long?)reader.GetInt64( col ); col++;
							int orderNumber = reader.GetInt32( col ); col++;
							int mapX = reader.GetInt32( col ); col++;
							int mapY = reader.GetInt32( col ); col++;
							int bgid = reader.GetInt32( col ); col++;
							// The secret_type column supplies the sub quest type and technical
							// supplies the routine type. Nulls fall back to None and Normal.
							ESubQuestType subQuestType = reader.IsDBNull( col ) ? ESubQuestType.None : (ESubQuestType)reader.GetInt32( col ); col++;
							long questGroupID = reader.GetInt64( col ); col++;
							EQuestRoutineType routineType = reader.IsDBNull( col ) ? EQuestRoutineType.Normal : (EQuestRoutineType)reader.GetInt32( col ); col++;
							bool isEnemyLevelUp = reader.IsDBNull( col ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( col ) ); col++;
							bool isRouteTransformation = reader.IsDBNull( col ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( col ) ); col++;
							// The coefficient is stored as an integer and converted with
							// DRUtility.Data.DBIntegerToFloat. A null column keeps the coefficient
							// null.
							float? difficultyCoefficient = reader.IsDBNull( col ) ? new float?() : (float?)DRUtility.Data.DBIntegerToFloat( reader.GetInt32( col ) ); col++;
							long? previousQuestId = reader.IsDBNull( col ) ? new long?() : (long?)reader.GetInt64( col ); col++;
							long? timeConditionSetID = reader.IsDBNull( col ) ? new long?() : (long?)reader.GetInt64( col ); col++;
							bool isContinueImpossible = reader.IsDBNull( col ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( col ) ); col++;
							bool isSpecialContinueImpossible = reader.IsDBNull( col ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( col ) ); col++;
							int? levelUpLimit = reader.IsDBNull( col ) ? new int?() : (int?)reader.GetInt32( col ); col++;
							bool isBeginner = reader.IsDBNull( col ) ? false : DRUtility.Data.DBIntegerToBool( reader.GetInt32( col ) ); col++;
							int dailyClearLimit = reader.IsDBNull( col ) ? 0 : reader.GetInt32( col ); col++;
							long? questOpenConditionSetId = reader.IsDBNull( col ) ? new long?() : reader.GetInt64(col); col++;
							// A null column defaults the special clear threshold to 1.
							int specialClearConditionOpenClearCount = reader.IsDBNull( col ) ? 1 : reader.GetInt32(col); col++;
							EReviewType reviewType = reader.IsDBNull( col ) ? EReviewType.None : (EReviewType)reader.GetInt32( col ); col++;
							string reviewTitle = reader.IsDBNull( col ) ? string.Empty : reader.GetString( col ); col++;
							string reviewDescription = reader.IsDBNull( col ) ? string.Empty : reader.GetString( col ); col++;
							int? timeLimit = reader.IsDBNull( col ) ? new int?() : (int?)reader.GetInt32( col ); col++;

							// Integer map coordinates become the float components of the Vector2.
							Vector2 mapPosition = new Vector2( mapX, mapY );

							// Quests with no route, treasure or transformation rows get empty
							// lists instead of null.
							List<long> routeIDs = routeIDsDict.DRGetValue( id, false ) ?? new List<long>();
							List<long> treasureIDs = treasureIDsDict.DRGetValue( id, false ) ?? new List<long>();
							List<long> transformIDs = transformIDsDict.DRGetValue( id, false ) ?? new List<long>();
							// Open conditions are keyed by the quest's open condition set ID, not
							// by the quest ID.
							List<long> openConditionIDs = questOpenConditionSetId != null
								? openConditionIDsDict.DRGetValue( questOpenConditionSetId.Value, true )
								: new List<long>();

							DRDataQuest quest = new DRDataQuest( id, name, difficulty, staminaRequired, rewardSetID, orderNumber, mapPosition, bgid, subQuestType, questGroupID, routineType,
								isEnemyLevelUp, isRouteTransformation, difficultyCoefficient, previousQuestId, timeConditionSetID,
								isContinueImpossible, isSpecialContinueImpossible,
								levelUpLimit, isBeginner, dailyClearLimit, specialClearConditionOpenClearCount, reviewType, reviewTitle, reviewDescription, timeLimit, routeIDs, treasureIDs, transformIDs, openConditionIDs );
							questDict.Add( quest.ID, quest );
						}
					}
				}
			} catch( Exception ) {
			}
		}

		/// <summary>
		/// Builds a quest_id to route ID list map, appending in the order the rows are read. The
		/// other three loaders follow the same pattern and also swallow exceptions.
		/// </summary>
		private static void LoadQuestRouteIDsFromDB( ref DRDataDictionary<long, List<long> > routeIDDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try {
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id , quest_id FROM quest_routes " ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							long id = reader.GetInt64( 0 );
							long questId = reader.GetInt64( 1 );
							List<long> idList = routeIDDict.DRGetValue( questId, false );
							if( idList == null ) {
								idList = new List<long>();
								routeIDDict.Add( questId, idList );
							}
							idList.Add( id );
						}
					}
				}
			} catch( Exception ) {
			}
		}

		private static void LoadQuestTreasureIDsFromDB( ref DRDataDictionary<long, List<long> > treasureIDDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try {
				// Stores treasure_id, not the row ID, so the list holds treasure IDs ready for
				// GetTreasure.
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT treasure_id , quest_id FROM quest_treasures " ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							long id = reader.GetInt64( 0 );
							long questId = reader.GetInt64( 1 );
							List<long> idList = treasureIDDict.DRGetValue( questId, false );
							if( idList == null ) {
								idList = new List<long>();
								treasureIDDict.Add( questId, idList );
							}
							idList.Add( id );
						}
					}
				}
			} catch( Exception ) {
			}
		}

		private static void LoadQuestTransformIDsFromDB( ref DRDataDictionary<long, List<long> > transformIDDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try {
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id , quest_id FROM quest_transformations " ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							long id = reader.GetInt64( 0 );
							long questId = reader.GetInt64( 1 );
							List<long> idList = transformIDDict.DRGetValue( questId, false );
							if( idList == null ) {
								idList = new List<long>();
								transformIDDict.Add( questId, idList );
							}
							idList.Add( id );
						}
					}
				}
			} catch( Exception ) {
			}
		}

		private static void LoadQuestOpenConditionIDsFromDB( ref DRDataDictionary<long, List<long> > openConditionIDDict )
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try {
				// Grouped by set_id, because quests refer to a condition set rather than to single
				// conditions.
				using( Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id , set_id FROM quest_open_conditions " ) ) {
					if( reader.HasRows ) {
						while( reader.Read() ) {
							long id = reader.GetInt64( 0 );
							long setId = reader.GetInt64( 1 );
							List<long> idList = openConditionIDDict.DRGetValue( setId, false );
							if( idList == null ) {
								idList = new List<long>();
								openConditionIDDict.Add( setId, idList );
							}
							idList.Add( id );
						}
					}
				}
			} catch( Exception ) {
			}
		}
	}
}
