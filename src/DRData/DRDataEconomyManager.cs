/*
 * Keeps the player's economy data in memory: master records and user rows read by ID from the
 * local SQLite database, currency balances from the player's users row, and views computed from
 * them at server time, such as which gacha tables are active or what a draw costs. Loading has two
 * phases. InitializeFromDB fills each dictionary with one object per selected ID, and
 * LinkDataReferences then asks every object to resolve its references and builds the shop and
 * time-service lookups. After that, server data arrives through ReplaceData, UpdateData and
 * DeleteData, which write the database first and then refresh, add or remove the matching cached
 * object. The "new" flags, the accessed mission IDs and the time-service execution date are kept
 * in PlayerPrefs instead of the database.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// InitializeFromDB must run before LinkDataReferences, because linking walks the dictionaries
	/// that loading fills. Linking also reads GachaTutorialTable and the shop with ID 2 without a
	/// null check, so loading must have produced both.
	/// </summary>
	public class DRDataEconomyManager :
		IDRDatabaseInitialized
		, IDRDatabaseInitializedManager
	{
		//////////////////////
		// フィールド メンバー //
		//////////////////////
		private DRDataDictionary<long, DRDataRewardSet> _rewardSetDict = new DRDataDictionary<long, DRDataRewardSet> ();
		/// <summary>
		/// Every gacha row goes here, and each row also goes into at most one of the type-specific
		/// dictionaries below. Both hold the same object instance, so relinking or refreshing it
		/// through one dictionary shows up in the other.
		/// </summary>
		private DRDataDictionary<long, DRDataGachaTable> _allGachaTableDict = new DRDataDictionary<long, DRDataGachaTable>();
		private DRDataDictionary<long, DRDataGachaTable> _gachaPaidTableDict = new DRDataDictionary<long, DRDataGachaTable>();
		private DRDataDictionary<long, DRDataGachaTable> _gachaFriendPointTableDict = new DRDataDictionary<long, DRDataGachaTable>();
		private DRDataDictionary<long, DRDataGachaTable> _gachaHighFriendPointTableDict = new DRDataDictionary<long, DRDataGachaTable>();
		private DRDataDictionary<long, DRDataGachaFeaturedUnit> _gachaFeaturedUnitDict = new DRDataDictionary<long, DRDataGachaFeaturedUnit> ();
		/// <summary>
		/// The outer key is the row's ticket_id cast to ETicketType. Each inner dictionary holds
		/// the Equipment and Ticket gacha tables paid for with that ticket.
		/// </summary>
		private DRDataDictionary<ETicketType, DRDataDictionary<long, DRDataGachaTable>> _gachaTicketTableDictDict = new DRDataDictionary<ETicketType, DRDataDictionary<long, DRDataGachaTable>>();
		private DRDataDictionary<long, DRDataSpecificGacha> _specificGachaDict = new DRDataDictionary<long, DRDataSpecificGacha>();
		private DRDataDictionary<long, DRDataGachaConsumptionAmountSet> _gachaConsumptionAmountSetDict = new DRDataDictionary<long, DRDataGachaConsumptionAmountSet>();
		private DRDataDictionary<long, DRDataGachaConsumptionAmount> _gachaConsumptionAmountDict = new DRDataDictionary<long, DRDataGachaConsumptionAmount>();
		private DRDataDictionary<long, DRDataGachaBonusStep> _gachaBonusStepDict = new DRDataDictionary<long, DRDataGachaBonusStep>();
		/// <summary>
		/// InitializeFromNonThreadSafe replaces this list's contents, and callers only ever get
		/// copies of it through GetGachaWinnerList.
		/// </summary>
		private List<DRGachaWinner> _gachaWinnerList = new List<DRGachaWinner> ();
		private DRDataDictionary<long, DRDataShopBonus> _shopBonusDict = new DRDataDictionary<long, DRDataShopBonus>();
		private DRDataDictionary<long, DRDataShopProduct> _shopProductDict = new DRDataDictionary<long, DRDataShopProduct>();
		private DRDataDictionary<long, DRDataLoginBonusTable> _loginBonusTableDict = new DRDataDictionary<long, DRDataLoginBonusTable>();
		private DRDataDictionary<long, DRDataLoginTotalBonus> _loginTotalBonusDict = new DRDataDictionary<long, DRDataLoginTotalBonus>();
		/// <summary>
		/// Holds the last count taken from DRTemporaryGameData. It stays 0 until a count has
		/// arrived there.
		/// </summary>
		private int _loginTotalCount = 0;
		private DRDataDictionary<long, DRDataItem> _itemDict = new DRDataDictionary<long, DRDataItem>();
		private DRDataDictionary<long, DRDataTicket> _ticketDict = new DRDataDictionary<long, DRDataTicket>();
		private DRDataDictionary<long, DRDataShop> _shopDict = new DRDataDictionary<long, DRDataShop>();
		/// <summary>
		/// Keyed by gacha_id from user_gachas, not by the user row's own id. GetUserGacha and
		/// GetGachaDrewCount are therefore looked up with a gacha table ID.
		/// </summary>
		private DRDataDictionary<long, DRDataUserGacha> _userGacha = new DRDataDictionary<long, DRDataUserGacha>();
		private DRDataDictionary<long, DRDataMission> _missionDict = new DRDataDictionary<long, DRDataMission>();
		/// <summary>
		/// Both accessed-ID lists are loaded from PlayerPrefs in the constructor and written back
		/// after every change. An ID that is missing from a list reads as "new".
		/// </summary>
		private List<long> _accessedTreasureIDs = new List<long>();
		private List<long> _accessedGachaTableIDs = new List<long>();
		/// <summary>
		/// LinkDataReferences rebuilds this from GachaParameters, clearing it first so that linking
		/// again does not add the same division keys twice.
		/// </summary>
		private DRDataDictionary<ETimeServiceGachaDivision, DRDataTimeConditionClockRange> _timeServiceGachaDict = new DRDataDictionary<ETimeServiceGachaDivision, DRDataTimeConditionClockRange>();
		private DRDataDictionary<long, DRDataRebirthsTable> _reBirthsDict = new DRDataDictionary<long, DRDataRebirthsTable>();
		private DRDataDictionary<long, DRDataFragmentSoulExchangeReward> _fragmentSoulExchangeRewardDict = new DRDataDictionary<long, DRDataFragmentSoulExchangeReward>();
		private DRDataDictionary<long, DRDataRingExchangeReward> _ringExchangeRewardDict = new DRDataDictionary<long, DRDataRingExchangeReward>();
		private DRDataDictionary<long, DRDataPartyPossession> _partyPossessionDict = new DRDataDictionary<long, DRDataPartyPossession>();

		// 通貨 : 宝箱
		public DRDataDictionary<long, DRDataTreasure> TreasureDict { get; private set;}
		/// <summary>
		/// Keyed by the treasure_groups master ID. ReplaceData and UpdateData both refresh entries
		/// in this dictionary.
		/// </summary>
		public DRDataDictionary<long, DRDataTreasureSet> TreasureSetDict { get; private set;}

		// プレイヤー所有報酬
		public DRDataDictionary<long, DRDataItemOwned> ItemOwnedDict { get; private set;}
		/// <summary>
		/// Keyed by the master ticket_id, while each value is built from its user_tickets row id.
		/// That is why ReplaceUserTicket has to scan the values to find a row by its id.
		/// </summary>
		public DRDataDictionary<long, DRDataTicketOwned> TicketOwnedDict { get; private set;}

		/// <summary>
		/// Keyed by user_presents row id. ReplaceData adds or refreshes entries, DeleteData removes
		/// them, and ResetPresentBox rebuilds the whole dictionary.
		/// </summary>
		public DRDataDictionary<long, DRDataPresent> PresentBox { get; private set;}	// プレゼントボックス

		public List<DRSerialCode> SerialCodes { get; private set; }	// プロモーションコード

		// 通貨 : ゴールド
		public int Gold { get; private set;}

		/// <summary>
		/// Read through to the parameter manager on each access rather than cached, so it follows
		/// parameter reloads.
		/// </summary>
		public int GoldMax { get{ return DRDataManager.Instance.ParameterManager.UserParameters.GoldMax; } }

		// 通貨 : フレンドポイント
		public int FriendPoints { get; private set; }
		/// <summary>
		/// The moment friend points become fully charged. NowChargeFriendPoints counts backwards
		/// from this time against server time.
		/// </summary>
		public DateTime FriendPointCompleteChargeTime { get; private set; }
		/// <summary>
		/// NowChargeFriendPoints is computed on every read, so a value set here takes effect on the
		/// next read.
		/// </summary>
		public void DebugFriendPointCompleteChargeTime(DateTime value){
			FriendPointCompleteChargeTime = value;
		}

		public int MagicStones { get; private set; }	// 通貨 : 魔法石
		public int FragmentSoul { get; private set; }	// 通貨 : かけらソウル
		public int SortieNumberParts { get; private set; }	// 通貨 : 出撃番号パーツ
		public int MagicCoins { get; private set; }	// 通貨 : マジックコイン
		public int Ring { get; private set; }	// 通貨 : リング

		// 購買機能用
		public DRDataShop ShopPaidCurrency { get; private set;}	// 課金通貨(ダイヤ)
		public DRDataShop ShopFeedbackStone { get; private set;}	// アプリ内フィードバックで獲得した魔法石
		/// <summary>
		/// These continue and stamina costs are read live from EconomyParameters, so they never go
		/// stale after the parameters change.
		/// </summary>
		public int CostContinue{get{return DRDataManager.Instance.ParameterManager.EconomyParameters.CostContinue;}}
		public bool IsUseSpecialContinue{get{return DRDataManager.Instance.ParameterManager.EconomyParameters.IsUseSpecialContinue;}}
		public int CostSpecialContinue{get{return DRDataManager.Instance.ParameterManager.EconomyParameters.CostSpecialContinue;}}
		public int SpecialContinueRecoverSkillGauge{get{return DRDataManager.Instance.ParameterManager.EconomyParameters.SpecialContinueRecoverSkillGauge;}}
		public int CostStaminaRecover{get{return DRDataManager.Instance.ParameterManager.EconomyParameters.CostStaminaRecover;}}
		/// <summary>
		/// Each of these three maps a platform to the product in shop 2 that sells the matching
		/// expansion item. LinkDataReferences fills them.
		/// </summary>
		public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionFriendsDict { get; private set;}
		public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionUnitsDict { get; private set;}
		public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionEquipmentsDict { get; private set;}

		/// <summary>
		/// ログイン総合ボーナスの累計ログイン回数
		/// </summary>
		public int LoginTotalCount {
			// Reading this property has a side effect. A pending count in temporary data is copied
			// into the cache and its slot is set to null, so each count arriving from the server
			// is applied only once and later reads return the cached value.
			get {
				if (DRTemporaryGameData.DataSystem.TotalLoginCount != null)
				{
					_loginTotalCount = (int)DRTemporaryGameData.DataSystem.TotalLoginCount;
					DRTemporaryGameData.DataSystem.TotalLoginCount = null;
				}
				return _loginTotalCount;
			}
		}

		/// <summary>
		/// 日替わりボーナス無いでアクティブなログインボーナステーブルを返します
		/// </summary>
		/// <value>The active login bonus table.</value>
		public DRDataLoginBonusTable ActiveLoginBonusTable {
			get{
				// The server time is read once, so every table is tested against the same instant.
				DateTime serverTime = DRServerTime.Time;
				// Returns the first table, in the dictionary's enumeration order, whose date range
				// contains server time. If ranges overlap, that order decides the winner. Returns
				// null when no range matches.
				foreach(DRDataLoginBonusTable data in _loginBonusTableDict.Values)
				{
					if( data.DateRange.IsConditionMet( serverTime ) )
					{
						return data;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// 日替わりボーナスデータをListにして返します
		/// </summary>
		/// <returns>The sorted login total bonus.</returns>
		public  List<DRDataLoginTotalBonus> GetSortedLoginTotalBonus()
		{
			// Sorting a copy leaves the dictionary untouched. The order is ascending by Count, so
			// counts 10, 1 and 5 come back as 1, 5, 10.
			List<DRDataLoginTotalBonus> sortList = new List<DRDataLoginTotalBonus>( _loginTotalBonusDict.Values );
			sortList.Sort( delegate (DRDataLoginTotalBonus x, DRDataLoginTotalBonus y) {
				return x.Count - y.Count;
			});
			return sortList;
		}

		/// <summary>
		/// プロモーションコード取得（有効なものをListにして返す）
		/// </summary>
		public List<DRSerialCode> ActiveSerialCodeList{
			get{
				// Filters against the current server time on every read and returns a new list
				// each time.
				return SerialCodes.FindAll( data => (data.IsActive( DRServerTime.Time ) == true) );
			}
		}

		/// <summary>
		/// ガチャ系データ取得
		/// </summary>
		public List<DRDataGachaTable> ActiveAnnouncementGachaPaidTableList{
			// After the tutorial, this is the active paid list narrowed to tables flagged
			// Announcement. During the tutorial it is a one-element list holding
			// GachaTutorialTable.
			get{
				// チュートリアル中はチュートリアル用ガチャ以外はガチャ一覧から非表示
				if(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true){
					List<DRDataGachaTable> list = this.ActiveGachaPaidTableList;
					List<DRDataGachaTable> announcements = list.FindAll(t => t.Announcement == true);
					return announcements;
				}
				List<DRDataGachaTable> tutorialList = new List<DRDataGachaTable>();
				tutorialList.Add(GachaTutorialTable);
				return tutorialList;
			}
		}
		/// <summary>
		/// After the tutorial, this returns the paid tables that pass the date, rank and draw-count
		/// checks in GetActivePaidGachaTable. Before that, it returns only the tutorial table.
		/// </summary>
		public List<DRDataGachaTable> ActiveGachaPaidTableList{
			get{
				// チュートリアル中はチュートリアル用ガチャ以外はガチャ一覧から非表示
				if(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true){
					return GetActivePaidGachaTable(_gachaPaidTableDict);
				}
				List<DRDataGachaTable> list = new List<DRDataGachaTable>();
				list.Add(GachaTutorialTable);
				return list;
			}
		}
		/// <summary>
		/// Set while loading gacha tables, from a row whose type is Tutorial. If several such rows
		/// exist, the last one read wins.
		/// </summary>
		public DRDataGachaTable GachaTutorialTable;
		public DRDataGachaTable ActiveGachaFriendPointTable{
			get{ return GetActiveGachaTable( _gachaFriendPointTableDict ); }
		}
		public DRDataGachaTable ActiveGachaHighFriendPointTable{
			get{ return GetActiveGachaTable( _gachaHighFriendPointTableDict ); }
		}
		/// <summary>
		/// Returns the first active table in enumeration order, or null. The friend-point and
		/// high-friend-point properties both rely on it to pick a single table.
		/// </summary>
		private DRDataGachaTable GetActiveGachaTable(DRDataDictionary<long, DRDataGachaTable> tableDict)
		{
			DateTime serverTime = DRServerTime.Time;
			foreach( DRDataGachaTable data in tableDict.Values )
			{
				if( data.IsActive( serverTime ) )
				{
					return data;
				}
			}
			return null;
		}
		/// <summary>
		/// A table is kept only if all three checks pass. It must be active at server time. A
		/// positive DrawLimitRank that is lower than the player's level removes it, so a limit of
		/// 10 keeps the table at level 10 and drops it at level 11. A positive DrawLimitCount
		/// removes it once the next draw would exceed the limit. A null or zero limit means no
		/// limit.
		/// </summary>
		private List<DRDataGachaTable> GetActivePaidGachaTable(DRDataDictionary<long, DRDataGachaTable> tableDict)
		{
			DateTime serverTime = DRServerTime.Time;
			List<DRDataGachaTable> tableList = new List<DRDataGachaTable>();
			foreach (DRDataGachaTable data in tableDict.Values)
			{
				// 開催期間が終了していたら
				if(data.IsActive(serverTime) == false)
				{
					continue;
				}
				// プレイヤーレベル（ランク）制限がかかっているガチャか
				if(data.DrawLimitRank != null)
				{
					// 必要プレイヤーレベルを超えているか
					if(data.DrawLimitRank.Value > 0)
					{
						if (data.DrawLimitRank.Value < DRDataManager.Instance.UserManager.Player.Level)
						{
							continue;
						}
					}
				}
				// 回数制限がかかっているガチャか
				if(data.DrawLimitCount != null)
				{
					// 実行可能回数に届いているか（例：「35」回実行可能なのに「36」回実行しようとしている場合等）
					if(data.DrawLimitCount.Value > 0)
					{
						// Example: with a limit of 35 and 34 previous draws, count is 35 and the
						// table stays. With 35 previous draws, count is 36 and the table is
						// skipped.
						int count = this.GetGachaDrewCount(data.ID, data.MaxDrawCount) + 1;	// 「1」から始まるので +1 にする
						if (data.DrawLimitCount.Value < count)
						{
							continue;
						}
					}
				}
				// 開催チェック、使用制限チェック、回数制限チェック、全てパスした
				tableList.Add( data );
			}
			return tableList;
		}
		/// <summary>
		/// For each ticket type, gives at most one table: the first one whose ticket the player
		/// holds with an amount above 0, whose ticket is valid, and which is active. The break
		/// stops the search at that first match.
		/// </summary>
		public Dictionary<ETicketType, DRDataGachaTable> ActiveGachaTicketTableDict
		{
			get
			{
				DateTime serverTime = DRServerTime.Time;
				Dictionary<ETicketType, DRDataGachaTable> ret = new Dictionary<ETicketType, DRDataGachaTable>();
				foreach (KeyValuePair<ETicketType, DRDataDictionary<long, DRDataGachaTable>> pair in this._gachaTicketTableDictDict)
				{
					foreach (DRDataGachaTable data in pair.Value.Values)
					{
						// Every table in these groups is treated as costing a ticket. The ticket
						// type's numeric value is then used as a key into TicketOwnedDict, which
						// is keyed by ticket_id, the same identity used when the tables were
						// grouped.
						DRRewardTicket reward = data.CostPerDraw as DRRewardTicket;
						DRDataTicketOwned owned = GetTicketOwned((int)reward.Ticket.Type);
						if(owned != null && owned.Amount > 0 && owned.Ticket.IsValid( serverTime ) && data.IsActive( serverTime ))
						{
							ret.Add(pair.Key, data);
							break;
						}
					}
				}
				return ret;
			}
		}

		public List<DRGachaWinner> GetGachaWinnerList {
			get {
				// Returns a copy, so callers cannot change the internal list. The copy does not
				// follow later updates.
				return new List<DRGachaWinner> (_gachaWinnerList);
			}
		}

		/// <summary>
		/// Statuses are built fresh from the database on each call, using the mission master and
		/// the accessed mission IDs in PlayerPrefs. Only opened missions are returned, sorted by
		/// ascending ID.
		/// </summary>
		public List<DRDataMissionStatus> GetMissionStatuses()
		{
			List<DRDataMissionStatus> missionStatus = new List<DRDataMissionStatus>();
			DRDataDictionary<long, DRDataMissionStatus> statusDict = new DRDataDictionary<long, DRDataMissionStatus>();

			List<long> accessIDs = this.GetAccessMissionIDs();
			// LoadFromDB fills statusDict through ref, based on _missionDict and accessIDs.
			DRDataMissionStatus.LoadFromDB(ref statusDict, ref _missionDict, ref accessIDs);

			foreach(DRDataMissionStatus data in statusDict.Values)
			{
				if(data.IsOpened == true)
				{
					missionStatus.Add( data );
				}
			}
			// IDで昇順ソート
			missionStatus.Sort(delegate (DRDataMissionStatus x, DRDataMissionStatus y) {
				return (x.ID > y.ID) ? 1 : -1;
			});

			return  missionStatus;
		}

		/// <summary>
		/// Keeps rewards whose ExchangeType matches, unless isCheckType is false, that are
		/// currently held and that are not used up. With MaxExchangeCount 3, an ExchangeCount of 3
		/// drops the reward. A null maximum means unlimited. The result is sorted by ascending
		/// Priority.
		/// </summary>
		public List<DRDataFragmentSoulExchangeReward> GetFragmentSoulExchangeRewardList(EExchangeType type,bool isCheckType = true)
		{
			List<DRDataFragmentSoulExchangeReward> soulExchangeRewardsList = new List<DRDataFragmentSoulExchangeReward>();
			foreach(DRDataFragmentSoulExchangeReward data in _fragmentSoulExchangeRewardDict.Values)
			{
				if(data.ExchangeType != type && isCheckType){
					continue;
				}
				if(!data.IsHolding){
					continue;
				}
				if(data.MaxExchangeCount.HasValue)
				{
					int? rewardNum = data.MaxExchangeCount;
					if(rewardNum.HasValue && data.ExchangeCount >= rewardNum.Value){
						continue;
					}
				}
				soulExchangeRewardsList.Add( data );
			}
			// 優先順にソート
			soulExchangeRewardsList.Sort(delegate (DRDataFragmentSoulExchangeReward x, DRDataFragmentSoulExchangeReward y) {
				return x.Priority - y.Priority;
			});
			return  soulExchangeRewardsList;
		}

		/// <summary>
		/// True only when no fragment-soul exchange rows were loaded. Rewards that the list method
		/// filters out still count here.
		/// </summary>
		public bool IsFragmentSoulExchangeRewardEmpty{
			get{
				return _fragmentSoulExchangeRewardDict.Count == 0;
			}
		}
		
		// リングのリスト
		public List<DRDataRingExchangeReward> GetRingExchangeRewardList(EExchangeType type,bool isCheckType = true)
		{
			List<DRDataRingExchangeReward> ringExchangeRewardsList = new List<DRDataRingExchangeReward>();
			foreach(DRDataRingExchangeReward data in _ringExchangeRewardDict.Values)
			{
				if(data.ExchangeType != type && isCheckType){
					continue;
				}
				if(!data.IsHolding){
					continue;
				}
				if(data.MaxExchangeCount.HasValue)
				{
					int? rewardNum = data.MaxExchangeCount;
					if(rewardNum.HasValue && data.ExchangeCount >= rewardNum.Value){
						continue;
					}
				}
				ringExchangeRewardsList.Add( data );
			}
			// 優先順にソート
			ringExchangeRewardsList.Sort(delegate (DRDataRingExchangeReward x, DRDataRingExchangeReward y) {
				return x.Priority - y.Priority;
			});
			return  ringExchangeRewardsList;
		}
		
		/// <summary>
		/// True only when no ring exchange rows were loaded, however many would pass the list
		/// filters.
		/// </summary>
		public bool IsRingExchangeRewardEmpty{
			get{
				return _ringExchangeRewardDict.Count == 0;
			}
		}

		// 現在のフレンドポイントを返す(現状が100以上なら１００を返す)
		public int NowChargeFriendPoints {
			// Counts back from the full-charge time. Example: with MaxFriendPoints 100,
			// OneChargeFriendPointSecond 60 and 150 seconds remaining, the value is 100 - 2.5 =
			// 97.5, floored to 97. If the manager or the parameters are missing, the result is 0.
			get{
				float now = 0;
				// 温存用の防御処理
				DRDataManager mgr =  DRDataManager.Instance;
				if(mgr != null)
				{
					DRDataParameterManager paramMgr = mgr.ParameterManager;
					if(paramMgr != null && paramMgr.EconomyParameters != null)
					{
						TimeSpan diff = FriendPointCompleteChargeTime - DRServerTime.Time;
						// The cast truncates, so when less than one whole second remains, sec is 0
						// and the full maximum is returned.
						int sec = (int)diff.TotalSeconds;
						if( sec <= 0 )
						{
							now = paramMgr.EconomyParameters.MaxFriendPoints;
						}else{
							now = paramMgr.EconomyParameters.MaxFriendPoints - ( sec / (float)paramMgr.EconomyParameters.OneChargeFriendPointSecond );
						}
					}
				}

				return Mathf.FloorToInt( now );
			}
		}

		// フレンドポイントが最大まで溜まっていたらtrue
		public bool IsChargeFriendPointMax{
			get{
				// Because the value is floored, this becomes true only when the remaining whole
				// seconds reach 0. With 30 seconds left at 60 per point, the value is 99.5,
				// floored to 99, which is below a maximum of 100.
				return this.NowChargeFriendPoints >= DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints;
			}
		}


		/// <summary>
		/// 宝箱のNewフラグの取得
		/// </summary>
		public bool GetTreasureIsNew(DRDataTreasure treasure){
			// A treasure counts as new until its ID is in the accessed list.
			return !(_accessedTreasureIDs.Contains(treasure.ID));
		}
		/// <summary>
		/// 宝箱のNewフラグの設定
		/// </summary>
		public void SetTreasureIsNew(DRDataTreasure treasure,bool isNew){
			// Removing before adding keeps at most one copy of the ID. The whole list is persisted
			// after every call.
			long id = treasure.ID;
			if(isNew){
				_accessedTreasureIDs.Remove( id );
			}else{
				_accessedTreasureIDs.Remove( id );
				_accessedTreasureIDs.Add( id );
			}
			DRUtility.Data.PlayerPrefsWriteIDList( _accessedTreasureIDs, "AccessedTreasureIDs" );
		}
		/// <summary>
		/// 全宝箱のNewフラグの設定解除
		/// </summary>
		public void ResetTreasureIsNew(){
			// Clearing the list makes every treasure read as new again, and the empty list is
			// persisted as well.
			_accessedTreasureIDs.Clear();
			DRUtility.Data.PlayerPrefsWriteIDList( _accessedTreasureIDs, "AccessedTreasureIDs" );
		}

		/// <summary>
		/// gacha_tableのNewフラグの取得
		/// </summary>
		public bool GetGachaTableIsNew(DRDataGachaTable gachaTable){
			// A gacha table counts as new until its ID appears in the accessed list. This works
			// the same way as the treasure flags.
			return !(_accessedGachaTableIDs.Contains(gachaTable.ID));
		}
		/// <summary>
		/// gacha_tableのNewフラグの設定
		/// </summary>
		public void SetGachaTableIsNew(DRDataGachaTable gachaTable,bool isNew){
			// Removing before adding keeps at most one copy of the ID. The list is written to
			// PlayerPrefs under its own key.
			long id = gachaTable.ID;
			if(isNew){
				_accessedGachaTableIDs.Remove( id );
			}else{
				_accessedGachaTableIDs.Remove( id );
				_accessedGachaTableIDs.Add( id );
			}
			DRUtility.Data.PlayerPrefsWriteIDList( _accessedGachaTableIDs, "AccessedGachaTableIDs" );
		}
		/// <summary>
		/// 全ガチャテーブルのNewフラグの設定解除
		/// </summary>
		public void ResetGachaTableIsNew(){
			// Clearing the list marks every gacha table as new again, and the empty list is
			// written out.
			_accessedGachaTableIDs.Clear();
			DRUtility.Data.PlayerPrefsWriteIDList( _accessedGachaTableIDs, "AccessedGachaTableIDs" );
		}

		/// <summary>
		/// Static, so it can be called without a manager instance. Each call queues the mission ID
		/// and raises the pending present count by one.
		/// </summary>
		public static void AddLatestCompleteMissionID(long id)
		{
			DRTemporaryGameData.Network.AchievedMissionIDs.Enqueue( id );
			// プレゼントで受け取れる数
			DRTemporaryGameData.Network.PresentCount++;
		}
		public List<long> GetAccessMissionIDs()
		{
			// AddAccessedMissionID writes to this same PlayerPrefs key, so the two strings must
			// stay identical.
			return DRUtility.Data.PlayerPrefsReadIDList("AcccessedConditionMissionIDs");
		}
		public void AddAccessedMissionID(long id)
		{
			// The ID is appended whether or not it is already in the list, and the list is written
			// straight back.
			List<long> idList = this.GetAccessMissionIDs();
			idList.Add( id );
			DRUtility.Data.PlayerPrefsWriteIDList( idList, "AcccessedConditionMissionIDs" );
		}

		//////////////////////
		// コンストラクタ //
		//////////////////////
		public DRDataEconomyManager ()
		{
			// Creates the public dictionaries so that they are never null before loading, then
			// restores both accessed-ID lists from PlayerPrefs.
			TreasureDict = new DRDataDictionary<long, DRDataTreasure>();
			TreasureSetDict = new DRDataDictionary<long, DRDataTreasureSet>();

			ItemOwnedDict = new DRDataDictionary<long, DRDataItemOwned>();
			TicketOwnedDict = new DRDataDictionary<long, DRDataTicketOwned>();

			PresentBox = new DRDataDictionary<long, DRDataPresent>();
			SerialCodes = new List<DRSerialCode>();

			ProductExpansionFriendsDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();
			ProductExpansionUnitsDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();
			ProductExpansionEquipmentsDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();
			this._accessedTreasureIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedTreasureIDs");
			this._accessedGachaTableIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedGachaTableIDs");
		}


		/// <summary>
		/// ゲーム中表示用ショップ初期化. プレイヤーIDがあるとき必須.
		/// </summary>
		public void InitializeShopDBForJALMEVIO()
		{
			// やること
			// - Shop(ショップ)情報を初期化する
			// - ショップ商品情報を初期化する
			InitializeFromDBShops ();
			// Reloads only the shop and shop-product dictionaries. The new objects are not linked
			// until LinkShopDataReferences or LinkDataReferences runs.
			InitializeFromDBShopProducts ();
		}

		///////////////////////////////////
		// IDRDataInitialized 実装セクション開始 //
		///////////////////////////////////
		public void InitializeFromDB ()
		{
			// Each step here only builds objects from IDs. References between objects are resolved
			// later, in LinkDataReferences, so the whole sequence must finish before that call.
			InitializeFromDBLoginBonusTables();
			InitializeFromDBLoginTotalBonuses();
			InitializeFromDBRewards ();
			InitializeFromDBTreasures ();
			InitializeFromDBTreasureSets ();
			InitializeFromDBTickets ();
			InitializeFromDBRewardsOwned ();
			InitializeFromDBTicketsOwned();

			InitializeFromDBPresentBox();

			InitializeFromDBGachaTables();

			InitializeFromDBGachaFeaturedUnits();

			InitializeFromDBSpecificGacha ();

			InitializeFromDBGachaConsumptionAmountSet();
			InitializeFromDBGachaConsumptionAmount();
			InitializeFromDBGachaBonusStep();
			
			// 報酬グループ読み込み
			this.InitializeRewardSetDict();

			// ショップ（基本情報など）
			InitializeFromDBShops();
			
			// ショップ商品（名前や金額など）
			InitializeFromDBShopProducts();
			
			// ショップ セット商品情報
			InitializeFromDBShopBonus();
			
			// プレイヤー情報（所有金額）
			InitializeFromDBCurrencyParameters();
			
			InitializeFromDBRebirths();
			
			InitializeFromDBFragmentSoulExchangeReward();
			InitializeFromDBRingExchangeReward();

			InitializeFromDBMission ();

			InitializeFromDBUserGacha ();

			InitializeFromDBPartyPossession ();
		}
		/// <summary>
		/// Reads winners that were stored in temporary data elsewhere. The list is replaced only
		/// when data is present, and the slot is set to null afterwards so the same batch is
		/// applied once.
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{
			if(DRTemporaryGameData.DataSystem.gacha_winners != null){
				this.ResetGachaWinners();
				foreach(var data in DRTemporaryGameData.DataSystem.gacha_winners)
				{
					this.AddGachaWinner( data.user_name, data.base_unit_id );
				}
				DRTemporaryGameData.DataSystem.gacha_winners = null;
			}
		}

		///////////////////////////////
		// IDRDataLinked 実装セクション開始 //
		///////////////////////////////
		/// <summary>
		/// 我々が直接参昭しとる全データ吸い出し、リンク修了コール
		/// </summary>
		public void LinkShopDataReferences ()
		{
			// Each shop re-reads its own row before linking. Together with
			// InitializeShopDBForJALMEVIO this refreshes the shops without a full reload.
			foreach (DRDataShop data in _shopDict.Values) {
				data.InitializeFromDB();
				data.LinkDataReferences();
			}
		}
		public void LinkDataReferences ()
		{
			// Links every loaded object, then builds lookups that depend on linked data, such as
			// the expansion product maps that read product.Item.Item.
			foreach (DRDataLoginBonusTable data in _loginBonusTableDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataLoginTotalBonus data in _loginTotalBonusDict.Values) {
				data.LinkDataReferences();
			}
			
			foreach (DRDataTreasure data in TreasureDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataTreasureSet data in TreasureSetDict.Values) {
				data.LinkDataReferences();
			}
			
			foreach (DRDataItem reward in _itemDict.Values) {
				reward.LinkDataReferences();
			}
			foreach (DRDataTicket reward in _ticketDict.Values) {
				reward.LinkDataReferences();
			}
			
			foreach (DRDataItemOwned data in ItemOwnedDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataTicketOwned data in TicketOwnedDict.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataPresent data in PresentBox.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataGachaFeaturedUnit data in _gachaFeaturedUnitDict.Values) {
				data.LinkDataReferences();
			}

			// The gacha tables are linked through the type dictionaries, the ticket groups and the
			// tutorial field, which between them cover every type the loading switch sorts.
			foreach (DRDataGachaTable gachaTable in _gachaPaidTableDict.Values) {
				gachaTable.LinkDataReferences();
			}
			foreach (DRDataGachaTable gachaTable in _gachaFriendPointTableDict.Values) {
				gachaTable.LinkDataReferences();
			}
			foreach (DRDataGachaTable gachaTable in _gachaHighFriendPointTableDict.Values) {
				gachaTable.LinkDataReferences();
			}

			foreach (DRDataSpecificGacha data in _specificGachaDict.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataRewardSet data in _rewardSetDict.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataShop data in _shopDict.Values) {
				data.LinkDataReferences ();
			}
			foreach (DRDataShopBonus data in _shopBonusDict.Values) {
				data.LinkDataReferences ();
			}
			foreach (DRDataShopProduct data in _shopProductDict.Values) {
				data.LinkDataReferences ();
			}
			foreach(DRDataDictionary<long,DRDataGachaTable> value in _gachaTicketTableDictDict.Values){
				foreach(DRDataGachaTable data in value.Values){
					data.LinkDataReferences();
				}
			}
			// GachaTutorialTable is dereferenced without a check, so the gacha data must contain a
			// Tutorial row.
			this.GachaTutorialTable.LinkDataReferences();

			foreach (DRDataFragmentSoulExchangeReward data in _fragmentSoulExchangeRewardDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataRingExchangeReward data in _ringExchangeRewardDict.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataGachaConsumptionAmountSet data in _gachaConsumptionAmountSetDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataGachaConsumptionAmount data in _gachaConsumptionAmountDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataGachaBonusStep data in _gachaBonusStepDict.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataUserGacha data in _userGacha.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataPartyPossession data in _partyPossessionDict.Values) {
				data.LinkDataReferences();
			}

			// データ取得し易いようにしておく
			this.ShopPaidCurrency = _shopDict.DRGetValue (1, true);
			this.ShopFeedbackStone = _shopDict.DRGetValue (3, true);
			DRDataShop expansionShop = _shopDict.DRGetValue (2, true);
			// The maps are cleared before they are refilled, so linking again rebuilds them
			// instead of adding the same platform keys twice.
			this.ProductExpansionFriendsDict.Clear ();
			this.ProductExpansionUnitsDict.Clear ();
			this.ProductExpansionEquipmentsDict.Clear ();
			foreach (var data in expansionShop.ProductListDict) {
				EPlatformType platformType = data.Key;
				foreach (DRDataShopProduct product in data.Value) {
					// The product's item ID is read as an EItemType. Products in shop 2 whose item
					// is not one of these three expansion types are ignored.
					switch ((EItemType)product.Item.Item.ID) {
					case EItemType.FriendIncrease:
						ProductExpansionFriendsDict.Add (platformType, product);
						break;
					case EItemType.UnitIncrease:
						ProductExpansionUnitsDict.Add (platformType, product);
						break;
					case EItemType.EquipmentIncrease:
						ProductExpansionEquipmentsDict.Add (platformType, product);
						break;
					}
					
				}
			}

			// The morning, lunch and dinner windows are filled only when the parameter manager
			// exists. Otherwise the dictionary stays empty and GetTimeServiceGachaDivision finds
			// no window.
			if (DRDataManager.Instance.ParameterManager !=null )
			{
				GachaParameters gachaParam = DRDataManager.Instance.ParameterManager.GachaParameters;
				this._timeServiceGachaDict.Clear();
				this._timeServiceGachaDict.Add( ETimeServiceGachaDivision.Morning	, gachaParam.TimeServiceGachaMorning);
				this._timeServiceGachaDict.Add( ETimeServiceGachaDivision.Lunch		, gachaParam.TimeServiceGachaLunch);
				this._timeServiceGachaDict.Add( ETimeServiceGachaDivision.Dinner	, gachaParam.TimeServiceGachaDinner);
			}
		}

		////////////////////////////////////////
		// IDRDatabaseInitializedManager セクション開始 //
		////////////////////////////////////////
		public void PostInitialization ()
		{
			// このマネージャでは使わない
		}

		/////////////////////////////////
		// getter API セクション開始 //
		/////////////////////////////////
		public DRDataTreasure GetTreasure (long id)
		{
			return TreasureDict.DRGetValue (id, true);
		}

		// user_treasuresテーブルにあるIDで使用中の宝箱を探します
		public DRDataTreasure GetTreasureFromUserTreasureID (long userTreasureId)
		{
			// A linear scan on the user_treasures row id, because TreasureDict is keyed by the
			// treasure master ID. Returns the first match or null.
			foreach (DRDataTreasure data in TreasureDict.Values) {

				if (data.UserTreasureID == userTreasureId) {
					return data;
				}
			}
			return null;
		}
		
		public DRDataTreasureSet GetTreasureSet (long id)
		{
			return TreasureSetDict.DRGetValue (id, true);
		}
		// user_treasure_groupsテーブルにあるIDで使用中の宝箱セット情報を探します
		public DRDataTreasureSet GetTreasureSetFromUserTreasureSetID (long userTreasureSetId)
		{
			// A linear scan on the user_treasure_groups row id. Returns null when no loaded set
			// carries that id.
			foreach (DRDataTreasureSet data in TreasureSetDict.Values) {
				if (data.UserTreasureGroupID == userTreasureSetId) {
					return data;
				}
			}
			return null;
		}
		
		public DRDataLoginBonusTable GetLoginBonusTable( long id )
		{
			return _loginBonusTableDict.DRGetValue( id, true );
		}

		public DRDataLoginTotalBonus GetLoginTotalBonus( long id )
		{
			return _loginTotalBonusDict.DRGetValue( id, true );
		}

		public DRDataItem GetItem (long id)
		{
			return _itemDict.DRGetValue (id, true);
		}
		public DRDataTicket GetTicket (long id)
		{
			return _ticketDict.DRGetValue (id, true);
		}
		
		/// <summary>
		/// Warnings default to off. Callers such as ActiveGachaTicketTableDict treat a null result
		/// as "not owned".
		/// </summary>
		public DRDataItemOwned GetItemOwned (long id, bool logWarnings = false)
		{
			return ItemOwnedDict.DRGetValue (id, logWarnings);
		}
		/// <summary>
		/// The id here is the master ticket_id, because TicketOwnedDict is keyed that way.
		/// </summary>
		public DRDataTicketOwned GetTicketOwned (long id, bool logWarnings = false)
		{
			return TicketOwnedDict.DRGetValue (id, logWarnings);
		}

		/// <summary>
		/// Looks in the dictionary that holds every gacha type, so it also finds the tutorial and
		/// ticket tables.
		/// </summary>
		public DRDataGachaTable GetGachaTable (long id)
		{
			return this._allGachaTableDict.DRGetValue (id, true);
		}

		public DRDataSpecificGacha GetSpecificGacha (long id)
		{
			return this._specificGachaDict.DRGetValue (id, true);
		}
		
		public DRDataGachaFeaturedUnit GetGachaFeaturedUnit (long id)
		{
			return _gachaFeaturedUnitDict.DRGetValue(id, true);
		}

		public DRDataGachaConsumptionAmountSet GetGachaConsumptionAmountSet (long id)
		{
			return this._gachaConsumptionAmountSetDict.DRGetValue(id, true);
		}

		public DRDataGachaConsumptionAmount GetGachaConsumptionAmount (long id)
		{
			return this._gachaConsumptionAmountDict.DRGetValue(id, true);
		}

		public DRDataGachaBonusStep GetGachaBonusStep (long id)
		{
			return this._gachaBonusStepDict.DRGetValue(id, true);
		}
		
		/// <summary>
		/// The id is a gacha table ID, matching how _userGacha is keyed.
		/// </summary>
		public DRDataUserGacha GetUserGacha (long id, bool logWarnings = false)
		{
			return this._userGacha.DRGetValue (id, logWarnings);
		}
		/// <summary>
		/// ガチャの引いた回数を取得
		/// </summary>
		/// <returns>The gacha drew count.</returns>
		/// <param name="gachaId">Gacha identifier.</param>
		/// <param name="continuousCount">Continuous count.</param>
		public int GetGachaDrewCount (long gachaId,int continuousCount)
		{
			// A gacha with no user row counts as 0 draws, so callers that add 1 treat the next
			// draw as the first.
			DRDataUserGacha userGacha = GetUserGacha (gachaId);
			return ( userGacha == null ? 0 : userGacha.GetDrewGachaCount(continuousCount));
		}

		/// <summary>
		/// ガチャ消費料金(とボーナス料金)を計算.
		/// </summary>
		/// <returns>ガチャ消費料金(とボーナス料金).</returns>
		/// <param name="id">ガチャID.</param>
		/// <param name="consumeType">消費タイプ.</param>
		/// <param name="continuousCount">まとめて引く回数です. ガチャテーブルの「まとめて引く回数」のカラムのデータ.</param>
		/// <param name="outIsVariable">可変かどうかが返る.</param>
		/// <param name="outTotalConsumptionAmount">消費合計料金.</param>
		/// <param name="outIsDiscount">安くなっているかどうか.</param>
		/// <param name="outIsDailyReset">1日1回フラグ</param>
		public void CalculateGachaConsumptionAmount (long id,EGachaConsumptionAmountConsumeType consumeType,int continuousCount, out bool outIsVariable, out int outTotalConsumptionAmount, out bool outIsDiscount, out bool outIsDailyReset)
		{
			// ガチャテーブル取得
			DRDataGachaTable gachaTable = this.GetGachaTable(id);
			
			// Each result is kept in a local and copied to the out parameters only at the end.
			// When no variable price applies, the base cost set below is returned.
			bool isVariable = false;
			int consumptionAmount = 0;
			int originalConsumptionAmount = 0;
			bool isDailyReset = false;

			// 以下のような感じで判定します。
			// チュートリアルが完了していなければ、５MSを使用する
			// それ以外で、ガチャ基本テーブルのコストに定義があれば「可変」とし消費設定テーブルからコストを参照します。
			// なければ、基本テーブルのコストを使用します。
			// なお元のコストは、 consumptionAmount に代入されているコストと比較して安くなっているか否かの判定に使用します

			if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false) {
				// During the tutorial the price is fixed at 5 and originalConsumptionAmount stays
				// 0, so outIsDiscount is false on this path.
				consumptionAmount = 5;
			} else if(consumeType == EGachaConsumptionAmountConsumeType.MagicCoin) {
				// Coin draws price from CoinCostPerDraw, and every other consume type prices from
				// CostPerDraw. Example: an amount of 50 with continuousCount 10 gives 500 for both
				// the current and the original price.
				consumptionAmount = gachaTable.CoinCostPerDraw.Amount * continuousCount;
				originalConsumptionAmount = gachaTable.CoinCostPerDraw.Amount * continuousCount;
			}else{
				consumptionAmount = gachaTable.CostPerDraw.Amount * continuousCount;
				originalConsumptionAmount = gachaTable.CostPerDraw.Amount * continuousCount;
			}
			// Variable pricing applies only when the table has consumption sets. The set must
			// match both the consume type and the batch size exactly.
			if (gachaTable.GachaConsumptionAmountSetList.Count > 0)
			{
				// 今回ガチャを引く回数 = ガチャ実行回数＋１
				int currentDrawCount = this.GetGachaDrewCount(gachaTable.ID, continuousCount) + 1;
				
				// 消費タイプと「まとめて引く回数」が一致する消費回数セットを取得する。
				DRDataGachaConsumptionAmountSet gachaConsumptionAmountSet = gachaTable.GachaConsumptionAmountSetList.Find(element => element.ConsumeType == consumeType && element.DrawCount == continuousCount);
				
				if (gachaConsumptionAmountSet == null)
				{
					Debug.Log(string.Format("DRDataGachaConsumptionAmountSet に一致する「まとめて引く回数」がありません. continuousCount=[{0}].", continuousCount));
				}
				else 
				{
					int targetTrialCount = 0;
					
					// LastOne caps the trial index at TrialNumberMax. Example: with a maximum of 5
					// and 7 earlier draws, currentDrawCount is 8 and the target is 5, so every
					// draw from the fifth onward uses the fifth price.
					if (gachaConsumptionAmountSet.LoopType == EGachaConsumptionAmountLoopType.LastOne)
					{
						// 「以降ずっと」の場合. 
						// まずは「試行回数最大値」よりも「今回ガチャを引く回数」が大きくないか確認する
						if (gachaConsumptionAmountSet.TrialNumberMax < currentDrawCount)
						{
							// 正しければ「試行回数最大値」を「試行予定回数」とする
							targetTrialCount = gachaConsumptionAmountSet.TrialNumberMax;
						}
						else 
						{
							// 「今回ガチャを引く回数」を「試行予定回数」とする
							targetTrialCount = currentDrawCount;
						}
					} 
					else if (gachaConsumptionAmountSet.LoopType == EGachaConsumptionAmountLoopType.All) 
					{
						// 純粋剣「繰り返し」の場合.
						// 「現在引く回数が」、「試行回数最大値」で除算して余りがある事で決まる・
						targetTrialCount = currentDrawCount % gachaConsumptionAmountSet.TrialNumberMax;
						
						// 余りが「0」であれば、以下の仕様から「繰り返し」計算対象の最後の回数なので、課金額は「試行回数最大値」を用いる。
						if (targetTrialCount == 0)
						{
							targetTrialCount = gachaConsumptionAmountSet.TrialNumberMax;
						}
					}
					
					// 試行回数予定回数から一致するガチャ最量料金を探す
					DRDataGachaConsumptionAmount consumptionAmountObj = gachaConsumptionAmountSet.ConsumptionAmountList.Find(element => element.NumberOfTrials == targetTrialCount );
					// For any other loop type targetTrialCount stays 0, so only an entry with
					// NumberOfTrials 0 can match. When none matches, the base price stays.
					if (consumptionAmountObj == null)
					{
						Debug.Log(string.Format("DRDataGachaConsumptionAmount に一致する試行回数がありません. targetTrialCount=[{0}].", targetTrialCount));
					}
					else 
					{
						// 消費料金、１回、１０回共に存在
						consumptionAmount = consumptionAmountObj.ConsumptionAmount;
						isVariable = true;
					}
					// The daily-reset flag is reported only when today's daily draw has not been
					// made yet. Once it has, outIsDailyReset stays false.
					if(!IsAlreadyDailyResetGachaDraw(gachaTable.ID))
					{
						// 1日1回フラグ取得
						isDailyReset = gachaConsumptionAmountSet.IsDailyReset;
					}
				}
			}
			
			outIsVariable = isVariable;
			outTotalConsumptionAmount = consumptionAmount;
			// Example: a base of 500 and a variable price of 450 gives true. A variable price
			// above the base gives false.
			outIsDiscount = consumptionAmount < originalConsumptionAmount;
			outIsDailyReset = isDailyReset;
		}

		public string GetNextGachaBonusName (long gachaId)
		{
			DRDataGachaTable gachaTable = GetGachaTable (gachaId);
			// Uses MaxDrawCount as the batch size when counting draws, and adds 1 so the bonus
			// name is looked up for the next draw.
			int currentDrawCount = this.GetGachaDrewCount(gachaId, gachaTable.MaxDrawCount) + 1;
			return gachaTable.GetBonusName(currentDrawCount);
		}

		/// <summary>
		/// 1日1回実行可能なバナーが実行済みかの判定を行なう
		/// </summary>
		/// <param name="gachaId">実行判定を行いたいバナーのメインID</param>
		/// <returns>実行済みなら真、未実行なら偽を返却</returns>
		public bool IsAlreadyDailyResetGachaDraw (long gachaId)
		{
			// Having no user row means the gacha has never been drawn, so the daily draw counts as
			// not yet made.
			DRDataUserGacha data = GetUserGacha(gachaId);
			if(data == null)
			{
				// そもそもガチャデータがないので未実行
				return false;
			}
			return data.IsAlreadyDailyResetGachaDraw();
		}

		public DRDataMission GetMission (long id, bool logWarning = true)
		{
			return _missionDict.DRGetValue(id, logWarning);
		}

		public DRDataPresent GetPresent (long id, bool logWarning = true)
		{
			return PresentBox.DRGetValue (id, logWarning);
		}
		
		public DRDataShopBonus GetShopBonus (long id)
		{
			return _shopBonusDict.DRGetValue (id, true);
		}
		public DRDataShopProduct GetShopProduct (long id)
		{
			return _shopProductDict.DRGetValue (id, true);
		}

		public DRDataRewardSet GetRewardSet (long dbid)
		{
			return this._rewardSetDict.DRGetValue (dbid, true);
		}

		/// <summary>
		/// Items and tickets come from this manager, while units, equipment and battle-item kinds
		/// come from other managers. Any type not listed returns null.
		/// </summary>
		public DRReward GenerateReward (ERewardType type, long id, int amount)
		{
			DRReward reward = null;
			switch (type)
			{
			case ERewardType.Item:
				reward = new DRRewardItem (this.GetItem (id), amount);
				break;
			case ERewardType.Ticket:
				reward = new DRRewardTicket (this.GetTicket (id), amount);
				break;
			case ERewardType.Unit:
				reward = new DRRewardUnit (DRDataManager.Instance.UnitManager.GetPlayerUnitBase (id), amount);
				break;
			case ERewardType.DopedUnit:
				reward = new DRRewardDopedUnit (DRDataManager.Instance.UnitManager.GetDopedUnit (id), amount);
				break;
			case ERewardType.Equipment:
				reward = new DRRewardEquipment (DRDataManager.Instance.EquipmentManager.GetEquipment (id, false), amount);
				break;
			case ERewardType.BattleItem:
				reward = new DRRewardBattleItem(DRDataManager.Instance.BattleItemManager.GetBattleItem(id), amount);
				break;
			case ERewardType.BattleItemMaterial:
				reward = new DRRewardBattleItemMaterial(DRDataManager.Instance.BattleItemManager.GetBattleItemMaterial(id), amount);
				break;
			case ERewardType.BattleItemRecipe:
				reward = new DRRewardBattleItemRecipe(DRDataManager.Instance.BattleItemManager.GetBattleItemRecipe(id), amount);
				break;
			}
			return reward;
		}
		
		/// <summary>
		/// 消費種別から報酬を生成して返す
		/// </summary>
		/// <returns>The reward from consume.</returns>
		/// <param name="type">Type.</param>
		/// <param name="amount">Amount.</param>
		/// <param name="ticket_id">Ticket_id.</param>
		public DRReward GenerateRewardFromConsume (EConsumeType type, int amount , long? ticket_id = null )
		{
			// Each currency is mapped to a fixed item ID. Ticket requires ticket_id, because
			// casting a null long? to long throws InvalidOperationException. Unlisted types return
			// null.
			DRReward reward = null;
			switch (type)
			{
			case EConsumeType.FriendPoint:
				reward = new DRRewardItem (this.GetItem (6), amount);
				break;
			case EConsumeType.PaidCurrency:
				reward = new DRRewardItem (this.GetItem (7), amount);
				break;
			case EConsumeType.Gold:
				reward = new DRRewardItem (this.GetItem (5), amount);
				break;
			case EConsumeType.Ticket:
				reward = new DRRewardTicket (this.GetTicket ((long)ticket_id), amount);
				break;
			case EConsumeType.MagicCoin:
				reward = new DRRewardItem (this.GetItem (25), amount);
				break;
			default:
				break;
			}
			return reward;
		}

		/// <summary>
		/// 現在時刻をインスタンス生成時に設定した朝/昼/晩時間の開始時間～終了時間で区切られた区分を返す.
		/// </summary>
		/// <returns>割り当てられた時間区分.</returns>
		public ETimeServiceGachaDivision GetTimeServiceGachaDivision()
		{
			// Returns None unless free gacha is enabled. Otherwise it returns the first window, in
			// dictionary order, that contains server time, or None when none does.
			ETimeServiceGachaDivision division = ETimeServiceGachaDivision.None;
			if(DRDataManager.Instance.ParameterManager.GachaParameters.FreeGachaEnable)
			{
				DateTime serverTime = DRServerTime.Time;
				foreach(KeyValuePair<ETimeServiceGachaDivision, DRDataTimeConditionClockRange> pair in _timeServiceGachaDict)
				{
					if( pair.Value.IsConditionMet( serverTime ) )
					{
						division = pair.Key;
						break;
					}
				}
			}
			return division;
		}
		
		/// <summary>
		/// 時間変動ガチャで現在実行出来る区分を返す
		/// </summary>
		/// <returns>実行出来る区分を返す</returns>
		public ETimeServiceGachaDivision GetCurrentTimeServiceGacha()
		{
			// 区分取得
			ETimeServiceGachaDivision division = GetTimeServiceGachaDivision ();
			
			// PlayerPrefsに実行日時がない場合は区分をそのまま返す
			if (!DRPlayerPrefs.HasKey("TimeServiceGachaExecDate"))
			{
				// With no saved execution date, the current window is returned as available.
				return division;
			}
			
			switch(division)
			{
			// 朝/昼/晩区分
			case ETimeServiceGachaDivision.Morning:
			case ETimeServiceGachaDivision.Lunch:
			case ETimeServiceGachaDivision.Dinner:
				{
					// 取得した区分から何の区分かを判定
					DRDataTimeConditionClockRange clockData = _timeServiceGachaDict.DRGetValue( division , true );

					DateTime currentDate = DRServerTime.Time;

					// 指定時間をDateTime型にする
					DateTime start = new DateTime (currentDate.Year , currentDate.Month , currentDate.Day , clockData.StartTime.Hours , clockData.StartTime.Minutes , clockData.StartTime.Seconds);
					DateTime end = new DateTime (currentDate.Year , currentDate.Month , currentDate.Day , clockData.EndTime.Hours , clockData.EndTime.Minutes, clockData.EndTime.Seconds);

					// 開始/終了時間が開始時間の方が後で指定されていた場合、終了時間の日付を＋１していないと真では返らなくなる
					if( start > end )
					{
						// Handles a window that crosses midnight. Example: a start of 22:00 and an
						// end of 02:00 becomes 22:00 today to 02:00 tomorrow.
						end = end.AddDays(1);
					}

					DRDataTimeConditionDateRange dateRange = new DRDataTimeConditionDateRange( start , end );

					// 実行実施した時間をDateTime型にしておく
					string dateData = DRPlayerPrefs.GetString("TimeServiceGachaExecDate");
					DateTime execData = DRUtility.Data.StringToDateTime(dateData);
					// 時間外有償ガチャなら現在時間からではまだ実行できないので現時点での実行をNGにさせる
					if( dateRange.IsConditionMet( execData ) == true )
					{
						division = ETimeServiceGachaDivision.None;
					}
					break;
				}
			// 経過時間ガチャの場合は処理しない
			case ETimeServiceGachaDivision.None:
				break;
			}
			return division;
		}

		public void WritePlayerPrefsTimeServiceGachaExecTime(DateTime date)
		{
			// GetCurrentTimeServiceGacha reads this date back with StringToDateTime, so the two
			// conversions must agree. Save writes the preferences out immediately.
			DRPlayerPrefs.SetString("TimeServiceGachaExecDate", DRUtility.Data.DateTimeToString(date));
			DRPlayerPrefs.Save();
		}

		public void ResetGachaWinners()
		{
			_gachaWinnerList.Clear ();
		}
		/// <summary>
		/// A winner whose GotUnit comes back null is dropped instead of being added to the list.
		/// </summary>
		public void AddGachaWinner(string userName,long baseUnitId)
		{
			DRGachaWinner winner = new DRGachaWinner (userName, baseUnitId);
			if (winner.GotUnit != null) {
				_gachaWinnerList.Add (winner);
			}
		}

		public DRDataPartyPossession GetPartyPossession(long dbid)
		{
			// Warnings are off because a missing possession is expected.
			// ReplaceUserPartyPossessions uses a null result to decide whether to add a new entry.
			return _partyPossessionDict.DRGetValue(dbid, false);
		}

		/////////////////////////////////
		// private メソッドセクション開始 //
		/////////////////////////////////
		private void InitializeFromDBLoginBonusTables()
		{
			// Every loader follows the same pattern. It clears its dictionary, collects IDs from a
			// single query, disposes the reader, and then creates one object per ID. Query
			// exceptions are caught, so a failure leaves the dictionary empty or partly filled and
			// InitializeFromDB carries on.
			_loginBonusTableDict.Clear();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long>();
			try {
				SqliteDataReader reader = db.ExecuteQuery("SELECT id FROM login_boards");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose();
			} catch (Exception exception) {
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				_loginBonusTableDict.Add( id, new DRDataLoginBonusTable( id ) );
			}
		}
		private void InitializeFromDBLoginTotalBonuses()
		{
			// Follows the same ID-collect-then-construct pattern as the other loaders, reading
			// from login_total_bonuses.
			_loginTotalBonusDict.Clear();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long>();
			try {
				SqliteDataReader reader = db.ExecuteQuery("SELECT id FROM login_total_bonuses");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
			} catch (Exception exception) {
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				_loginTotalBonusDict.Add( id, new DRDataLoginTotalBonus( id ) );
			}
		}

		private void InitializeFromDBTreasures ()
		{
			// Treasures are keyed by master ID. GetTreasureFromUserTreasureID finds them by the
			// user row id instead.
			TreasureDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM treasures");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				TreasureDict.Add (id, new DRDataTreasure (id));
			}
		}

		private void InitializeFromDBTreasureSets ()
		{
			TreasureSetDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM treasure_groups");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				TreasureSetDict.Add (id, new DRDataTreasureSet (id));
			}
		}

		private void InitializeFromDBRewards ()
		{
			// The items master feeds GetItem, GenerateReward and the fixed currency items in
			// GenerateRewardFromConsume.
			_itemDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM items");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				_itemDict.Add (id, new DRDataItem (id));
			}
		}
		private void InitializeFromDBTickets ()
		{
			_ticketDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM tickets");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				_ticketDict.Add (id, new DRDataTicket (id));
			}
		}

		private void InitializeFromDBRewardsOwned ()
		{
			// Owned items are keyed by user_items row id. ReplaceUserItem uses the same key.
			ItemOwnedDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM user_items");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				ItemOwnedDict.Add (id, new DRDataItemOwned (id));
			}
		}
		private void InitializeFromDBTicketsOwned ()
		{
			TicketOwnedDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var userTicketIDList = new List<long> ();
			var ticketIDList =new List<long> ();
			try {
				// The two parallel lists get one entry each per row, so index i in both refers to
				// the same row.
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id , ticket_id FROM user_tickets");
				if (reader.HasRows) {
					while (reader.Read ()) {
						userTicketIDList.Add (reader.GetInt64 (0));
						ticketIDList.Add (reader.GetInt64 (1));
					}
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < userTicketIDList.Count; ++i) {

				long userTicketID = userTicketIDList [i];
				long ticketID = ticketIDList [i];

				// Keyed by the master ticket_id, while the object is built from the user row id.
				TicketOwnedDict.Add (ticketID, new DRDataTicketOwned (userTicketID));
			}
		}

		private void InitializeFromDBPresentBox ()
		{
			// Also used by ResetPresentBox to rebuild the cache after the table has been
			// rewritten.
			PresentBox.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM user_presents");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				PresentBox.Add (id, new DRDataPresent (id));
			}
		}
		
		private void InitializeFromDBGachaTables ()
		{
			// All five gacha containers are cleared together so that they stay consistent with one
			// another.
			_allGachaTableDict.Clear();
			_gachaPaidTableDict.Clear ();
			_gachaFriendPointTableDict.Clear ();
			_gachaHighFriendPointTableDict.Clear ();
			_gachaTicketTableDictDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var gachaTableIDList = new List<long> ();
			var dbTypeList = new List<int>();
			var consumeTypeList = new List<EConsumeType> ();
			var ticketIDList = new List<long?> ();
			try {
				// Columns are read in SELECT order by a running index. ticket_id may be NULL,
				// which is stored as null.
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id , type , consume_type , ticket_id FROM gachas");
				if (reader.HasRows) {
					while (reader.Read ()) {
						int index = 0;
						gachaTableIDList.Add (reader.GetInt64(index));
						++index;
						dbTypeList.Add (reader.GetInt32(index));
						++index;
						consumeTypeList.Add ((EConsumeType)reader.GetInt32 (index));
						++index;
						ticketIDList.Add (reader.IsDBNull (index) ? null : (long?)reader.GetInt64 (index));
						++index;
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < gachaTableIDList.Count; ++i) {
				long gachaTableID = gachaTableIDList [i];
				DRDataGachaTable gachaTable = new DRDataGachaTable (gachaTableID);
				this._allGachaTableDict.Add(gachaTableID, gachaTable);
				// Each table is sorted by its own Type property. Types without a case here are
				// held only in _allGachaTableDict.
				switch (gachaTable.Type) {
				case EGachaType.Paid:
					this._gachaPaidTableDict.Add(gachaTableID, gachaTable);
					break;
				case EGachaType.FriendPoint:
					this._gachaFriendPointTableDict.Add(gachaTableID, gachaTable);
					break;
				case EGachaType.HighFriendPoint:
					this._gachaHighFriendPointTableDict.Add(gachaTableID, gachaTable);
					break;
				case EGachaType.Equipment:
				case EGachaType.Ticket:
					// Equipment and Ticket rows need a non-null ticket_id, because casting a null
					// long? throws InvalidOperationException.
					ETicketType ticketType = (ETicketType)((int)ticketIDList[i]);
					DRDataDictionary<long, DRDataGachaTable> tableDict = null;
					// The inner dictionary for a ticket type is created the first time a table of
					// that type appears.
					this._gachaTicketTableDictDict.TryGetValue(ticketType, out tableDict);
					if(tableDict == null)
					{
						tableDict = new DRDataDictionary<long, DRDataGachaTable>();
						this._gachaTicketTableDictDict.Add(ticketType, tableDict);
					}
					tableDict.Add (gachaTableID, gachaTable);
					break;
				case EGachaType.Tutorial:
					this.GachaTutorialTable = gachaTable;
					break;
				}
            }
		}
		
		private void InitializeFromDBSpecificGacha ()
		{
			_specificGachaDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM specific_gachas");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				_specificGachaDict.Add (id, new DRDataSpecificGacha (id));
			}
		}
		
		
		private void InitializeFromDBGachaFeaturedUnits ()
		{
			_gachaFeaturedUnitDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM gacha_topics");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				this._gachaFeaturedUnitDict.Add( id, new DRDataGachaFeaturedUnit( id ) );
			}
		}

		private void InitializeFromDBGachaConsumptionAmountSet ()
		{
			_gachaConsumptionAmountSetDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM gacha_consumption_amount_sets");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
					// Unlike the other loaders, this one logs a warning when there are no rows and
					// an error on an exception.
					DRDataDebug.LogWarning("could not read IDs from database=[" + "gacha_consumption_amount_sets" + "]");
				}
				reader.Dispose ();
			} catch (Exception exception) {
				DRDataDebug.LogError("Exception caught: " + exception);
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				this._gachaConsumptionAmountSetDict.Add( id, new DRDataGachaConsumptionAmountSet( id ) );
			}
		}
		private void InitializeFromDBGachaConsumptionAmount ()
		{
			_gachaConsumptionAmountDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM gacha_consumption_amounts");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				this._gachaConsumptionAmountDict.Add( id, new DRDataGachaConsumptionAmount( id ) );
			}
		}

		private void InitializeFromDBGachaBonusStep ()
		{
			_gachaBonusStepDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM gacha_bonus_steps");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				this._gachaBonusStepDict.Add( id, new DRDataGachaBonusStep( id ) );
			}
		}

		private void InitializeFromDBUserGacha ()
		{
			_userGacha.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				// Selects gacha_id rather than id, which is what makes _userGacha keyed by gacha
				// table ID.
				SqliteDataReader reader = db.ExecuteQuery ("SELECT gacha_id FROM user_gachas");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for(int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				_userGacha.Add( id, new DRDataUserGacha( id ) );
			}
		}

		private void InitializeFromDBMission()
		{
			this._missionDict.Clear ();
			// Loading is handed off to DRDataMission, which fills the dictionary through ref.
			DRDataMission.LoadFromDB(ref _missionDict);
		}

		private void InitializeFromDBPartyPossession ()
		{
			_partyPossessionDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM user_party_possessions");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				_partyPossessionDict.Add (id, new DRDataPartyPossession (id));
			}
		}

		private void InitializeFromDBShops ()
		{
			_shopDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM shops");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			foreach (long id in dbIDList) {
				// Shop, shop bonus and shop product objects take the ID cast to int.
				_shopDict.Add (id, new DRDataShop ((int)id));
			}
		}
		private void InitializeFromDBShopBonus ()
		{
			_shopBonusDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM shop_item_set_bonuses");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			foreach (long id in dbIDList) {
				_shopBonusDict.Add (id, new DRDataShopBonus ((int)id));
			}
		}
		private void InitializeFromDBShopProducts ()
		{
			_shopProductDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM shop_items");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			foreach (long id in dbIDList) {
				_shopProductDict.Add (id, new DRDataShopProduct ((int)id));
			}
		}

		/// <summary>
		/// 報酬グループマスタのLIST初期化
		/// </summary>
		public void InitializeRewardSetDict()
		{
			// Public so that reward sets can be reloaded on their own. InitializeFromDB also calls
			// it.
			this._rewardSetDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long>();
			try {
				SqliteDataReader reader = db.ExecuteQuery("SELECT id FROM reward_sets");
				if (reader.HasRows) {
					while (reader.Read()) {
						dbIDList.Add(reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose();
			} catch (Exception exception) {
			}
            for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList[i];
				this._rewardSetDict.Add(id, new DRDataRewardSet(id));
			}
		}
		
		private void InitializeFromDBRebirths ()
		{
			_reBirthsDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long> ();
			try {
				SqliteDataReader reader = db.ExecuteQuery ("SELECT id FROM rebirths");
				if (reader.HasRows) {
					while (reader.Read ()) {
						dbIDList.Add (reader.GetInt64 (0));
					}
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
			for (int i = 0; i < dbIDList.Count; ++i) {
				long id = dbIDList [i];
				_reBirthsDict.Add (id, new DRDataRebirthsTable (id));
			}
		}
		private void InitializeFromDBFragmentSoulExchangeReward()
		{
			this._fragmentSoulExchangeRewardDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long>();
			try {
				SqliteDataReader reader = db.ExecuteQuery("SELECT id FROM fragment_soul_exchange_rewards");
				if (reader.HasRows) {
					while (reader.Read()) {
						dbIDList.Add(reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose();
			} catch (Exception exception) {
			}
			for(int i = 0,jMax = dbIDList.Count; i < jMax; ++i) {
				long id = dbIDList[i];
				this._fragmentSoulExchangeRewardDict.Add(id, new DRDataFragmentSoulExchangeReward(id));
			}
		}
		private void InitializeFromDBRingExchangeReward()
		{
			this._ringExchangeRewardDict.Clear ();
			DRDatabaseManager db = DRDatabaseManager.Instance;
			var dbIDList = new List<long>();
			try {
				SqliteDataReader reader = db.ExecuteQuery("SELECT id FROM ring_exchange_rewards");
				if (reader.HasRows) {
					while (reader.Read()) {
						dbIDList.Add(reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose();
			} catch (Exception exception) {
			}
			for(int i = 0,jMax = dbIDList.Count; i < jMax; ++i) {
				long id = dbIDList[i];
				this._ringExchangeRewardDict.Add(id, new DRDataRingExchangeReward(id));
			}
		}
		private void InitializeFromDBCurrencyParameters ()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			try {
				long userId = DRDataUserManager.PlayerID;
				// Reads the player's own users row, with the numeric PlayerID appended directly to
				// the SQL.
				string s = "SELECT * FROM users WHERE id = " + userId.ToString ();
				SqliteDataReader reader = db.ExecuteQuery (s);
				if (reader.HasRows) {
					reader.Read ();
					// A NULL column becomes 0. If no row is found, every balance keeps its
					// previous value.
					this.Gold = reader.IsDBNull (reader.GetOrdinal ("gold_amount")) ? 0 : Convert.ToInt32 (reader ["gold_amount"].ToString ());
					this.FriendPoints = reader.IsDBNull (reader.GetOrdinal ("friend_point")) ? 0 : Convert.ToInt32 (reader ["friend_point"].ToString ());
					this.MagicStones = reader.IsDBNull (reader.GetOrdinal ("magic_stone_amount")) ? 0 : Convert.ToInt32 (reader ["magic_stone_amount"].ToString ());
					this.FragmentSoul = reader.IsDBNull (reader.GetOrdinal ("fragment_soul_amount")) ? 0 : Convert.ToInt32 (reader ["fragment_soul_amount"]);
					this.Ring = reader.IsDBNull (reader.GetOrdinal ("ring_amount")) ? 0 : Convert.ToInt32 (reader ["ring_amount"]);
                    this.SortieNumberParts = reader.IsDBNull (reader.GetOrdinal ("sortie_number_parts_amount")) ? 0 : Convert.ToInt32 (reader ["sortie_number_parts_amount"]);
                    this.MagicCoins = reader.IsDBNull (reader.GetOrdinal ("magic_coin_amount")) ? 0 : Convert.ToInt32 (reader ["magic_coin_amount"]);
					// A NULL complete time falls back to one minute past the local DateTime.Now.
					this.FriendPointCompleteChargeTime = reader.IsDBNull (reader.GetOrdinal ("friend_point_complete_at")) ? DateTime.Now.AddMinutes(1) : DRUtility.Data.StringToDateTime (reader ["friend_point_complete_at"].ToString ());
				} else {
				}
				reader.Dispose ();
			} catch (Exception exception) {
			}
		}

		/// <summary>
		/// プレイヤ情報（報酬所有数）のクリア
		/// </summary>
		public void ResetCurrencyParameters()
		{
			// Re-reads every balance from the users row, replacing any values set earlier by
			// UpdateUserData.
			this.InitializeFromDBCurrencyParameters();
		}

		/// <summary>
		/// プレイヤのミッション情報を更新する
		/// </summary>
		/// <param name="user_mission_csv">User_mission_csv.</param>
		public void ResetUserMissions(string[] user_mission_csv)
		{
			// Rewrites the user_missions table but does not touch _missionDict. GetMissionStatuses
			// reads statuses from the database on each call.
			DRDatabaseManager.Instance.ClearTable("user_missions");
			for(int i = 0; i < user_mission_csv.Length; i++)
			{
				DRDatabaseManager.Instance.InsertRecord("user_missions", user_mission_csv[i], true);
			}
		}

		private void ReplaceUserPresent (long id)
		{
			// An upsert. A missing present is created, linked and then added. An existing one is
			// reloaded and relinked in place, so anyone already holding the instance sees the new
			// data.
			DRDataPresent data = GetPresent (id, false);
			if (data == null) {
				data = new DRDataPresent (id);
				data.LinkDataReferences ();
				PresentBox.Add (id, data);
			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}
		
		
		private void ReplaceUserTreasure (long id)
		{
			// The id here is the treasure master ID taken from the incoming CSV, not the user row
			// id.
			DRDataTreasure data = GetTreasure (id);
			if (data == null) {
				data = new DRDataTreasure (id);
				data.LinkDataReferences ();
				TreasureDict.Add (id, data);
			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}

		private void ReplaceUserTreasureGroup (long id)
		{
			DRDataTreasureSet data = GetTreasureSet (id);
			if (data == null) {
				data = new DRDataTreasureSet (id);
				data.LinkDataReferences ();
				TreasureSetDict.Add (id, data);
			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}

		private void ReplaceUserTicket (long id)
		{
			// TicketOwnedDict is keyed by ticket_id, so the owned ticket with this row id is found
			// by scanning the values.
			DRDataTicketOwned data = null;
			foreach( DRDataTicketOwned ticket in TicketOwnedDict.Values)
			{
				if( id == ticket.ID ){
					data = ticket;
					break;
				}
			}
			if (data == null) {
				DRDatabaseManager db = DRDatabaseManager.Instance;
				long ticketID = 0;
				try {
					// For a new row, the ticket_id is looked up in the database to use as the key.
					// If the query fails or finds nothing, the key stays 0.
					SqliteDataReader reader = db.ExecuteQuery ("SELECT ticket_id FROM user_tickets WHERE id = " + id );
					if (reader.HasRows) {
						reader.Read();
						ticketID = reader.GetInt64(0);
					}
					reader.Dispose();
				} catch (Exception exception) {
				}
				data = new DRDataTicketOwned (id);
				TicketOwnedDict.Add (ticketID, data);
				data.LinkDataReferences ();

			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}

		private void ReplaceUserItem (long id)
		{
			DRDataItemOwned data = GetItemOwned (id, false);
			if (data == null) {
				data = new DRDataItemOwned (id);
				data.LinkDataReferences ();
				ItemOwnedDict.Add (id, data);
			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}


		private void ReplaceUserGacha (long id)
		{
			DRDataUserGacha data = GetUserGacha (id, false);
			if (data == null) {
				data = new DRDataUserGacha (id);
				data.LinkDataReferences ();
				_userGacha.Add (id, data);
			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}

		private void ReplaceUserPartyPossessions (long id)
		{
			DRDataPartyPossession data = GetPartyPossession(id);
			if (data == null) {
				data = new DRDataPartyPossession(id);
				data.LinkDataReferences ();
				_partyPossessionDict.Add (id, data);
			} else {
				data.InitializeFromDB ();
				data.LinkDataReferences ();
			}
		}


		private void ReplaceUserFragmentSoulExchangeRewards(long id)
		{
			DRDataFragmentSoulExchangeReward data = _fragmentSoulExchangeRewardDict.DRGetValue(id, false);
			if(data == null) {
				data = new DRDataFragmentSoulExchangeReward(id);
				data.LinkDataReferences();
				this._fragmentSoulExchangeRewardDict.Add(id, data);
			} else {
				data.InitializeFromDB();
				data.LinkDataReferences();
			}
		}
		private void ReplaceUserRingExchangeRewards(long id)
		{
			DRDataRingExchangeReward data = _ringExchangeRewardDict.DRGetValue(id, false);
			if(data == null) {
				data = new DRDataRingExchangeReward(id);
				data.LinkDataReferences();
				this._ringExchangeRewardDict.Add(id, data);
			} else {
				data.InitializeFromDB();
				data.LinkDataReferences();
			}
		}

		// サーバから情報が来た時に使う
		public void ReplaceData (string tableName, string data)
		{
			// Null or empty input is ignored. Otherwise the database row is written first, so the
			// cached objects rebuilt below read the new values.
			if (string.IsNullOrEmpty (tableName)) {
				return;
			}
			if (string.IsNullOrEmpty (data)) {
				return;
			}
			DRDatabaseManager db = DRDatabaseManager.Instance;
			db.ReplaceRecord (tableName, data);
			long id = DRUtility.Data.GetIDFromCsv (data);
			
			// Presents, tickets, items and party possessions are matched by the row id from the
			// CSV. Treasures, treasure groups, gachas and exchange rewards use CSV field 2. Shop
			// bonuses use field 1. Any other table only has its database row replaced.
			switch (tableName) {
			case "user_presents":
				ReplaceUserPresent (id);
				break;
			case "user_tickets":
				ReplaceUserTicket (id);
				break;
			case "user_items":
				ReplaceUserItem (id);
				break;
			case "user_party_possessions":
				ReplaceUserPartyPossessions (id);
				break;
			case "user_treasures":
				long treasureId = long.Parse (DRUtility.Data.GetParamFromCsv (data, 2));
				ReplaceUserTreasure (treasureId);
				break;
			case "user_treasure_groups":
				long treasureGroupId = long.Parse(DRUtility.Data.GetParamFromCsv(data, 2));
				ReplaceUserTreasureGroup(treasureGroupId);
				break;
			case "user_gachas":
				long userGachaId = long.Parse (DRUtility.Data.GetParamFromCsv (data, 2));
				ReplaceUserGacha (userGachaId);
				break;
			case "user_fragment_soul_exchange_rewards":
				long rewardId = long.Parse (DRUtility.Data.GetParamFromCsv (data, 2));
				ReplaceUserFragmentSoulExchangeRewards (rewardId);
				break;
			case "user_ring_exchange_rewards":
				long ringRewardId = long.Parse (DRUtility.Data.GetParamFromCsv (data, 2));
				ReplaceUserRingExchangeRewards (ringRewardId);
				break;
			case "user_shop_item_set_bonuses":
				long shopBonusId = long.Parse( DRUtility.Data.GetParamFromCsv( data, 1 ) );
				DRDataShopBonus shopBonus =  this.GetShopBonus(shopBonusId);
				// The shop bonus is refreshed in place and is expected to be loaded already. No
				// new bonus objects are created here.
				shopBonus.InitializeFromDB();
				shopBonus.LinkDataReferences();
				break;
			}
		}
		
		// サーバから情報が来た時に使う .カラム名はデータベースに定義されているカラムＯＲ構造体のメンバの順
		public void UpdateData (string tableName, long id, DRDataDictionary<string, string> data)
		{
			// Nothing happens for an empty table name or empty data. A failed database update
			// stops the method before any cached object is touched.
			if (string.IsNullOrEmpty (tableName)) {
				return;
			}
			if (data == null || data.Count == 0) {
				return;
			}
			
			DRDatabaseManager db = DRDatabaseManager.Instance;
			bool success = db.UpdateRecord (tableName, id, data);

			
			// 変更に失敗したら処理をしない
			if (!success) {
				return;
			}
			
			// db からもう一度情報をフェッチして参照に組み込む
			switch (tableName) {
			case "users":
				// 自分の情報はレスポンスのパースで更新しているのでこっちには来ない筈
				this.UpdateUserData(id, data);
				break;
			case "user_treasures":
				// The id here is the user row id, so the treasure is found by scanning and then
				// reloaded and relinked in place.
				DRDataTreasure treasureTable = GetTreasureFromUserTreasureID( id );
				treasureTable.InitializeFromDB();
				treasureTable.LinkDataReferences();
				
				break;
			case "user_treasure_groups":
				DRDataTreasureSet treasureSetTable = GetTreasureSetFromUserTreasureSetID( id );
				treasureSetTable.InitializeFromDB();
				treasureSetTable.LinkDataReferences();

				break;
			}

		}
		
		/// <summary>
		/// 自分の情報はレスポンスのパースで更新しているのでこっちには来ない筈！
		/// </summary>
		public void UpdateUserData (long id, DRDataDictionary<string, string> data)
		{
			// Only gold_amount and magic_stone_amount are applied, each with int.Parse, which
			// throws on a value that is not an integer.
			long pid = DRDataUserManager.PlayerID;
			// Rows for other IDs are ignored here. Only gold and magic stone values for the
			// player's own row are applied.
			if (pid != id) {
				// 他人の情報の場合、受け取らない
				return;
			}
			
			// 受け取ったルキを反映 (プレイヤー専用の項目)
			foreach (string key in data.Keys) {
				switch (key) {
				case "gold_amount":
					// 受け取ったルキの反映
					this.Gold = int.Parse (data ["gold_amount"]);
					break;
				case "magic_stone_amount":
					// 受け取った魔法石の反映
					this.MagicStones = int.Parse (data ["magic_stone_amount"]);
					break;
				}
			}
		}
		
		public void DeleteData (string tableName, long id)
		{
			if (string.IsNullOrEmpty (tableName)) {
				return;
			}
			
			DRDatabaseManager db = DRDatabaseManager.Instance;
			// The database row is deleted for any table, but only presents and party possessions
			// also have a cached entry removed.
			db.DeleteRecord (tableName, id);
			
			switch (tableName) {
			case "user_presents":
				DeleteUserPresent (id);
				break;
			case "user_party_possessions":
				DeleteUserPartyPossessions (id);
				break;
			}
		}
		
		private void DeleteUserPresent (long id)
		{
			PresentBox.Remove (id);
		}

		private void DeleteUserPartyPossessions (long id)
		{
			_partyPossessionDict.Remove (id);
		}

		public void ResetPresentBox (string[] user_presents, string[] yell_items)
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			// The table is emptied and then refilled with both arrays in order. Entries from
			// yell_items go into user_presents after the regular presents.
			db.ClearTable ("user_presents");
			
			foreach (string data_1 in user_presents) {
				db.InsertRecord ("user_presents", data_1, true);
			}
			foreach (string data_2 in yell_items) {
				db.InsertRecord ("user_presents", data_2, true);
			}
			
			// ライブラリ再構築（DBが変更されたため）
			InitializeFromDBPresentBox ();
			
			// 参照
			foreach (DRDataPresent data in PresentBox.Values) {
				data.LinkDataReferences ();
			}
		}

		/// <summary>
		/// A reduced load that reads only balances, treasures and treasure sets.
		/// TutorialLinkDataReferences must follow to link what was loaded here.
		/// </summary>
		public void TutorialInitializeFromDB ()
		{
			// プレイヤー情報（所有金額）最初のガチャを引かせるためにこれはしないといけない
			this.InitializeFromDBCurrencyParameters();
			
			InitializeFromDBTreasures ();
			InitializeFromDBTreasureSets ();
		}
		
		public void TutorialLinkDataReferences ()
		{
			// Links only the treasures and treasure sets filled by TutorialInitializeFromDB,
			// leaving every other dictionary unlinked.
			foreach (DRDataTreasure data in TreasureDict.Values) {
				data.LinkDataReferences ();
			}
			foreach (DRDataTreasureSet data in TreasureSetDict.Values) {
				data.LinkDataReferences ();
			}
		}
	}
}
