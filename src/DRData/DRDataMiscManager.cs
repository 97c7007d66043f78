/*
 * Holds the client's miscellaneous master and user data in memory: events, home events, event
 * topics, composition events, tips, time conditions, options, option settings, invites, user
 * invites, the tutorial and a fixed battle-field grid. Loading follows the database-initialization
 * interfaces. The Pre* methods load and link tips and the tutorial, InitializeFromDB clears and
 * reloads each dictionary, and LinkDataReferences then connects the loaded records. Queries filter
 * the loaded data by current server time and device platform. ReplaceRecord writes a changed row
 * to the database and refreshes the cached record for the user_invites and user_options tables.
 */
namespace DRData
{
	public class DRDataMiscManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager, IDRDatabasePreInitialized
	{
		/// <summary>
		/// Indexed as [row, column]: 20 rows along z and 12 columns along x, filled by
		/// InitializeBattleField.
		/// </summary>
		public DRDataBattleField[,] BattleFields;

		public DRDataMiscManager()
		{
			// Only the array is allocated here. Its cells stay null until InitializeFromDB runs
			// InitializeBattleField.
			BattleFields = new DRDataBattleField[20, 12];
		}

		/// <summary>
		/// Loads only tips and the tutorial. InitializeFromDB later clears and reloads both of them
		/// again.
		/// </summary>
		public void PreInitializeFromDB()
		{
			// Tip.
			InitializeFromDBTips();
			// Tutorial.
			InitializeFromDBTutorial();
		}
		
		/// <summary>
		/// Tutorial is null until a load has set it, so a load must run before this.
		/// </summary>
		public void PreInitializeFromNonThreadSafe()
		{
			// Tutorial.
			Tutorial.InitializeFromNonThreadSafe();
		}

		public void PreLinkDataReferences()
		{
			// Tip.
			foreach (DRDataTip targetTip in TipDict.Values)
			{
				targetTip.LinkDataReferences();
			}
			
			// Tutorial.
			Tutorial.LinkDataReferences();
		}

		public void PrePostInitialization()
		{
		}

		/// <summary>
		/// The order matters for the tutorial and the player's option settings.
		/// InitializeFromDBTutorial replaces the Tutorial object, so the Tutorial.InitializeFromDB
		/// call at the end runs on the new instance. InitializeFromDBOptionSettings compares each
		/// row with DRDataUserManager.PlayerID as it stands when this runs.
		/// </summary>
		public void InitializeFromDB()
		{
			// Event.
			InitializeFromDBEvents();

			// Roppu Day初期化
			InitializeFromDBTopEvents();

			// Event Topics.
			InitializeFromDBEventTopics();
			
			// Composition Event.
			InitializeFromDBCompositionEvents();
			
			// Tip.
			InitializeFromDBTips();

			// Time Condition.
			InitializeFromDBTimeConditionGroups();

			// Time Condition Set.
			InitializeFromDBTimeConditionGroupSets();

			// Battle Field.
			InitializeBattleField();

			// Option.
			InitializeFromDBOptions();

			// Option Setting.
			InitializeFromDBOptionSettings();

			// Tutorial.
			InitializeFromDBTutorial();

			// Invites
			InitializeFromDBInvites();

			// UserInvites
			InitializeFromDBUserInvites();

			// Tutorial.
			Tutorial.InitializeFromDB();
			
		}

		public void InitializeFromNonThreadSafe()
		{
			// Tutorial.
			Tutorial.InitializeFromNonThreadSafe();
		}
		
		/// <summary>
		/// Walks each dictionary filled by InitializeFromDB and links its records, so it has to
		/// follow that load. Entries added later through ReplaceRecord are linked there instead.
		/// </summary>
		public void LinkDataReferences()
		{
			// Event.
			foreach (DRDataEvent targetEvent in _eventDict.Values)
			{
				targetEvent.LinkDataReferences();
			}

			//TopEvent
			foreach (DRDataHomeEvent targetHomeEvent in _homeEventDict.Values)
			{
				targetHomeEvent.LinkDataReferences();
			}

			// Event Topics.
			foreach (DRDataEventTopics targetEventTopics in _eventTopicsDict.Values)
			{
				targetEventTopics.LinkDataReferences();
			}
			
			// Composition Event.
			foreach (DRDataCompositionEvent targetCompositionEvent in _compositionEventDict.Values)
			{
				targetCompositionEvent.LinkDataReferences();
			}
			
			// Tip.
			foreach (DRDataTip targetTip in TipDict.Values)
			{
				targetTip.LinkDataReferences();
			}
			
			// Time Condition.
			foreach (DRDataTimeConditionGroup targetTimeCondition in _timeConditionGroupDict.Values)
			{
				targetTimeCondition.LinkDataReferences();
			}

			// Time Condition Set.
			foreach (DRDataTimeConditionGroupSet targetTimeConditionSet in _timeConditionGroupSetDict.Values)
			{
				targetTimeConditionSet.LinkDataReferences();
			}

			// Option.
			foreach (DRDataOption targetOption in _optionDict.Values)
			{
				targetOption.LinkDataReferences();
			}

			// Option Setting.
			foreach (DRDataOptionSetting targetPlayerOptionSetting in PlayerOptionSettingDict.Values)
			{
				targetPlayerOptionSetting.LinkDataReferences();
			}

			// Invie
			foreach (DRDataInvites targetInvite in _invitesDict.Values)
			{
				targetInvite.LinkDataReferences();
			}
			
			// Each user-invite record exposes an Invites reference, which GetNowInviteCount
			// compares by ID.
			foreach (DRDataUserInvites targetUserInvite in UserInvitesDict.Values)
			{
				targetUserInvite.LinkDataReferences();
			}

			// Tutorial.
			Tutorial.LinkDataReferences();
		}
		
		public void PostInitialization()
		{
		}

		public DRDataDictionary<long, DRDataTip> TipDict
		{
			get
			{
				return _tipDict;
			}
		}

		public DRDataDictionary<EOptionSettingType, DRDataOptionSetting> PlayerOptionSettingDict
		{
			get
			{
				return _playerOptionSettingDict;
			}
		}

		// Tutorial
		public DRDataTutorial Tutorial
		{
			get;
			private set;
		}

		public DRDataDictionary<long,DRDataUserInvites> UserInvitesDict
		{
			get
			{
				return _userInvitesDict;
			}
		}

		/// <summary>
		/// Takes the first active invite in dictionary enumeration order, then returns InviteCount
		/// from the user-invite record whose Invites.ID matches it. It returns 0 when no invite is
		/// active or no record matches.
		/// </summary>
		public int GetNowInviteCount()
		{
			var nowInvite = GetActiveInvite();
			if (nowInvite != null && 0 < nowInvite.Count)
			{
				foreach (DRDataUserInvites target in UserInvitesDict.Values)
				{
					if (nowInvite[0].ID == target.Invites.ID)
					{
						return target.InviteCount;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// アクティヴなイベントを取得
		/// </summary>
		public System.Collections.Generic.List<DRDataEvent> GetActiveEvents()
		{
			return GetActiveEvents( DetectPlatformType() );
		}
		/// <summary>
		/// Keeps events that allow this platform and are available at the current server time, then
		/// sorts them by descending Priority. For example, priorities 3, 10 and 5 come out as 10,
		/// 5, 3. List.Sort is not stable, so events with equal priority may come out in any order.
		/// </summary>
		private System.Collections.Generic.List<DRDataEvent> GetActiveEvents( EPlatformType platformType )
		{
			// リストを生成
			System.Collections.Generic.List<DRDataEvent> resultList = new System.Collections.Generic.List<DRDataEvent>();
			
			System.DateTime nowTime = DRServerTime.Time;
			
			foreach ( DRDataEvent targetEvent in _eventDict.Values )
			{
				bool isPlatformFlag = DoesPlatformTypeContainPlatformType( targetEvent.PlatformType, platformType );

				// 有効なイベントならば
				if ( isPlatformFlag && targetEvent.IsAvailable(nowTime) )
				{
					resultList.Add(targetEvent);
				}
			}
			
			// ソート
			resultList.Sort( delegate (DRDataEvent element1, DRDataEvent element2)
			{
				return element2.Priority - element1.Priority; 
			});
			
			return resultList;
		}

		/// Roppu Day取得
		public System.Collections.Generic.List<DRDataHomeEvent> GetActiveHomeEvents()
		{
			return GetActiveHomeEvents(DetectPlatformType());
		}
		
		/// <summary>
		/// Same filter and descending-priority sort as GetActiveEvents, applied to home events.
		/// </summary>
		private System.Collections.Generic.List<DRDataHomeEvent> GetActiveHomeEvents(EPlatformType platformType)
		{
			// リストを生成
			System.Collections.Generic.List<DRDataHomeEvent> resultList = new System.Collections.Generic.List<DRDataHomeEvent>();
			
			System.DateTime nowTime = DRServerTime.Time;

			foreach (DRDataHomeEvent targetHomeEvent in _homeEventDict.Values)
			{
				bool isPlatformFlag = DoesPlatformTypeContainPlatformType(targetHomeEvent.PlatformType, platformType);
				
				// 有効なイベントならば
				if (isPlatformFlag && targetHomeEvent.IsAvailable(nowTime) )
				{
					resultList.Add(targetHomeEvent);
				}
			}
			
			// ソート
			resultList.Sort( delegate (DRDataHomeEvent element1, DRDataHomeEvent element2)
			                {
				return element2.Priority - element1.Priority; 
			});
			
			return resultList;
		}

		/// <summary>
		/// There is no platform filter and no sort; the order follows dictionary enumeration.
		/// </summary>
		public System.Collections.Generic.List<DRDataEventTopics> GetActiveEventTopics()
		{
			// リストを生成
			System.Collections.Generic.List<DRDataEventTopics> resultList = new System.Collections.Generic.List<DRDataEventTopics>();
			
			System.DateTime nowTime = DRServerTime.Time;

			foreach ( DRDataEventTopics targetEventTopics in _eventTopicsDict.Values )
			{
				// 有効なイベントならば
				if ( targetEventTopics.IsAvailable(nowTime) )
				{
					resultList.Add(targetEventTopics);
				}
			}
			
			return resultList;
		}

		public System.Collections.Generic.List<DRDataEventTopics> GetAllEventTopics()
		{
			// Returns a new list, so callers can change it without touching the dictionary. The
			// list includes topics that are not currently available.
			return new System.Collections.Generic.List<DRDataEventTopics>(_eventTopicsDict.Values);
		}

		/// <summary>
		/// アクティヴな合成イベント
		/// </summary>
		public DRDataCompositionEvent ActiveCompositionEvent
		{
			get
			{
				// Returns the first composition event whose date range contains the server time,
				// or null. If ranges overlap, which event wins depends on dictionary enumeration
				// order.
				System.DateTime nowTime = DRServerTime.Time;
				// 開始日時->終了日時、を満たしているか確認する.
				foreach ( DRDataCompositionEvent targetCompositionEvent in _compositionEventDict.Values )
				{
					if ( targetCompositionEvent.DateRange.IsConditionMet( nowTime ) )
					{
						return targetCompositionEvent;
					}
				}
				return null;
			}
		}
		
		public System.Collections.Generic.List<DRDataInvites> GetActiveInvite()
		{
			return GetActiveInvite( DetectPlatformType() );
		}
		/// <summary>
		/// Keeps invites that are available at the current server time. The result is unsorted, and
		/// GetNowInviteCount uses its first element.
		/// </summary>
		private System.Collections.Generic.List<DRDataInvites> GetActiveInvite( EPlatformType platformType )
		{
			// リストを生成
			System.Collections.Generic.List<DRDataInvites> resultList = new System.Collections.Generic.List<DRDataInvites>();
			
			System.DateTime nowTime = DRServerTime.Time;
			
			foreach ( DRDataInvites targetInvites in _invitesDict.Values )
			{
				// 有効なイベントならば
				if ( targetInvites.IsAvailable(nowTime) )
				{
					resultList.Add(targetInvites);
				}
			}
			
			return resultList;
		}

		/// <summary>
		/// 時間条件グループを取得
		/// </summary>
		public DRDataTimeConditionGroup GetTimeConditionGroup( long id )
		{
			return _timeConditionGroupDict.DRGetValue( id, true );
		}
		
		/// <summary>
		/// 時間条件グループセットを取得
		/// </summary>
		public DRDataTimeConditionGroupSet GetTimeConditionGroupSet( long id )
		{
			return _timeConditionGroupSetDict.DRGetValue( id, true );
		}
		
		/// <summary>
		/// ゲームチュートリアルの進行度を変更する.
		/// </summary>
		/// <param name="progress"></param>
		public void SetTutorialProgress( ETutorialProgress progress )
		{
			// Progress is written through the tutorial's PlayerPrefs method, so it needs Tutorial
			// to be loaded.
			Tutorial.WritePlayerPrefsTutorialProgress( progress );
		}
		
		/// <summary>
		/// ゲームチュートリアルを終了済みにする
		/// </summary>
		public void SetFinishedTutorialProgress()
		{
			Tutorial.SetFinishedTutorialProgress();
		}

		/// <summary>
		/// Invitesを取得
		/// </summary>
		public DRDataInvites GetInvites(long id)
		{
			return _invitesDict.DRGetValue(id, true);
		}

		public DRDataUserInvites GetUserInvites(long id)
		{
			return UserInvitesDict.DRGetValue(id, true);
		}

		private DRDataDictionary<long, DRDataTip> _tipDict = new DRDataDictionary<long, DRDataTip>();

		private DRDataDictionary<long, DRDataEvent> _eventDict = new DRDataDictionary<long, DRDataEvent>();

		private DRDataDictionary<long, DRDataEventTopics> _eventTopicsDict = new DRDataDictionary<long, DRDataEventTopics>();

		private DRDataDictionary<long, DRDataHomeEvent> _homeEventDict = new DRDataDictionary<long, DRDataHomeEvent>();

		private DRDataDictionary<long, DRDataCompositionEvent> _compositionEventDict = new DRDataDictionary<long, DRDataCompositionEvent>();

		private DRDataDictionary<long, DRDataTimeConditionGroup> _timeConditionGroupDict = new DRDataDictionary<long, DRDataTimeConditionGroup>();
		
		private DRDataDictionary<long, DRDataTimeConditionGroupSet> _timeConditionGroupSetDict = new DRDataDictionary<long, DRDataTimeConditionGroupSet>();

		private DRDataDictionary<long, DRDataOption> _optionDict = new DRDataDictionary<long, DRDataOption>();

		/// <summary>
		/// Holds every user's option settings keyed by record id. ReplaceOptionSetting looks
		/// records up here by that id.
		/// </summary>
		private DRDataDictionary<long, DRDataOptionSetting> _optionSettingDict = new DRDataDictionary<long, DRDataOptionSetting>();
		
		/// <summary>
		/// Holds the subset of settings owned by the player, keyed by option type, and shares the
		/// same objects as _optionSettingDict.
		/// </summary>
		private DRDataDictionary<EOptionSettingType, DRDataOptionSetting> _playerOptionSettingDict = new DRDataDictionary<EOptionSettingType, DRDataOptionSetting>();

		private DRDataDictionary<long, DRDataUserInvites> _userInvitesDict = new DRDataDictionary<long, DRDataUserInvites>();

		private DRDataDictionary<long, DRDataInvites> _invitesDict = new DRDataDictionary<long, DRDataInvites>();


		private void InitializeFromDBEvents()
		{
			// Each loader clears its dictionary first, so a repeated InitializeFromDB starts empty
			// instead of adding onto the previous load.
			_eventDict.Clear();
			DRDataEvent.LoadFromDB( ref _eventDict );
		}

		private void InitializeFromDBTopEvents()
		{
			_homeEventDict.Clear();

			DRDataHomeEvent.LoadFromDB( ref _homeEventDict );
		}

		private void InitializeFromDBEventTopics()
		{
			_eventTopicsDict.Clear();

			DRDataEventTopics.LoadFromDB( ref _eventTopicsDict );
		}
		
		private void InitializeFromDBCompositionEvents()
		{
			_compositionEventDict.Clear();

			DRDataCompositionEvent.LoadFromDB( ref _compositionEventDict );
		}

		private void InitializeFromDBTips()
		{
			_tipDict.Clear();
			
			DRDataTip.LoadFromDB( ref _tipDict );
		}

		private void InitializeBattleField()
		{
			// Panels are 1 unit apart. x runs from -5.5 to 5.5 across the 12 columns, and z runs
			// from 9.5 down to -9.5 across the 20 rows. For example, [0,0] sits at (-5.5, 0, 9.5)
			// and [19,11] at (5.5, 0, -9.5), so the grid is centred on the origin.
			UnityEngine.Vector3 startPosition = new UnityEngine.Vector3(-5.5f, 0, 9.5f);
			
			for ( int yIndex = 0; yIndex < 20; ++yIndex )
			{
				for ( int xIndex = 0; xIndex < 12; ++xIndex )
				{
					UnityEngine.Vector3 panelPosition = new UnityEngine.Vector3( startPosition.x + (xIndex * 1f), 0, startPosition.z - (yIndex * 1f));
					BattleFields[yIndex, xIndex] = new DRDataBattleField(yIndex, xIndex, panelPosition);
				}
			}
		}

		/// Time Condition
		private void InitializeFromDBTimeConditionGroups()
		{
			_timeConditionGroupDict.Clear();
			
			DRDataTimeConditionGroup.LoadFromDB( ref _timeConditionGroupDict );
		}

		/// Time Condition Set
		private void InitializeFromDBTimeConditionGroupSets()
		{
			_timeConditionGroupSetDict.Clear();
			
			DRDataTimeConditionGroupSet.LoadFromDB( ref _timeConditionGroupSetDict );
		}

		/// <summary>
		/// Initializes data user option.
		/// </summary>
		private void InitializeFromDBOptions()
		{
			_optionDict.Clear();

			DRDataOption.LoadFromDB(ref _optionDict);
		}

		/// <summary>
		/// Initializes User Option Setting data
		/// </summary>
		private void InitializeFromDBOptionSettings()
		{
			_optionSettingDict.Clear();
			
			DRDataOptionSetting.LoadFromDB( ref _optionSettingDict );

			// A new dictionary replaces the old one instead of being cleared. Callers that kept
			// the previous PlayerOptionSettingDict reference still see the old contents.
			_playerOptionSettingDict = new DRDataDictionary<EOptionSettingType, DRDataOptionSetting>();

			foreach(DRDataOptionSetting targetOptionSetting in _optionSettingDict.Values)
			{
				if (targetOptionSetting.UserID == DRDataUserManager.PlayerID)
				{	
					_playerOptionSettingDict.Add(targetOptionSetting.OptionType, targetOptionSetting);
				}
			}
		}

		// Tutorial.
		private void InitializeFromDBTutorial()
		{
			// Replaces the Tutorial instance, so its non-thread-safe setup and linking must be run
			// again on the new object.
			Tutorial = DRDataTutorial.LoadFromDB();
		}

		// Invites
		private void InitializeFromDBInvites()
		{
			_invitesDict.Clear();
			
			DRDataInvites.LoadFromDB( ref _invitesDict );
		}
		// UserInvites
		private void InitializeFromDBUserInvites()
		{
			_userInvitesDict.Clear();
			
			DRDataUserInvites.LoadFromDB( ref _userInvitesDict );
		}

		/// <summary>
		/// Ignores a null or empty table name or data. When the database reports no modification,
		/// the cache is left as it is. Only user_invites and user_options refresh cached records;
		/// rows of other tables change in the database only.
		/// </summary>
		public void ReplaceRecord(string tableName, string data)
		{
			if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(data))
			{
				return;
			}

			bool isModified = DRDatabaseManager.Instance.ReplaceRecord(tableName, data);
			
			if (!isModified)
			{
				return;
			}

			// The record id is taken from the CSV row and picks the cached record to reload.
			long id = DRUtility.Data.GetIDFromCsv(data);

			switch(tableName)
			{
				case "user_invites":
					ReplaceUserInvites(id);
					break;
				case "user_options":
					ReplaceOptionSetting(id);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Finds the cached record by a linear search on ID, then reloads and relinks it in place.
		/// When none matches, a new record is built from the database by id, linked, and added
		/// under its InviteID key.
		/// </summary>
		private void ReplaceUserInvites(long id)
		{
			DRDataUserInvites target = null;
			foreach (DRDataUserInvites targetInvites in UserInvitesDict.Values)
			{
				if (targetInvites.ID == id)
				{
					target = targetInvites;
				}
			}
			if (target != null)
			{
				target.InitializeFromDB();
				target.LinkDataReferences();
			}
			else
			{
				target = new DRDataUserInvites(id);
				target.LinkDataReferences();
				UserInvitesDict.Add(target.InviteID, target);
			}
		}

		private void ReplaceOptionSetting(long id)
		{
			// The else branch below runs when the indexer yields null for an id that was not
			// loaded before.
			DRDataOptionSetting target = _optionSettingDict[id];
			
			if(target != null)
			{
				// The record is reloaded in place. The player dictionary holds the same object, so
				// it sees the new Value without being re-added.
				_optionSettingDict[id].InitializeFromDB();
				_optionSettingDict[id].LinkDataReferences();
			}
			else
			{
				target = new DRDataOptionSetting(id);
				_optionSettingDict.Add(id, target);
				
				// A new setting that belongs to the player is also registered by option type,
				// which keeps the two dictionaries consistent.
				if (target.UserID == DRDataUserManager.PlayerID)
				{
					PlayerOptionSettingDict.Add(target.OptionType, target);
				}
			}
		}

		/// <summary>
		/// チュートリアルのDB読み込みをする
		/// </summary>
		public void TutorialInitializeFromDB()
		{
			InitializeFromDBTutorial();
		}

		/// <summary>
		/// メインスレッド以外から呼ぶ初期化(主にLoaderの種類を作る)
		/// </summary>
		public void TutorialInitializeFromNonThreadSafe()
		{
			Tutorial.InitializeFromNonThreadSafe();			
		}

		/// <summary>
		/// 生成後に他データとデータ連結
		/// </summary>
		public void TutorialLinkDataReferences()
		{
			Tutorial.LinkDataReferences();			
		}

		private EPlatformType DetectPlatformType()
		{
			// Android and iPhone map to their own types, and any other runtime, such as the
			// editor, maps to All.
			switch(UnityEngine.Application.platform)
			{
				case UnityEngine.RuntimePlatform.Android:
					return EPlatformType.Android;
				case UnityEngine.RuntimePlatform.IPhonePlayer:
					return EPlatformType.iOS;
				default:
					return EPlatformType.All;
			}
		}

		/// <summary>
		/// Tells whether data tagged platformParent applies on device type platformChild. Android
		/// data matches All or Android devices, iOS data matches All or iOS devices, and All data
		/// matches any of the three. For example, Android data on an iOS device gives false, while
		/// in the editor (All) data for either platform passes. Any other parent value gives false.
		/// </summary>
		private bool DoesPlatformTypeContainPlatformType(EPlatformType platformParent, EPlatformType platformChild)
		{
			bool result = false;
			switch(platformParent)
			{
				case EPlatformType.Android:
					result = (platformChild == EPlatformType.All || platformChild == EPlatformType.Android) ? true : false;
					break;
				case EPlatformType.iOS:
					result = (platformChild == EPlatformType.All || platformChild == EPlatformType.iOS) ? true : false;
					break;
				case EPlatformType.All:
					result = (platformChild == EPlatformType.All || platformChild == EPlatformType.Android || platformChild == EPlatformType.iOS) ? true : false;

					break;
			}

			return result;
		}
	}
}
