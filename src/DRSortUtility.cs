/*
 * Sorts unit, encyclopedia, friend, helper and equipment lists in place and stores each list's
 * chosen sort key, sort direction and element/class filter flags through DRPlayerPrefs so they can
 * be read back later. Each public Sort entry point copies its list reference and direction into
 * static fields. For unit-based lists it then loads the saved flags and records a pass/fail entry
 * per unit ID in a shared dictionary. It then dispatches through CheckSortType to a per-key method
 * whose comparators read those static fields. All of this state is static and overwritten by every
 * call, so one sort must finish before the next begins. The filter dictionary handed back through
 * the out parameters is the same instance on every call.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using DRData;

/// <summary>
/// ゲーム内ソートまとめクラス.
/// </summary>
public class DRSortUtility
{
	/// <summary>
	/// ソートリスト種別ID
	/// </summary>
	public enum ListTypeID : int
	{
		/// <summary> ユニットデータリスト</summary>
		UnitDataList,
		/// <summary> フレンドデータリスト</summary>
		FriendList,
		/// <summary> クエ/サポヘルパーデータリスト</summary>
		QuestHelperList,
		/// <summary> 図鑑リスト</summary>
		PictorialBookList,
		/// <summary> 装備E画面リスト</summary>
		EquipmentList
	};

	/// <summary>
	/// ソートオプション種別ID
	/// </summary>
	public enum SortTypeID : int
	{
		/// <summary> ユニットのお気に入り順</summary>
		UnitFavorite,
		/// <summary> ユーザーのお気に入り順</summary>
		UserFavorite,
		/// <summary> 入手日時順</summary>
		ObtainingDate,
		/// <summary> 属性順</summary>
		Element,
		/// <summary> 職種順</summary>
		Class,
		/// <summary> レベル順</summary>
		Level,
		/// <summary> HP順</summary>
		Hp,
		/// <summary> 回復力順</summary>
		Recovery,
		/// <summary> 攻撃力順</summary>
		AttackPower,
		/// <summary> コスト順</summary>
		UnitCost,
		/// <summary> レアリティ順</summary>
		Rarity,
		/// <summary> フレンド登録順</summary>
		FriendRegistrationDate,
		/// <summary> 最終ログイン時間</summary>
		LastLoginDate,
		/// <summary> 図鑑選択順</summary>
		OrderNumber,
		/// <summary> 売却価格順</summary>
		SellingPrice,
		/// <summary> 合成経験値順</summary>
		Experience,
		/// <summary> ユーザーランク順</summary>
		UserRank,
		/// <summary> 装備種別順</summary>
		EquipmentType,
		/// <summary> サポ補正値順</summary>
		SupportCorrection
	};

	/// <summary>
	/// ソート方向
	/// </summary>
	public enum ListOrderTypeID : int
	{
		/// <summary>昇順</summary>
		AscendingOrder = 0,
		/// <summary>降順</summary>
		DescendingOrder
	}

	/// <summary>
	/// Parameterless callback type that scenes hand to AddStartSortingListDelegate and later pass
	/// back to RemoveStartSortingListDelegate.
	/// </summary>
	public delegate void OnStartSortingListDelegate();
	/// <summary>
	/// Static multicast delegate shared across every scene. It holds null while no callback is
	/// registered, which is why StartSort checks it before invoking.
	/// </summary>
	private static OnStartSortingListDelegate OnStartSortingList;

	/// <summary>
	/// 開始ソートデリゲートにイベント結びつけ（各シーンのStart内で使用）
	/// </summary>
	/// <param name="action">供給デリゲート</param>
	public static void AddStartSortingListDelegate( OnStartSortingListDelegate action )
	{
		// Adding the same delegate twice makes it run twice per StartSort. Every add needs a
		// matching remove, or the static field keeps the subscriber's target object reachable
		// after its scene is gone.
		DRSortUtility.OnStartSortingList += action;
	}
	/// <summary>
	/// 開始ソートデリゲートのイベントを外す（各シーンのOnDestroy内で使用）
	/// </summary>
	/// <param name="action">供給デリゲート</param>
	public static void RemoveStartSortingListDelegate( OnStartSortingListDelegate action )
	{
		// Removal drops the most recently added matching entry and leaves the field unchanged if
		// no entry matches. Removing the last subscriber sets the field back to null.
		DRSortUtility.OnStartSortingList -= action;
	}

	/// <summary>
	/// ソート処理開始
	/// </summary>
	public static void StartSort()
	{
		// Invoking a null delegate throws a NullReferenceException, so with no subscribers
		// StartSort simply does nothing.
		if ( DRSortUtility.OnStartSortingList == null ) return;
		// Subscribers run synchronously in the order they were added. An exception thrown by one
		// of them stops the ones after it.
		DRSortUtility.OnStartSortingList();
	}

	/// <summary>
	/// プレイヤーユニットソートリストを返す
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="orderTypeID">ソートの向き</param>
	/// <param name="playerUnitInstanceDataList">ユニットのインスタンスリスト</param>
	/// <param name="filterDictionary">フィルターを外しているユニット判定辞書</param>
	/// <param name="isSetUnitSort">パーティ編成に入っているかどうかのソート優先フラグ</param>
	/// <returns>ソートされたプレイヤーユニットのリスト</returns>
	public static List<DRDataPlayerUnitInstance> SortPlayerUnitListData(
		SortTypeID sortTypeID,
		ListOrderTypeID orderTypeID,
		List<DRDataPlayerUnitInstance> playerUnitInstanceDataList,
		out Dictionary<long, bool> filterDictionary,
		bool isSetUnitSort = false )
	{
		// This flag stays set until the next unit-list call overwrites it. Only the UnitDataList
		// branches of the per-key sorts read it, and OrderNumberSort ignores it even there.
		DRSortUtility.IsSetUnitSort = isSetUnitSort;
		// Only the reference is kept, so List.Sort later reorders the caller's own list, and the
		// returned list is that same object.
		DRSortUtility.PlayerUnitInstanceDataList = playerUnitInstanceDataList;
		// The flag is deliberately inverted because the comparators' natural order puts larger
		// stat values first. With HP 500 and 300, DescendingOrder leaves reverse false and 500
		// comes first; AscendingOrder sets it true, the comparators swap their operands, and 300
		// comes first.
		DRSortUtility.IsReverseOrder = orderTypeID == ListOrderTypeID.AscendingOrder;

		// フィルター判定前ユニットのキャッシュ済みデータによる計算を打ち切る
		DRGlobalCalculateManager.Inst.StopPreCheckFileterUnits();

		// This must run before the filter loop. It loads the flag lists and uniform-selection
		// flags that FilteringUnit reads; without it, filtering would use whatever list type was
		// initialised last.
		InitializeFilterSetting( ListTypeID.UnitDataList );
		// フィルター判定（ユニット単体データ）
		for ( int i = 0; i < DRSortUtility.PlayerUnitInstanceDataList.Count; i++ )
		{
			// This gives each unit ID an entry in the shared dictionary. Every UnitDataList
			// comparator indexes that dictionary by ID, so this loop has to finish before sorting.
			// A repeated ID is simply recomputed and overwritten.
			FilteringUnit( DRSortUtility.PlayerUnitInstanceDataList[i].PlayerUnitBase );
		}

		// Sorting comes after filtering because each comparator for this list first groups units
		// by the pass/fail value just stored.
		CheckSortType( sortTypeID, ListTypeID.UnitDataList );
		// ソート設定の保存
		SaveSortType( ListTypeID.UnitDataList, sortTypeID );
		// The key and direction are saved on every call, even when the chosen key has no branch
		// for this list type and the list was left in its incoming order.
		SaveSortOrderType( ListTypeID.UnitDataList, orderTypeID );

		// The same dictionary instance is returned every time and is not cleared here. It can
		// still hold entries for IDs from earlier calls or other list types, alongside this list's
		// fresh entries.
		filterDictionary = DRSortUtility.FilterActiveUnitDictionary;
		// This is the reference passed in, now reordered in place.
		return DRSortUtility.PlayerUnitInstanceDataList;
	}

	/// <summary>
	/// プレイヤーユニットソートリストを返す
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="orderTypeID">ソートの向き</param>
	/// <param name="pictorialBookUnitDataList">プレイヤーユニットデータリスト</param>
	/// <param name="filterDictionary">フィルターを外しているユニット判定辞書</param>
	/// <returns>ソートされたプレイヤーユニットのリスト</returns>
	public static List<DRDataEncyclopediaEntry> SortPlayerUnitListData(
		SortTypeID sortTypeID,
		ListOrderTypeID orderTypeID,
		List<DRDataEncyclopediaEntry> pictorialBookUnitDataList,
		out Dictionary<long, bool> filterDictionary )
	{
		// 図鑑で利用するだけのためfalse固定
		DRSortUtility.IsSetUnitSort = false;
		// Keeps the caller's encyclopedia list by reference; the PictorialBookList branches sort
		// it in place.
		DRSortUtility.PictorialBookUnitDataList = pictorialBookUnitDataList;
		// Same inversion as the unit overload: AscendingOrder turns on operand swapping in the
		// comparators.
		DRSortUtility.IsReverseOrder = orderTypeID == ListOrderTypeID.AscendingOrder;

		// フィルター判定前ユニットのキャッシュ済みデータによる計算を打ち切る
		DRGlobalCalculateManager.Inst.StopPreCheckFileterUnits();

		// The encyclopedia list has its own saved element and class flag keys, so its filter
		// selection is independent of the unit list's.
		InitializeFilterSetting( ListTypeID.PictorialBookList );
		// フィルター判定（ユニット単体データ）
		for ( int i = 0; i < DRSortUtility.PictorialBookUnitDataList.Count; i++ )
		{
			// Filtering uses the base PlayerUnit data. The PictorialBookList comparators look up
			// the dictionary with these same PlayerUnit IDs.
			FilteringUnit( DRSortUtility.PictorialBookUnitDataList[i].PlayerUnit );
		}

		// Only Element, Class, Hp, Recovery, AttackPower, UnitCost, Rarity and OrderNumber have
		// PictorialBookList branches; any other key leaves the list as it came in.
		CheckSortType( sortTypeID, ListTypeID.PictorialBookList );
		// ソート設定の保存
		SaveSortType( ListTypeID.PictorialBookList, sortTypeID );
		// Stored under the encyclopedia's own direction key.
		SaveSortOrderType( ListTypeID.PictorialBookList, orderTypeID );

		// This is the shared static dictionary, the same instance the unit-list overload hands
		// out.
		filterDictionary = DRSortUtility.FilterActiveUnitDictionary;
		return DRSortUtility.PictorialBookUnitDataList;
	}

	/// <summary>
	/// フレンドソートリストを返す
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="orderTypeID">ソートの向き</param>
	/// <param name="friendDataList">フレンドデータリスト</param>
	/// <returns>ソートされたフレンドのリスト</returns>
	public static List<DRDataFriend> SortFriendListData(
		SortTypeID sortTypeID,
		ListOrderTypeID orderTypeID,
		List<DRDataFriend> friendDataList )
	{
		// The friend path has no filter step. No FriendList comparator reads the filter dictionary
		// or the flag lists.
		DRSortUtility.FriendDataList = friendDataList;
		DRSortUtility.IsReverseOrder = orderTypeID == ListOrderTypeID.AscendingOrder;

		// Friend lists have branches for UserFavorite, Element, Class, Level, Hp, Recovery,
		// AttackPower, UnitCost, Rarity, FriendRegistrationDate, LastLoginDate and UserRank.
		CheckSortType( sortTypeID, ListTypeID.FriendList );
		// ソート設定の保存
		SaveSortType( ListTypeID.FriendList, sortTypeID );
		SaveSortOrderType( ListTypeID.FriendList, orderTypeID );

		// Returns the caller's list object, reordered in place.
		return DRSortUtility.FriendDataList;
	}

	/// <summary>
	/// クエ/サポヘルパーソートリストを返す
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="orderTypeID">ソートの向き</param>
	/// <param name="questHelperDataList">フレンドデータリスト</param>
	/// <param name="filterDictionary">フィルターを外しているユニット判定辞書</param>
	/// <returns>ソートされたフレンドのリスト</returns>
	public static List<DRAssistUser> SortQuestHelperListData(
		SortTypeID sortTypeID,
		ListOrderTypeID orderTypeID,
		List<DRAssistUser> questHelperDataList,
		out Dictionary<long, bool> filterDictionary )
	{
		// The helper list is held by reference and sorted in place like the other lists.
		DRSortUtility.QuestHelperDataList = questHelperDataList;
		DRSortUtility.IsReverseOrder = orderTypeID == ListOrderTypeID.AscendingOrder;

		// Helpers use their own saved element and class flag keys.
		InitializeFilterSetting( ListTypeID.QuestHelperList );

		// フィルター判定（ユニット単体データ）
		for ( int i = 0; i < DRSortUtility.QuestHelperDataList.Count; i++ )
		{
			// Each helper can contribute several leader units. A helper with no leader units adds
			// no dictionary entries.
			for ( int j = 0; j < DRSortUtility.QuestHelperDataList[i].Player.LeaderUnits.Count; j++ )
			{
				// Entries are keyed by the leader unit's base ID. CompareFilteringAssistUser later
				// treats a helper as passing when any one of its leaders has a true entry.
				FilteringUnit( DRSortUtility.QuestHelperDataList[i].Player.LeaderUnits[j].PlayerUnitBase );
			}
		}

		// Every QuestHelperList comparator starts with the any-leader-passes grouping built from
		// the entries above.
		CheckSortType( sortTypeID, ListTypeID.QuestHelperList );
		// ソート設定の保存
		SaveSortType( ListTypeID.QuestHelperList, sortTypeID );
		SaveSortOrderType( ListTypeID.QuestHelperList, orderTypeID );

		// The shared dictionary is returned here as well, now including leader unit IDs.
		filterDictionary = DRSortUtility.FilterActiveUnitDictionary;
		return DRSortUtility.QuestHelperDataList;
	}

	/// <summary>
	/// 装備データリストを返す
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="orderTypeID">ソートの向き</param>
	/// <param name="equipmentDataList">装備データリスト</param>
	/// <param name="isEquippableSort">装備可能判定を行うかのバフラグ</param>
	/// <returns>ソートされた装備データのリスト</returns>
	public static List<DRDataEquipmentManager.DREquipData> SortEquipmentListData(
		SortTypeID sortTypeID,
		ListOrderTypeID orderTypeID,
		List<DRDataEquipmentManager.DREquipData> equipmentDataList,
		bool isEquippableSort = false )
	{
		// When this flag is set, the equipment comparators put items whose IsCanEquip is true
		// ahead of the rest in both sort directions. The flag stays set until the next equipment
		// call.
		DRSortUtility.IsEquippableSort = isEquippableSort;
		DRSortUtility.EquipmentDataList = equipmentDataList;
		DRSortUtility.IsReverseOrder = orderTypeID == ListOrderTypeID.AscendingOrder;

		// Equipment has no filter step, and the equipment comparators never touch the filter
		// dictionary.
		CheckSortType( sortTypeID, ListTypeID.EquipmentList );
		// ソート設定の保存
		SaveSortType( ListTypeID.EquipmentList, sortTypeID );
		SaveSortOrderType( ListTypeID.EquipmentList, orderTypeID );

		// The same list object the caller passed, reordered in place.
		return DRSortUtility.EquipmentDataList;
	}

	/// <summary>
	/// ソートの種類をセーブする
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <param name="sortTypeID">ソートの種類のID</param>
	public static void SaveSortType( ListTypeID listTypeID, SortTypeID sortTypeID )
	{
		// The enum is stored as its int value under a per-list key, so each list type remembers
		// its own sort key. All five list types have a case.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.UnitDataListSortTypeSaveKey, ( int )sortTypeID );
				break;
			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.PictorialBookListSortTypeSaveKey, ( int )sortTypeID );
				break;
			case ListTypeID.FriendList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.FriendListSortTypeSaveKey, ( int )sortTypeID );
				break;
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.QuestHelperListSortTypeSaveKey, ( int )sortTypeID );
				break;
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.EquipmentListSortTypeSaveKey, ( int )sortTypeID );
				break;
		}
	}

	/// <summary>
	/// ソートされた種類を取得する
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <returns>ソートされた種類</returns>
	public static SortTypeID GetSaveSortType( ListTypeID listTypeID )
	{
		SortTypeID sortTypeID = SortTypeID.Element;      // 未セーブ時の値。
		// When nothing has been saved, the defaults are: ObtainingDate for units and equipment,
		// OrderNumber for the encyclopedia, and Element for friends and helpers.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				// The stored int is cast without a range check. An out-of-range value becomes a
				// SortTypeID that CheckSortType matches no case for, so a later sort with it
				// leaves the list unchanged.
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.UnitDataListSortTypeSaveKey ) ? ( SortTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.UnitDataListSortTypeSaveKey ) : SortTypeID.ObtainingDate;
				break;
			case ListTypeID.PictorialBookList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.PictorialBookListSortTypeSaveKey ) ? ( SortTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.PictorialBookListSortTypeSaveKey ) : SortTypeID.OrderNumber;
				break;
			case ListTypeID.FriendList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.FriendListSortTypeSaveKey ) ? ( SortTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.FriendListSortTypeSaveKey ) : SortTypeID.Element;
				break;
			case ListTypeID.QuestHelperList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.QuestHelperListSortTypeSaveKey ) ? ( SortTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.QuestHelperListSortTypeSaveKey ) : SortTypeID.Element;
				break;
			case ListTypeID.EquipmentList:
				sortTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.EquipmentListSortTypeSaveKey ) ? ( SortTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.EquipmentListSortTypeSaveKey ) : SortTypeID.ObtainingDate;
				break;
		}

		// Every ListTypeID value has a case above, so the initial Element only survives for a
		// value outside the enum.
		return sortTypeID;
	}

	/// <summary>
	/// ソートの方向をセーブする
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <param name="orderTypeID">ソートの方向のID</param>
	public static void SaveSortOrderType( ListTypeID listTypeID, ListOrderTypeID orderTypeID )
	{
		// The direction is stored as 0 for AscendingOrder or 1 for DescendingOrder, under a
		// per-list key separate from the sort-key key.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey, ( int )orderTypeID );
				break;
			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey, ( int )orderTypeID );
				break;
			case ListTypeID.FriendList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.FriendListSortOrderTypeSaveKey, ( int )orderTypeID );
				break;
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey, ( int )orderTypeID );
				break;
			case ListTypeID.EquipmentList:
				DRPlayerPrefs.SetInt( DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey, ( int )orderTypeID );
				break;
		}
	}

	/// <summary>
	/// ソートされた方向を取得する
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <returns>ソートされた方向</returns>
	public static ListOrderTypeID GetSaveSortOrderType( ListTypeID listTypeID )
	{
		// Every per-list fallback below is also DescendingOrder, so an unsaved list starts with
		// the comparators' natural larger-first order.
		ListOrderTypeID orderTypeID = ListOrderTypeID.DescendingOrder;       // 未セーブ時の値。
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				// The cast accepts any stored int. The entry points only compare against
				// AscendingOrder, so any value other than 0 behaves like DescendingOrder when
				// sorting.
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey ) ? ( ListOrderTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			case ListTypeID.PictorialBookList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey ) ? ( ListOrderTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			case ListTypeID.FriendList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.FriendListSortOrderTypeSaveKey ) ? ( ListOrderTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.FriendListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			case ListTypeID.QuestHelperList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey ) ? ( ListOrderTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
			case ListTypeID.EquipmentList:
				orderTypeID = DRPlayerPrefs.HasKey( DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey ) ? ( ListOrderTypeID )DRPlayerPrefs.GetInt( DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey ) : ListOrderTypeID.DescendingOrder;
				break;
		}

		return orderTypeID;
	}

	/// <summary>
	/// 属性フィルターの状態をセーブする
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <param name="filterFlagList">属性フィルターの状態リスト</param>
	public static void SaveFilterElementType( ListTypeID listTypeID, List<string> filterFlagList )
	{
		// Flags are joined with commas, so ["True","False","True"] is stored as "True,False,True".
		// InitializeFilterSetting later runs bool.Parse on each piece, so the entries must be
		// strings that bool.Parse accepts, such as bool.TrueString and bool.FalseString.
		string elementFlags = string.Join( ",", filterFlagList.ToArray() );
		// Only the unit, encyclopedia and helper lists have filter keys. Calls for FriendList or
		// EquipmentList write nothing.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.UnitDataListFilterElementTypeSaveKey, elementFlags );
				break;
			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.PictorialBookListFilterElementTypeSaveKey, elementFlags );
				break;
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.QuestHelperListFilterElementTypeSaveKey, elementFlags );
				break;
		}
	}

	/// <summary>
	/// 属性フィルターの状態をセーブしているか取得する
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <returns>属性フィルターの状態リスト</returns>
	public static List<string> GetSaveFilterElementType( ListTypeID listTypeID )
	{
		// This initial list is replaced in both branches below.
		List<string> filterFlagList = new List<string>();
		string saveKey = string.Empty;
		// The key mapping mirrors SaveFilterElementType, so a list reads back exactly what it
		// saved.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				saveKey = DRCommonUIUtility.UnitDataListFilterElementTypeSaveKey;
				break;
			case ListTypeID.PictorialBookList:
				saveKey = DRCommonUIUtility.PictorialBookListFilterElementTypeSaveKey;
				break;
			case ListTypeID.QuestHelperList:
				saveKey = DRCommonUIUtility.QuestHelperListFilterElementTypeSaveKey;
				break;
		}

		if ( DRPlayerPrefs.HasKey( saveKey ) )
		{
			// Splitting "True,False,True" yields three entries. The list length follows whatever
			// was saved, not the six-entry default, and that length is the range FilteringUnit
			// checks element indices against.
			filterFlagList = new List<string>( DRPlayerPrefs.GetString( saveKey ).Split( ',' ) );
		}
		else
		{
			// Six False entries are used when nothing is saved. An all-false list is a uniform
			// selection, so InitializeFilterSetting marks the element filter active and every unit
			// passes the element check.
			filterFlagList = new List<string>()
			{
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
			};
		}

		// The strings are returned unparsed; InitializeFilterSetting converts them to bools.
		return filterFlagList;
	}

	/// <summary>
	/// 職フィルターの状態をセーブする
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <param name="filterFlagList">職フィルターの状態リスト</param>
	public static void SaveFilterClassType( ListTypeID listTypeID, List<string> filterFlagList )
	{
		// Same comma-joined format as the element flags, under separate class keys.
		string classFlags = string.Join( ",", filterFlagList.ToArray() );
		// As with element flags, only the unit, encyclopedia and helper lists are written.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.UnitDataListFilterClassTypeSaveKey, classFlags );
				break;
			case ListTypeID.PictorialBookList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.PictorialBookListFilterClassTypeSaveKey, classFlags );
				break;
			case ListTypeID.QuestHelperList:
				DRPlayerPrefs.SetString( DRCommonUIUtility.QuestHelperListFilterClassTypeSaveKey, classFlags );
				break;
		}
	}

	/// <summary>
	/// 職フィルターの状態をセーブしているか取得する
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	/// <returns>職フィルターの状態リスト</returns>
	public static List<string> GetSaveFilterClassType( ListTypeID listTypeID )
	{
		// The initial empty list is replaced in both branches.
		List<string> filterFlagList = new List<string>();
		string saveKey = string.Empty;
		// The key mapping mirrors SaveFilterClassType.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				saveKey = DRCommonUIUtility.UnitDataListFilterClassTypeSaveKey;
				break;
			case ListTypeID.PictorialBookList:
				saveKey = DRCommonUIUtility.PictorialBookListFilterClassTypeSaveKey;
				break;
			case ListTypeID.QuestHelperList:
				saveKey = DRCommonUIUtility.QuestHelperListFilterClassTypeSaveKey;
				break;
		}

		if ( DRPlayerPrefs.HasKey( saveKey ) )
		{
			// The saved count decides how many class indices FilteringUnit can test; a class index
			// at or past it is out of range.
			filterFlagList = new List<string>( DRPlayerPrefs.GetString( saveKey ).Split( ',' ) );
		}
		else
		{
			// Ten False entries are used when nothing is saved. The all-false list is uniform, so
			// the class check is skipped for every unit.
			filterFlagList = new List<string>()
			{
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
				bool.FalseString,
			};
		}

		// The strings are returned unparsed; InitializeFilterSetting turns them into the class
		// flag list.
		return filterFlagList;
	}

	/// <summary>
	/// ユニットソートデータの各項目を取得
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="unitData">獲得を要求するユニットデータ</param>
	/// <returns>ソートで使う項目データ</returns>
	public static int GetSortByUnitData( SortTypeID sortTypeID, DRDataPlayerUnitInstance unitData )
	{
		// -1 is returned for any key without a case, such as Level, Element, Class or
		// ObtainingDate.
		int sortData = -1;
		switch ( sortTypeID )
		{
			case SortTypeID.Hp:
				sortData = unitData.HP;
				break;
			case SortTypeID.Recovery:
				sortData = unitData.Recovery;
				break;
			case SortTypeID.AttackPower:
				sortData = unitData.Attack;
				break;
			case SortTypeID.UnitCost:
				sortData = unitData.TotalCost;
				break;
			case SortTypeID.Rarity:
				// Rank serves as the rarity value here, matching the Rank key that RaritySort uses
				// for unit instances.
				sortData = unitData.Rank;
				break;
			case SortTypeID.SellingPrice:
				sortData = unitData.Price;
				break;
			case SortTypeID.Experience:
				sortData = unitData.CombineExperience;
				break;
			case SortTypeID.SupportCorrection:
				// The two percentages are summed and floored. 12.5 and 3.8 give 16.3, which
				// returns 16. SupportCorrectionSort compares the unfloored sums, so 16.2 and 16.7
				// are ordered there even though both return 16 here.
				sortData = Mathf.FloorToInt( unitData.SupportUnitLevelCorrectionPercent + unitData.SupportUnitSkillLevelCorrectionPercent );
				break;
		}

		return sortData;
	}

	/// <summary>
	/// ユニットソートデータの各項目を取得
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="unitData">獲得を要求するユニットデータ</param>
	/// <returns>ソートで使う項目データ</returns>
	public static int GetSortByUnitData( SortTypeID sortTypeID, DRDataPlayerUnitBase unitData )
	{
		// The base-data overload covers fewer keys. SellingPrice, Experience and SupportCorrection
		// return -1 here, unlike the instance overload.
		int sortData = -1;
		switch ( sortTypeID )
		{
			case SortTypeID.Hp:
				// Base HP rather than the instance's HP, the same field the encyclopedia HpSort
				// compares.
				sortData = unitData.HPBase;
				break;
			case SortTypeID.Recovery:
				sortData = unitData.RecoveryBase;
				break;
			case SortTypeID.AttackPower:
				sortData = unitData.AttackBase;
				break;
			case SortTypeID.UnitCost:
				// The base Cost field, where the instance overload uses TotalCost.
				sortData = unitData.Cost;
				break;
			case SortTypeID.Rarity:
				sortData = unitData.Rank;
				break;
		}

		return sortData;
	}

	/// <summary>
	/// 装備ソートデータの各項目を取得
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="equipmentData">獲得を要求する装備データ</param>
	/// <returns>ソートで使う項目データ</returns>
	public static int GetSortByEquipmentData( SortTypeID sortTypeID, DRDataUserEquipment equipmentData )
	{
		// For equipment, only Rarity and SellingPrice produce a value; every other key returns -1.
		int sortData = -1;
		switch ( sortTypeID )
		{
			case SortTypeID.Rarity:
				// Both values come from the equipment's MasterEquipMent, the same source the
				// equipment comparators use.
				sortData = equipmentData.MasterEquipMent.Rarity;
				break;
			case SortTypeID.SellingPrice:
				sortData = equipmentData.MasterEquipMent.Price;
				break;
		}

		return sortData;
	}

	/// <summary>
	/// ユニットフィルターの初期設定
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	public static void InitializeFilterSetting( ListTypeID listTypeID )
	{
		// 属性フィルター
		DRSortUtility.NowElementFilterFlagList = GetSaveFilterElementType( listTypeID ).ConvertAll<bool>( ( data ) => bool.Parse( data ) );
		// 職フィルター
		DRSortUtility.NowClassFilterFlagList = GetSaveFilterClassType( listTypeID ).ConvertAll<bool>( ( data ) => bool.Parse( data ) );

		// 全部1（全選択）か0（全解除）なら true を返す。
		// "Active" is true when every flag is the same, either all on or all off. In both cases
		// the filter lets every unit through. It is false only for a mixed selection. Precedence
		// groups the right side as (TrueForAll(false) == true).
		DRSortUtility.IsElementFilterActive = DRSortUtility.NowElementFilterFlagList.TrueForAll( ( data ) => true == data ) || DRSortUtility.NowElementFilterFlagList.TrueForAll( ( data ) => false == data ) == true;
		// Together with the element flag, this lets FilteringUnit pass a unit outright when both
		// selections are uniform. If only one selection is mixed, just that one is tested per
		// unit.
		DRSortUtility.IsClassFilterActive = DRSortUtility.NowClassFilterFlagList.TrueForAll( ( data ) => true == data ) || DRSortUtility.NowClassFilterFlagList.TrueForAll( ( data ) => false == data ) == true;
	}

	/// <summary>
	/// ユニットのフィルターチェックを事前に走らせたい場合、ソート処理前に呼び出しておく。
	/// ユニット個別判定済の場合、アクティブ判定比較処理は残るので、実行順は重要。
	/// </summary>
	/// <param name="unitData">ユニットBASEデータ</param>
	public static void PreCheckFilterUnits( DRDataPlayerUnitBase unitData )
	{
		// Runs with the flags from the most recent InitializeFilterSetting and discards the
		// result. The dictionary entry it writes is overwritten when a Sort entry point later runs
		// its own filter loop over the same ID.
		FilteringUnit( unitData );
	}

	#region --- ここから下は、プライベート処理 -----------------------------------------------------------------

	/// <summary> ユニットのインスタンスリスト</summary>
	static List<DRDataPlayerUnitInstance> PlayerUnitInstanceDataList = new List<DRDataPlayerUnitInstance>();
	/// <summary> 図鑑のユニットのインスタンスリスト</summary>
	static List<DRDataEncyclopediaEntry> PictorialBookUnitDataList = new List<DRDataEncyclopediaEntry>();
	/// <summary> フレンドのインスタンスリスト</summary>
	static List<DRDataFriend> FriendDataList = new List<DRDataFriend>();
	/// <summary> クエ/サポヘルパーのインスタンスリスト</summary>
	static List<DRAssistUser> QuestHelperDataList = new List<DRAssistUser>();
	/// <summary> 装備データのインスタンスリスト</summary>
	static List<DRDataEquipmentManager.DREquipData> EquipmentDataList = new List<DRDataEquipmentManager.DREquipData>();

	/// <summary> パーティ編成に使うユニットソートフラグ</summary>
	static bool IsSetUnitSort = false;
	/// <summary> 装備可能判定を行うかのバフラグ</summary>
	static bool IsEquippableSort = false;
	/// <summary> 逆順ソートフラグ</summary>
	static bool IsReverseOrder = false;

	/// <summary> 属性フィルターを適用しているか</summary>
	static bool IsElementFilterActive = false;
	/// <summary> 職フィルターを適用しているか</summary>
	static bool IsClassFilterActive = false;

	/// <summary> 属性フィルターフラグリスト</summary>
	static List<bool> NowElementFilterFlagList = new List<bool>();
	/// <summary> 職フィルターフラグリスト</summary>
	static List<bool> NowClassFilterFlagList = new List<bool>();

	/// <summary> フィルターを適用しているユニットの判定辞書</summary>
	private static Dictionary<long, bool> FilterActiveUnitDictionary = new Dictionary<long, bool>();

	/// <summary>
	/// ソートリスト種別IDによってソートを行う
	/// </summary>
	/// <param name="sortTypeID">ソートの種類</param>
	/// <param name="listTypeID">リストの種類</param>
	private static void CheckSortType( SortTypeID sortTypeID, ListTypeID listTypeID )
	{
		// Dispatches on the key, and each per-key method then switches on the list type. A
		// key/list pair with no branch leaves the list in its current order.
		switch ( sortTypeID )
		{
			case SortTypeID.UnitFavorite:
				// ユニットのお気に入り順
				UnitFavoriteSort( listTypeID );
				break;
			case SortTypeID.UserFavorite:
				// ユーザーのお気に入り順
				UserFavoriteSort( listTypeID );
				break;
			case SortTypeID.ObtainingDate:
				// 入手日時順
				ObtainingDateSort( listTypeID );
				break;
			case SortTypeID.Element:
				// 属性順
				ElementSort( listTypeID );
				break;
			case SortTypeID.Class:
				// 職種順
				ClassSort( listTypeID );
				break;
			case SortTypeID.Level:
				// レベル順
				LevelSort( listTypeID );
				break;
			case SortTypeID.Hp:
				// HP順
				HpSort( listTypeID );
				break;
			case SortTypeID.Recovery:
				// 回復力順
				RecoverySort( listTypeID );
				break;
			case SortTypeID.AttackPower:
				// 攻撃力順
				AttackPowerSort( listTypeID );
				break;
			case SortTypeID.UnitCost:
				// コスト順
				UnitCostSort( listTypeID );
				break;
			case SortTypeID.Rarity:
				// レアリティ順
				RaritySort( listTypeID );
				break;
			case SortTypeID.FriendRegistrationDate:
				// フレンド登録順
				FriendRegistrationDateSort( listTypeID );
				break;
			case SortTypeID.LastLoginDate:
				// 最終ログイン時間順
				LastLoginDateSort( listTypeID );
				break;
			case SortTypeID.OrderNumber:
				// 図鑑選択順
				OrderNumberSort( listTypeID );
				break;
			case SortTypeID.SellingPrice:
				// 売却価格順
				SellingPriceSort( listTypeID );
				break;
			case SortTypeID.Experience:
				// 合成経験値順
				ExperienceSort( listTypeID );
				break;
			case SortTypeID.UserRank:
				// ユーザーランク順
				UserRankSort( listTypeID );
				break;
			case SortTypeID.EquipmentType:
				// 装備種別順
				EquipmentTypeSort( listTypeID );
				break;
			case SortTypeID.SupportCorrection:
				// サポ補正値順
				SupportCorrectionSort( listTypeID );
				break;
		}
	}

	/// <summary>
	/// パーティーに編成されているかのソートを行う
	/// </summary>
	/// <param name="unit1">比較するインスタンスデータ1</param>
	/// <param name="unit2">比較するインスタンスデータ2</param>
	/// <returns>編成されているかを比較した数値</returns>
	private static int ComparePartySort( DRDataPlayerUnitInstance unit1, DRDataPlayerUnitInstance unit2 )
	{
		// Only used by UnitDataList comparators, and only when IsSetUnitSort is true.
		int compareValue = 0;

		// Membership is reduced to 0 or 1, so a unit in three parties ranks the same as a unit in
		// one.
		int unit1IsSet = unit1.PartyList.Count <= 0 ? 0 : 1;
		int unit2IsSet = unit2.PartyList.Count <= 0 ? 0 : 1;
		int unit1IsSupportSet = unit1.SupportUnitPartyList.Count <= 0 ? 0 : 1;
		int unit2IsSupportSet = unit2.SupportUnitPartyList.Count <= 0 ? 0 : 1;
		// For unit1 in a party and unit2 not, 0.CompareTo(1) is -1, so unit1 comes first. Callers
		// pass the swapped pair, so party members go last under AscendingOrder.
		compareValue = unit2IsSet.CompareTo( unit1IsSet );
		// Support-party membership only decides the order when both units are in a main party, or
		// both are not.
		compareValue = compareValue == 0 ? unit2IsSupportSet.CompareTo( unit1IsSupportSet ) : compareValue;
		return compareValue;
	}

	/// <summary>
	/// フィルターを適用しているかの比較を行う
	/// </summary>
	/// <param name="data1">比較するインスタンスデータ1</param>
	/// <param name="data2">比較するインスタンスデータ2</param>
	/// <param name="listTypeID">リストの種類</param>
	/// <returns>フィルターを適用しているかを比較した数値</returns>
	private static int CompareFilteringUnit( DRDataPlayerUnitBase data1, DRDataPlayerUnitBase data2, ListTypeID listTypeID )
	{
		// The indexer throws KeyNotFoundException for an ID that was never filtered. The filter
		// loop in the entry point is what guarantees an entry for every unit in the list.
		bool data1Filtering = FilterActiveUnitDictionary[data1.ID];
		bool data2Filtering = FilterActiveUnitDictionary[data2.ID];
		// Passing units come first. With data1 true and data2 false, false.CompareTo(true) is -1,
		// so data1 sorts ahead. Because callers pass the direction-swapped pair, this grouping
		// also flips under AscendingOrder.
		return data2Filtering.CompareTo( data1Filtering );
	}

	/// <summary>
	/// フレンドリーダーユニットの中でフィルターを適用しているかの比較を行う
	/// </summary>
	/// <param name="data1">比較するインスタンスデータ1</param>
	/// <param name="data2">比較するインスタンスデータ2</param>
	/// <param name="listTypeID">リストの種類</param>
	/// <returns>フィルターを適用しているかを比較した数値</returns>
	private static int CompareFilteringAssistUser( DRAssistUser data1, DRAssistUser data2, ListTypeID listTypeID )
	{
		// Find returns the first leader whose entry is true, or null. So a helper counts as
		// passing when at least one of its leaders passed, and counts as failing when it has no
		// leaders.
		bool data1Filtering = data1.Player.LeaderUnits.Find( ( data ) =>
		{
			// Each leader's ID must already be in the dictionary; SortQuestHelperListData's nested
			// loop adds them before sorting.
			return FilterActiveUnitDictionary[data.PlayerUnitBase.ID] == true;
		} ) == null ? false : true;
		bool data2Filtering = data2.Player.LeaderUnits.Find( ( data ) =>
		{
			return FilterActiveUnitDictionary[data.PlayerUnitBase.ID] == true;
		} ) == null ? false : true;
		// Same ordering rule as CompareFilteringUnit: passing helpers first in the unswapped
		// direction.
		return data2Filtering.CompareTo( data1Filtering );
	}

	/// <summary>
	/// ユニットのフィルター
	/// </summary>
	/// <param name="unit">ユニットBASEデータ</param>
	private static bool FilteringUnit( DRDataPlayerUnitBase unit )
	{
		// A null unit passes but gets no dictionary entry.
		if ( unit == null ) return true;

		// 属性or職 すべてが非選択状態（全表示）だったときは全てtrueで返す
		if ( DRSortUtility.IsElementFilterActive && DRSortUtility.IsClassFilterActive )
		{
			// With both selections uniform, every unit passes; the key is added if it is new and
			// then set to true.
			if ( !DRSortUtility.FilterActiveUnitDictionary.ContainsKey( unit.ID ) )
				DRSortUtility.FilterActiveUnitDictionary.Add( unit.ID, true );
			DRSortUtility.FilterActiveUnitDictionary[unit.ID] = true;
			return true;
		}

		// Each flag starts at its uniform state. A uniform selection stays true, so that check is
		// skipped and passes. A mixed selection starts false and stays false unless an in-range
		// index below reads a true flag.
		bool elementActiveFlag = DRSortUtility.IsElementFilterActive;
		bool classActiveFlag = DRSortUtility.IsClassFilterActive;

		// 属性判定処理
		if ( !DRSortUtility.IsElementFilterActive )
		{
			// Index is the numeric element value minus one. An Element whose value is 3 reads flag
			// index 2. A value of 0 gives -1, which is out of range, so such a unit fails under a
			// mixed element selection.
			int elementIndexNumber = (int)unit.Element - 1;

			// The count check also guards against a saved list shorter than the element values in
			// use.
			if ( elementIndexNumber >= 0 && elementIndexNumber < DRSortUtility.NowElementFilterFlagList.Count )
				elementActiveFlag = DRSortUtility.NowElementFilterFlagList[elementIndexNumber];
		}

		// 職判定処理
		if ( !DRSortUtility.IsClassFilterActive )
		{
			// 生贄とサポート用ユニットは別判定
			DRData.EClass unitClass = DRCommonUIUtility.CheckUsableUnitClass( unit.Class ) && unit.Cost > 0 || unit.PartyUnitType == DRData.EPartyUnitType.Support ? unit.Class : DRData.EClass.ReinforcementSacrifice;

			// The class used above is the unit's own class when (CheckUsableUnitClass is true and
			// Cost is above 0) or the unit is a Support party unit; otherwise
			// ReinforcementSacrifice is used. The index is that class's numeric value minus one,
			// so a class valued 4 reads flag index 3.
			int classIndexNumber = (int)unitClass - 1;

			// An out-of-range class index leaves the flag false under a mixed class selection.
			if ( classIndexNumber >= 0 && classIndexNumber < DRSortUtility.NowClassFilterFlagList.Count )
				classActiveFlag = DRSortUtility.NowClassFilterFlagList[classIndexNumber];
		}

		// Both checks must pass. An element flag of true with a class flag of false stores false,
		// and the unit sorts into the failing group.
		bool filterActiveFlag = elementActiveFlag && classActiveFlag == true;
		// The latest evaluation for an ID wins, so the same ID filtered under different list flags
		// ends with the last result.
		if ( !DRSortUtility.FilterActiveUnitDictionary.ContainsKey( unit.ID ) ) DRSortUtility.FilterActiveUnitDictionary.Add( unit.ID, filterActiveFlag );
		DRSortUtility.FilterActiveUnitDictionary[unit.ID] = filterActiveFlag;

		return filterActiveFlag;
	}

	/// <summary>
	/// ユニットのお気に入り順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void UnitFavoriteSort( ListTypeID listTypeID )
	{
		// Only the unit list has a favorite-order branch; the other list types leave their lists
		// untouched.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					// When IsReverseOrder is set, u1 and u2 swap roles, so every key read through
					// them flips direction. Keys read through the unswapped unit1 and unit2 keep
					// the same order in both directions.
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					// Filter grouping comes first, then party grouping when requested, then the
					// favorite value.
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// A larger Favorite value comes first in the default direction.
					compareValue = compareValue == 0 ? u2.Favorite.CompareTo( u1.Favorite ) : compareValue;
					// Ties fall to ascending Element, then SortOrder, then Level. All three are
					// read from unit1 and unit2, so AscendingOrder does not reverse them.
					compareValue = compareValue == 0 ? unit1.Element.CompareTo( unit2.Element ) : compareValue;
					compareValue = compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
					return compareValue == 0 ? unit1.Level.CompareTo( unit2.Level ) : compareValue;
				} );
				break;
			case ListTypeID.PictorialBookList:
				break;
			case ListTypeID.FriendList:
				break;
			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// ユーザーのお気に入り順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void UserFavoriteSort( ListTypeID listTypeID )
	{
		// Only the friend and helper lists have a user-favorite branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				break;
			case ListTypeID.PictorialBookList:
				break;
			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// Friends are ordered by Favorite with the larger value first; there is no
					// filter or party step for this list.
					int compareValue = f2.Favorite.CompareTo( f1.Favorite );
					// Ties use the leader unit's SortOrder and then Player.ID, both in a fixed
					// ascending order whichever direction is chosen.
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					// For helpers, the filter grouping comes first, then IsFriend with true ahead
					// of false, then the Favorite value.
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					compareValue = compareValue == 0 ? p2.IsFriend.CompareTo( p1.IsFriend ) : compareValue;
					compareValue = compareValue == 0 ? p2.Favorite.CompareTo( p1.Favorite ) : compareValue;
					// The final tie-breakers use unswapped player1 and player2, so equal helpers
					// keep a fixed SortOrder-then-ID order.
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// 入手日時順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void ObtainingDateSort( ListTypeID listTypeID )
	{
		// Only the unit and equipment lists have an obtaining-date branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					// Both dates are read before the filter comparison, so GetUnitDate is
					// evaluated for every comparison regardless of group.
					DateTime u1Date = u1.GetUnitDate.Value;
					DateTime u2Date = u2.GetUnitDate.Value;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// In the default direction the later date comes first. There is no further
					// tie-breaker, so units with equal dates have no defined relative order
					// because List.Sort is not stable.
					return compareValue == 0 ? u2Date.CompareTo( u1Date ) : compareValue;
				} );
				break;
			case ListTypeID.PictorialBookList:
				break;
			case ListTypeID.FriendList:
				break;
			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					DateTime eq1Date = eq1.UserEquip.TimeCreated;
					DateTime eq2Date = eq2.UserEquip.TimeCreated;
					// Newer TimeCreated comes first by default, again with no tie-breaker after
					// the date.
					int compareValue = eq2Date.CompareTo( eq1Date );
					if ( DRSortUtility.IsEquippableSort )
					{
						// This comparison uses the unswapped equipment1 and equipment2. Comparing
						// equippable A against non-equippable B gives false.CompareTo(true) = -1,
						// so A comes first in both directions.
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						// These two flags are true when both items can be equipped, or when
						// neither can.
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						// When equippability ties, the date order takes over, and that order is
						// direction-dependent through eq1 and eq2.
						compareValue = bothCanEquip ? eq2Date.CompareTo( eq1Date ) : compareValue;
						compareValue = neitherCanEquip ? eq2Date.CompareTo( eq1Date ) : compareValue;
					}
					return compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// 属性順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void ElementSort( ListTypeID listTypeID )
	{
		// The element order covers the unit, encyclopedia, friend and helper lists, but not
		// equipment.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// Element sorts with the lower value first in the default direction, which is
					// the opposite of the stat keys.
					compareValue = compareValue == 0 ? u1.Element.CompareTo( u2.Element ) : compareValue;
					// Ties use the instance SortOrder, read from unswapped unit1 and unit2 so the
					// tie order is fixed.
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// Encyclopedia entries compare their base PlayerUnit element and have no party
					// step.
					compareValue = compareValue == 0 ? u1.PlayerUnit.Element.CompareTo( u2.PlayerUnit.Element ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// A friend is represented by its leader unit's element.
					int compareValue = f1.LeaderUnit.Element.CompareTo( f2.LeaderUnit.Element );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					// A helper is ordered by its LeaderUnit, while the filter grouping above
					// considered all of its LeaderUnits.
					compareValue = compareValue == 0 ? p1.Player.LeaderUnit.Element.CompareTo( p2.Player.LeaderUnit.Element ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// 職種順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void ClassSort( ListTypeID listTypeID )
	{
		// Same layout as ElementSort, with Class as the key.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// Class sorts with the lower value first by default, like Element.
					compareValue = compareValue == 0 ? u1.Class.CompareTo( u2.Class ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// Encyclopedia entries compare the base PlayerUnit class.
					compareValue = compareValue == 0 ? u1.PlayerUnit.Class.CompareTo( u2.PlayerUnit.Class ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// A friend is represented by its leader unit's class.
					int compareValue = f1.LeaderUnit.Class.CompareTo( f2.LeaderUnit.Class );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					// For helpers, class is compared only after the any-leader-passes grouping.
					compareValue = compareValue == 0 ? p1.Player.LeaderUnit.Class.CompareTo( p2.Player.LeaderUnit.Class ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// レベル順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void LevelSort( ListTypeID listTypeID )
	{
		// There is no encyclopedia or equipment branch for level, so those lists stay as they are.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The higher level comes first in the default direction.
					compareValue = compareValue == 0 ? u2.Level.CompareTo( u1.Level ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// Friends compare their leader unit's level, with the higher level first.
					int compareValue = f2.LeaderUnit.Level.CompareTo( f1.LeaderUnit.Level );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					// Helpers compare LeaderUnit.Level after the filter grouping.
					compareValue = compareValue == 0 ? p2.Player.LeaderUnit.Level.CompareTo( p1.Player.LeaderUnit.Level ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// HP順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void HpSort( ListTypeID listTypeID )
	{
		// The HP source differs by list: instance HP for units, HPBase for the encyclopedia,
		// LeaderUnit.HP for friends and helpers, and MasterEquipMent.Hp for equipment.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The larger HP comes first; under AscendingOrder the swap makes the smaller
					// HP first.
					compareValue = compareValue == 0 ? u2.HP.CompareTo( u1.HP ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// The encyclopedia compares base HP, matching GetSortByUnitData's base
					// overload.
					compareValue = compareValue == 0 ? u2.PlayerUnit.HPBase.CompareTo( u1.PlayerUnit.HPBase ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// A friend is ranked by its leader unit's HP.
					int compareValue = f2.LeaderUnit.HP.CompareTo( f1.LeaderUnit.HP );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					compareValue = compareValue == 0 ? p2.Player.LeaderUnit.HP.CompareTo( p1.Player.LeaderUnit.HP ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// This HP comparison is the result unless IsEquippableSort overrides it below.
					int compareValue = eq2.UserEquip.MasterEquipMent.Hp.CompareTo( eq1.UserEquip.MasterEquipMent.Hp );
					if ( DRSortUtility.IsEquippableSort )
					{
						// Equippable items lead in both directions, and equal equippability falls
						// back to the HP comparison.
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						compareValue = bothCanEquip ? eq2.UserEquip.MasterEquipMent.Hp.CompareTo( eq1.UserEquip.MasterEquipMent.Hp ) : compareValue;
						compareValue = neitherCanEquip ? eq2.UserEquip.MasterEquipMent.Hp.CompareTo( eq1.UserEquip.MasterEquipMent.Hp ) : compareValue;
					}
					// Equal values fall to ascending master SortOrder, read from the unswapped
					// items.
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// 回復力順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void RecoverySort( ListTypeID listTypeID )
	{
		// Same structure as HpSort, with Recovery for instances and leaders, RecoveryBase for the
		// encyclopedia, and RecoveryCapacity for equipment.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The larger Recovery comes first in the default direction.
					compareValue = compareValue == 0 ? u2.Recovery.CompareTo( u1.Recovery ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// The encyclopedia compares the base recovery value.
					compareValue = compareValue == 0 ? u2.PlayerUnit.RecoveryBase.CompareTo( u1.PlayerUnit.RecoveryBase ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// Friends compare their leader unit's Recovery.
					int compareValue = f2.LeaderUnit.Recovery.CompareTo( f1.LeaderUnit.Recovery );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					compareValue = compareValue == 0 ? p2.Player.LeaderUnit.Recovery.CompareTo( p1.Player.LeaderUnit.Recovery ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// Equipment compares its MasterEquipMent's RecoveryCapacity, with the larger
					// value first.
					int compareValue = eq2.UserEquip.MasterEquipMent.RecoveryCapacity.CompareTo( eq1.UserEquip.MasterEquipMent.RecoveryCapacity );
					if ( DRSortUtility.IsEquippableSort )
					{
						// The equippability grouping runs only when IsEquippableSort is set and
						// ignores direction.
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						compareValue = bothCanEquip ? eq2.UserEquip.MasterEquipMent.RecoveryCapacity.CompareTo( eq1.UserEquip.MasterEquipMent.RecoveryCapacity ) : compareValue;
						compareValue = neitherCanEquip ? eq2.UserEquip.MasterEquipMent.RecoveryCapacity.CompareTo( eq1.UserEquip.MasterEquipMent.RecoveryCapacity ) : compareValue;
					}
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// 攻撃力順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void AttackPowerSort( ListTypeID listTypeID )
	{
		// Same structure as HpSort, using Attack, AttackBase or MasterEquipMent.Attack depending
		// on the list.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The larger Attack comes first in the default direction.
					compareValue = compareValue == 0 ? u2.Attack.CompareTo( u1.Attack ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// The encyclopedia compares AttackBase.
					compareValue = compareValue == 0 ? u2.PlayerUnit.AttackBase.CompareTo( u1.PlayerUnit.AttackBase ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// Friends compare their leader unit's Attack.
					int compareValue = f2.LeaderUnit.Attack.CompareTo( f1.LeaderUnit.Attack );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					compareValue = compareValue == 0 ? p2.Player.LeaderUnit.Attack.CompareTo( p1.Player.LeaderUnit.Attack ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// Equipment compares MasterEquipMent.Attack, with the larger value first.
					int compareValue = eq2.UserEquip.MasterEquipMent.Attack.CompareTo( eq1.UserEquip.MasterEquipMent.Attack );
					if ( DRSortUtility.IsEquippableSort )
					{
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						compareValue = bothCanEquip ? eq2.UserEquip.MasterEquipMent.Attack.CompareTo( eq1.UserEquip.MasterEquipMent.Attack ) : compareValue;
						compareValue = neitherCanEquip ? eq2.UserEquip.MasterEquipMent.Attack.CompareTo( eq1.UserEquip.MasterEquipMent.Attack ) : compareValue;
					}
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// コスト順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void UnitCostSort( ListTypeID listTypeID )
	{
		// Units compare TotalCost, the encyclopedia and leaders compare Cost, and equipment
		// compares MasterEquipMent.Cost.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The larger TotalCost comes first in the default direction.
					compareValue = compareValue == 0 ? u2.TotalCost.CompareTo( u1.TotalCost ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// The encyclopedia compares the base Cost field.
					compareValue = compareValue == 0 ? u2.PlayerUnit.Cost.CompareTo( u1.PlayerUnit.Cost ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// Friends compare their leader unit's Cost.
					int compareValue = f2.LeaderUnit.Cost.CompareTo( f1.LeaderUnit.Cost );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					compareValue = compareValue == 0 ? p2.Player.LeaderUnit.Cost.CompareTo( p1.Player.LeaderUnit.Cost ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// Equipment compares MasterEquipMent.Cost, with the larger value first.
					int compareValue = eq2.UserEquip.MasterEquipMent.Cost.CompareTo( eq1.UserEquip.MasterEquipMent.Cost );
					if ( DRSortUtility.IsEquippableSort )
					{
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						compareValue = bothCanEquip ? eq2.UserEquip.MasterEquipMent.Cost.CompareTo( eq1.UserEquip.MasterEquipMent.Cost ) : compareValue;
						compareValue = neitherCanEquip ? eq2.UserEquip.MasterEquipMent.Cost.CompareTo( eq1.UserEquip.MasterEquipMent.Cost ) : compareValue;
					}
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// レアリティ順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void RaritySort( ListTypeID listTypeID )
	{
		// Rarity means Rank for units, encyclopedia entries and leaders, and
		// MasterEquipMent.Rarity for equipment.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The higher Rank comes first in the default direction.
					compareValue = compareValue == 0 ? u2.Rank.CompareTo( u1.Rank ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// Encyclopedia entries compare their base Rank.
					compareValue = compareValue == 0 ? u2.PlayerUnit.Rank.CompareTo( u1.PlayerUnit.Rank ) : compareValue;
					return compareValue == 0 ? unit1.PlayerUnit.SortOrder.CompareTo( unit2.PlayerUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// Friends compare their leader unit's Rank.
					int compareValue = f2.LeaderUnit.Rank.CompareTo( f1.LeaderUnit.Rank );
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					compareValue = compareValue == 0 ? p2.Player.LeaderUnit.Rank.CompareTo( p1.Player.LeaderUnit.Rank ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// Equipment compares MasterEquipMent.Rarity, the same value
					// GetSortByEquipmentData returns for Rarity.
					int compareValue = eq2.UserEquip.MasterEquipMent.Rarity.CompareTo( eq1.UserEquip.MasterEquipMent.Rarity );
					if ( DRSortUtility.IsEquippableSort )
					{
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						compareValue = bothCanEquip ? eq2.UserEquip.MasterEquipMent.Rarity.CompareTo( eq1.UserEquip.MasterEquipMent.Rarity ) : compareValue;
						compareValue = neitherCanEquip ? eq2.UserEquip.MasterEquipMent.Rarity.CompareTo( eq1.UserEquip.MasterEquipMent.Rarity ) : compareValue;
					}
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// フレンド登録順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void FriendRegistrationDateSort( ListTypeID listTypeID )
	{
		// Only the friend and helper lists have a registration-date branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// The later FriendFixDate comes first by default. Ties use only the leader
					// SortOrder, with no Player.ID step, so an equal date and SortOrder leaves the
					// order undefined.
					int compareValue = DateTime.Compare( f2.FriendFixDate, f1.FriendFixDate );
					return compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					// Helpers use RegistDate after the filter grouping, with the later date first.
					compareValue = compareValue == 0 ? DateTime.Compare( p2.RegistDate, p1.RegistDate ) : compareValue;
					return compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// 最終ログイン順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void LastLoginDateSort( ListTypeID listTypeID )
	{
		// Only the friend and helper lists have a last-login branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					// The more recent LastAccessDate comes first in the default direction.
					int compareValue = DateTime.Compare( f2.Player.LastAccessDate, f1.Player.LastAccessDate );
					return compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					// Helpers compare Player.LastAccessDate after the filter grouping.
					compareValue = compareValue == 0 ? DateTime.Compare( p2.Player.LastAccessDate, p1.Player.LastAccessDate ) : compareValue;
					return compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// 図鑑選択順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void OrderNumberSort( ListTypeID listTypeID )
	{
		// This branch orders by SortOrder alone after filtering. The UnitDataList branch here is
		// the one unit branch that skips the party step.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					// The result is a subtraction rather than CompareTo. SortOrder 10 against 25
					// gives -15, so the smaller SortOrder comes first by default; this makes the
					// natural order ascending, unlike the stat keys.
					return compareValue == 0 ? u1.SortOrder - u2.SortOrder : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				DRSortUtility.PictorialBookUnitDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataEncyclopediaEntry u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataEncyclopediaEntry u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnit, u2.PlayerUnit, listTypeID );
					// Encyclopedia entries subtract their base PlayerUnit SortOrder the same way.
					return compareValue == 0 ? u1.PlayerUnit.SortOrder - u2.PlayerUnit.SortOrder : compareValue;
				} );
				break;

			case ListTypeID.FriendList:
				break;

			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// 売却価格順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void SellingPriceSort( ListTypeID listTypeID )
	{
		// Only the unit and equipment lists have a selling-price branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The higher Price comes first in the default direction.
					compareValue = compareValue == 0 ? u2.Price.CompareTo( u1.Price ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;

			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// Equipment compares MasterEquipMent.Price, the same value
					// GetSortByEquipmentData returns for SellingPrice.
					int compareValue = eq2.UserEquip.MasterEquipMent.Price.CompareTo( eq1.UserEquip.MasterEquipMent.Price );
					if ( DRSortUtility.IsEquippableSort )
					{
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						compareValue = bothCanEquip ? eq2.UserEquip.MasterEquipMent.Price.CompareTo( eq1.UserEquip.MasterEquipMent.Price ) : compareValue;
						compareValue = neitherCanEquip ? eq2.UserEquip.MasterEquipMent.Price.CompareTo( eq1.UserEquip.MasterEquipMent.Price ) : compareValue;
					}
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// 合成経験値順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void ExperienceSort( ListTypeID listTypeID )
	{
		// Only the unit list has a combine-experience branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The larger CombineExperience comes first by default.
					compareValue = compareValue == 0 ? u2.CombineExperience.CompareTo( u1.CombineExperience ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;

			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// ユーザーランク順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void UserRankSort( ListTypeID listTypeID )
	{
		// Only the friend and helper lists have a user-rank branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				DRSortUtility.FriendDataList.Sort( ( friend1, friend2 ) =>
				{
					DRDataFriend f1 = DRSortUtility.IsReverseOrder ? friend2 : friend1;
					DRDataFriend f2 = DRSortUtility.IsReverseOrder ? friend1 : friend2;
					int compareValue = 0;
					// Player.Level serves as the user rank, with the higher level first.
					compareValue = f2.Player.Level.CompareTo( f1.Player.Level );
					// Ties use the ascending leader element, then SortOrder, then Player.ID, all
					// fixed regardless of direction.
					compareValue = compareValue == 0 ? friend1.LeaderUnit.Element.CompareTo( friend2.LeaderUnit.Element ) : compareValue;
					compareValue = compareValue == 0 ? friend1.LeaderUnit.SortOrder.CompareTo( friend2.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? friend1.Player.ID.CompareTo( friend2.Player.ID ) : compareValue;
				} );
				break;

			case ListTypeID.QuestHelperList:
				DRSortUtility.QuestHelperDataList.Sort( ( player1, player2 ) =>
				{
					DRAssistUser p1 = DRSortUtility.IsReverseOrder ? player2 : player1;
					DRAssistUser p2 = DRSortUtility.IsReverseOrder ? player1 : player2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringAssistUser( p1, p2, listTypeID );
					// Helpers compare Player.Level after the filter grouping.
					compareValue = compareValue == 0 ? p2.Player.Level.CompareTo( p1.Player.Level ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.Element.CompareTo( player2.Player.LeaderUnit.Element ) : compareValue;
					compareValue = compareValue == 0 ? player1.Player.LeaderUnit.SortOrder.CompareTo( player2.Player.LeaderUnit.SortOrder ) : compareValue;
					return compareValue == 0 ? player1.Player.ID.CompareTo( player2.Player.ID ) : compareValue;
				} );
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}

	/// <summary>
	/// 装備種別順ソート
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void EquipmentTypeSort( ListTypeID listTypeID )
	{
		// Only the equipment list has an equipment-type branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				break;
			case ListTypeID.PictorialBookList:
				break;
			case ListTypeID.FriendList:
				break;
			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				DRSortUtility.EquipmentDataList.Sort( ( equipment1, equipment2 ) =>
				{
					DRDataEquipmentManager.DREquipData eq1 = DRSortUtility.IsReverseOrder ? equipment2 : equipment1;
					DRDataEquipmentManager.DREquipData eq2 = DRSortUtility.IsReverseOrder ? equipment1 : equipment2;
					// EquipmentType sorts with the lower value first by default, opposite to the
					// equipment stat keys.
					int compareValue = eq1.UserEquip.MasterEquipMent.EquipmentType.CompareTo( eq2.UserEquip.MasterEquipMent.EquipmentType );
					if ( DRSortUtility.IsEquippableSort )
					{
						compareValue = equipment2.IsCanEquip().CompareTo( equipment1.IsCanEquip() );
						bool bothCanEquip = eq1.IsCanEquip() && eq2.IsCanEquip() == true;
						bool neitherCanEquip = !eq1.IsCanEquip() && eq2.IsCanEquip() != true;
						// When equippability ties, the ascending EquipmentType comparison is used
						// again.
						compareValue = bothCanEquip ? eq1.UserEquip.MasterEquipMent.EquipmentType.CompareTo( eq2.UserEquip.MasterEquipMent.EquipmentType ) : compareValue;
						compareValue = neitherCanEquip ? eq1.UserEquip.MasterEquipMent.EquipmentType.CompareTo( eq2.UserEquip.MasterEquipMent.EquipmentType ) : compareValue;
					}
					return compareValue == 0 ? equipment1.UserEquip.MasterEquipMent.SortOrder.CompareTo( equipment2.UserEquip.MasterEquipMent.SortOrder ) : compareValue;
				} );
				break;
		}
	}

	/// <summary>
	/// サポ補正値
	/// </summary>
	/// <param name="listTypeID">リストの種類</param>
	private static void SupportCorrectionSort( ListTypeID listTypeID )
	{
		// Only the unit list has a support-correction branch.
		switch ( listTypeID )
		{
			case ListTypeID.UnitDataList:
				DRSortUtility.PlayerUnitInstanceDataList.Sort( ( unit1, unit2 ) =>
				{
					DRDataPlayerUnitInstance u1 = DRSortUtility.IsReverseOrder ? unit2 : unit1;
					DRDataPlayerUnitInstance u2 = DRSortUtility.IsReverseOrder ? unit1 : unit2;
					int compareValue = 0;
					compareValue = DRSortUtility.CompareFilteringUnit( u1.PlayerUnitBase, u2.PlayerUnitBase, listTypeID );
					if ( DRSortUtility.IsSetUnitSort )
					{
						compareValue = compareValue == 0 ? DRSortUtility.ComparePartySort( u1, u2 ) : compareValue;
					}
					// The two correction percentages are summed as floats and compared without
					// rounding.
					float unit1Correction = u1.SupportUnitLevelCorrectionPercent + u1.SupportUnitSkillLevelCorrectionPercent;
					float unit2Correction = u2.SupportUnitLevelCorrectionPercent + u2.SupportUnitSkillLevelCorrectionPercent;
					// The larger summed correction comes first in the default direction.
					compareValue = compareValue == 0 ? unit2Correction.CompareTo( unit1Correction ) : compareValue;
					return compareValue == 0 ? unit1.SortOrder.CompareTo( unit2.SortOrder ) : compareValue;
				} );
				break;

			case ListTypeID.PictorialBookList:
				break;

			case ListTypeID.FriendList:
				break;

			case ListTypeID.QuestHelperList:
				break;
			case ListTypeID.EquipmentList:
				break;
		}
	}
	#endregion
}
