/*
 * Keeps the battle item master data (items, materials, material sets from the recipe-materials
 * table, recipes) and the player's owned items, materials and recipes, all loaded from SQLite. It
 * derives sorted, per-type and master-ID-keyed views of the owned data for the UI.
 * InitializeFromDB fills the master dictionaries and then the owned ones. LinkDataReferences then
 * resolves cross references and builds the derived views. ReplaceRecords later writes server rows
 * to the database, refreshes only the touched owned records and rebuilds the matching views.
 * Separately, the battle item formation, its use history and the set of recipes not yet viewed are
 * kept in player prefs.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData {
	/// <summary>
	/// Reached through DRDataManager.Instance.BattleItemManager, which the nested and sibling
	/// classes below also use to resolve master records. The expected order is InitializeFromDB,
	/// then InitializeFromNonThreadSafe and LinkDataReferences; the getters return empty or null
	/// results before that.
	/// </summary>
	public class DRDataBattleItemManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager {
		#region Class
		/// <summary>
		/// One formation slot or one use-history entry: a master battle item paired with a count.
		/// The formation array and the use-history list both use this type and share the same JSON
		/// shape.
		/// </summary>
		public class FormationItem {
			public DRDataBattleItem Item { get; set; }
			public int Amount { get; set; }

			/// <summary>
			/// Because the lookup goes through the manager's master dictionary, creating one before
			/// InitializeFromDB has run also yields a null Item.
			/// </summary>
			public FormationItem(long battle_item_id, int amount) {
				// The item is looked up by ID at construction, so a saved ID with no master record
				// gives a null Item; the loaders below then leave that entry empty.
				Item = DRDataManager.Instance.BattleItemManager.GetBattleItem(battle_item_id);
				Amount = amount;
			}
		}
		#endregion

		#region Variables
		// unaccessed owned recipe ids
		private List<long> _unaccessedBattleItemRecipeOwnedIDs = new List<long>();

		// master data
		private DRDataDictionary<long, DRDataBattleItem> _battleItemDict = new DRDataDictionary<long, DRDataBattleItem>();
		private DRDataDictionary<long, DRDataBattleItemMaterial> _battleItemMaterialDict = new DRDataDictionary<long, DRDataBattleItemMaterial>();
		public DRDataDictionary<long, DRDataBattleItemMaterialSet> _battleItemMaterialSetDict = new DRDataDictionary<long, DRDataBattleItemMaterialSet>();
		private DRDataDictionary<long, DRDataBattleItemRecipe> _battleItemRecipeDict = new DRDataDictionary<long, DRDataBattleItemRecipe>();

		// player data
		private DRDataDictionary<long, DRDataBattleItemOwned> _battleItemOwnedDict = new DRDataDictionary<long, DRDataBattleItemOwned>();
		/// <summary>
		/// Like _battleItemOwnedDict, the owned dictionaries are keyed by the user table row ID,
		/// which LoadFromDB and ReplaceRecords use. The _masterKey dictionaries below instead key
		/// the same objects by master ID.
		/// </summary>
		private DRDataDictionary<long, DRDataBattleItemMaterialOwned> _battleItemMaterialOwnedDict = new DRDataDictionary<long, DRDataBattleItemMaterialOwned>();
		private DRDataDictionary<long, DRDataBattleItemRecipeOwned> _battleItemRecipeOwnedDict = new DRDataDictionary<long, DRDataBattleItemRecipeOwned>();

		// player data that is commonly used in ui
		private List<DRDataBattleItemOwned> _sortedAllBattleItemOwnedList = new List<DRDataBattleItemOwned>();
		/// <summary>
		/// Rebuilt by the Reset methods with one list for every enum value, so a type with no owned
		/// items maps to an empty list, not a missing key.
		/// </summary>
		private DRDataDictionary<EBattleItemType, List<DRDataBattleItemOwned>> _categorizedBattleItemOwnedDict = new DRDataDictionary<EBattleItemType, List<DRDataBattleItemOwned>>();
		/// <summary>
		/// Maps a master battle item ID to the owned record that refers to it. GetBattleItemOwned
		/// and SaveItemFormation use it to find the owned count for a master item.
		/// </summary>
		private DRDataDictionary<long, DRDataBattleItemOwned> _masterKeyBattleItemOwnedDict = new DRDataDictionary<long, DRDataBattleItemOwned>();
		private List<DRDataBattleItemMaterialOwned> _sortedAllBattleItemMaterialOwnedList = new List<DRDataBattleItemMaterialOwned>();
		private DRDataDictionary<EBattleItemMaterialType, List<DRDataBattleItemMaterialOwned>> _categorizedBattleItemMaterialOwnedDict = new DRDataDictionary<EBattleItemMaterialType, List<DRDataBattleItemMaterialOwned>>();
		private DRDataDictionary<long, DRDataBattleItemMaterialOwned> _masterKeyBattleItemMaterialOwnedDict = new DRDataDictionary<long, DRDataBattleItemMaterialOwned>();
		private List<DRDataBattleItemRecipeOwned> _sortedAllBattleItemRecipeOwnedList = new List<DRDataBattleItemRecipeOwned>();
		private DRDataDictionary<EBattleItemType, List<DRDataBattleItemRecipeOwned>> _categorizedBattleItemRecipeOwnedDict = new DRDataDictionary<EBattleItemType, List<DRDataBattleItemRecipeOwned>>();
		private DRDataDictionary<long, DRDataBattleItemRecipeOwned> _masterKeyBattleItemRecipeOwnedDict = new DRDataDictionary<long, DRDataBattleItemRecipeOwned>();

		/// <summary>
		/// Stays null until the first read of CurrentFormationItems or UsedFormationItems loads
		/// both fields from player prefs. Once loaded, the array always has
		/// DRConstant.BattleItemFormationCount slots, and any of them may be null.
		/// </summary>
		private FormationItem[] _currentFormationItems = null;
		private List<FormationItem> _usedFormationItems = null;
		#endregion

		#region Constructor
		//=======================================
		// Constructor
		//=======================================

		// do not use
		// use DRDataManager.BattleItemManager

		//=======================================
		#endregion

		#region Utilities External
		//=======================================
		// Utilities
		//=======================================

		// get battle item
		public DRDataBattleItem GetBattleItem(long id) {
			return _battleItemDict.DRGetValue(id);
		}
		// get battle item material
		public DRDataBattleItemMaterial GetBattleItemMaterial(long id) {
			return _battleItemMaterialDict.DRGetValue(id);
		}
		// get battle item material set
		public DRDataBattleItemMaterialSet GetBattleItemMaterialSet(long id) {
			return _battleItemMaterialSetDict.DRGetValue(id);
		}
		// get battle item recipe
		public DRDataBattleItemRecipe GetBattleItemRecipe(long id) {
			return _battleItemRecipeDict.DRGetValue(id);
		}
		// get user's battle item
		public DRDataBattleItemOwned GetBattleItemOwned(long battle_item_id, bool logWarning = false) {
			// Takes a master battle item ID, not an owned row ID, because it reads the
			// master-keyed dictionary.
			return _masterKeyBattleItemOwnedDict.DRGetValue(battle_item_id, logWarning);
		}
		// get user's battle item material
		public DRDataBattleItemMaterialOwned GetBattleItemMaterialOwned(long battle_item_material_id, bool logWarning = false) {
			return _masterKeyBattleItemMaterialOwnedDict.DRGetValue(battle_item_material_id, logWarning);
		}
		// get user's battle item recipe
		public DRDataBattleItemRecipeOwned GetBattleItemRecipeOwned(long battle_item_recipe_id, bool logWarning = false) {
			return _masterKeyBattleItemRecipeOwnedDict.DRGetValue(battle_item_recipe_id, logWarning);
		}
		// get user's sorted battle item list
		public List<DRDataBattleItemOwned> GetSortedBattleItemOwnedList() {
			// Returns the manager's own list object. Reset clears and refills that same object, so
			// a held reference sees later refreshes, and any change a caller makes alters the
			// manager's state.
			return _sortedAllBattleItemOwnedList;
		}
		// get user's battle item material list
		public List<DRDataBattleItemMaterialOwned> GetSortedBattleItemMaterialOwnedList() {
			return _sortedAllBattleItemMaterialOwnedList;
		}
		// get user's sorted battle item recipe list
		public List<DRDataBattleItemRecipeOwned> GetSortedBattleItemRecipeOwnedList() {
			return _sortedAllBattleItemRecipeOwnedList;
		}
		// get categorized battle item list
		public List<DRDataBattleItemOwned> GetSortedBattleItemOwnedList(EBattleItemType type) {
			// Unlike the flat lists, the per-type lists are replaced with new objects on every
			// reset, so a reference kept across a ReplaceRecords call goes stale.
			return _categorizedBattleItemOwnedDict.DRGetValue(type);
		}
		// get categorized battle item material list
		public List<DRDataBattleItemMaterialOwned> GetSortedBattleItemMaterialOwnedList(EBattleItemMaterialType type) {
			return _categorizedBattleItemMaterialOwnedDict.DRGetValue(type);
		}
		// get categorizeed battle item recipe list
		public List<DRDataBattleItemRecipeOwned> GetSortedBattleItemRecipeOwnedList(EBattleItemType type) {
			return _categorizedBattleItemRecipeOwnedDict.DRGetValue(type);
		}

		// is battle item recipe owned unaccessed
		public bool GetBattleItemRecipeOwnedIsNew(DRDataBattleItemRecipeOwned ownedRecipe) {
			// True only when the owned recipe's row ID is in the unaccessed list, which
			// SetBattleItemRecipeOwnedIsNew and ReplaceUserBattleItemRecipe fill.
			bool retValue = true;
			return _unaccessedBattleItemRecipeOwnedIDs.Contains(ownedRecipe.ID) == retValue;
		}
		// set battle item recipe owned unaccessed
		public void SetBattleItemRecipeOwnedIsNew(DRDataBattleItemRecipeOwned ownedRecipe, bool isNew) {
			// Clearing removes the ID, and marking adds it only when it is absent, so the list
			// never holds duplicates. Every call, even one that changes nothing, rewrites the
			// whole list to the prefs key that InitializeFromNonThreadSafe reads.
			long id = ownedRecipe.ID;
			if (isNew == false) {
				_unaccessedBattleItemRecipeOwnedIDs.Remove(id);
			} else if (_unaccessedBattleItemRecipeOwnedIDs.Contains(id) == false) {
				_unaccessedBattleItemRecipeOwnedIDs.Add(id);
			}
			DRUtility.Data.PlayerPrefsWriteIDList(_unaccessedBattleItemRecipeOwnedIDs, "UnAcccessedOwnedBattleItemRecipeIDs");
		}
		// reset battle item recipe owned unaccessed
		public void ResetBattleItemRecipeOwnedIsNew() {
			_unaccessedBattleItemRecipeOwnedIDs.Clear();
			DRUtility.Data.PlayerPrefsWriteIDList(_unaccessedBattleItemRecipeOwnedIDs, "UnAcccessedOwnedBattleItemRecipeIDs");
		}

		// battle item formation
		public FormationItem[] CurrentFormationItems {
			get {
				if (_currentFormationItems == null) {
					InitializeItemFormation();
				}
				return _currentFormationItems;
			}
		}
		public List<FormationItem> UsedFormationItems {
			get {
				if (_usedFormationItems == null) {
					InitializeItemFormation();
				}
				return _usedFormationItems;
			}
		}
		/// <summary>
		/// Stores the caller's array itself, not a copy. It caps each slot's amount at the smaller
		/// of the owned count and the item's MaxFormationAmount. For example, with 5 owned, a
		/// maximum of 3 and a slot set to 4, the slot becomes 3; with nothing owned it becomes 0.
		/// The caps change the caller's FormationItem objects in place.
		/// </summary>
		public void SaveItemFormation(FormationItem[] formationItems) {
			_currentFormationItems = formationItems;

			// formation数カウントのズレを修正
			foreach (FormationItem item in formationItems) {
				if (item == null) {
					continue;
				}
				// Looks up the owned count by the master item ID, with logWarning on, so a
				// formation item the player no longer owns is reported.
				DRDataBattleItemOwned itemOwned = GetBattleItemOwned(item.Item.ID, true);
				int itemOwnedAmount = itemOwned == null ? 0 : itemOwned.Amount;
				itemOwnedAmount = item.Item.MaxFormationAmount < itemOwnedAmount ? item.Item.MaxFormationAmount : itemOwnedAmount;
				if (item.Amount > itemOwnedAmount) {
					item.Amount = itemOwnedAmount;
				}
			}

			// The saved string is the "data" JSON built by FormationItemsToString, and an empty
			// string on failure. An empty string loads back as an all-empty formation.
			string str = FormationItemsToString(_currentFormationItems);
			DRPlayerPrefs.SetString("BattleItemFormation", str);
			DRPlayerPrefs.Save();

			// 編成を変えたら編成前の使用履歴は消える
			SaveUsedItems(null);
		}
		/// <summary>
		/// A null argument is stored as a new empty list, so UsedFormationItems is never null after
		/// this call. A non-null list is kept by reference.
		/// </summary>
		public void SaveUsedItems(List<FormationItem> usedItems) {
			if (usedItems == null) {
				_usedFormationItems = new List<FormationItem>();
			} else {
				_usedFormationItems = usedItems;
			}

			string str = FormationItemsToString(_usedFormationItems);
			DRPlayerPrefs.SetString("BattleItemUseHistory", str);
			DRPlayerPrefs.Save();
		}
		/// <summary>
		/// For each use-history entry, finds the first formation slot with the same master item ID
		/// and subtracts the used amount, floored at zero. For example, 3 in the formation and 5
		/// used leaves 0. The fields are read directly, not through the lazy properties, so both
		/// must already be loaded. SaveItemFormation at the end clears the history, so a second
		/// call subtracts nothing.
		/// </summary>
		public void ConsumeUseItemFromFormation() {
			for (int i = 0; i < _usedFormationItems.Count; ++i) {
				if (_usedFormationItems[i] == null) {
					continue;
				}
				FormationItem itemUsedHistory = _usedFormationItems[i];
				FormationItem itemFormation = Array.Find(_currentFormationItems, x => x != null && x.Item.ID == itemUsedHistory.Item.ID);
				if (itemFormation == null) {
					continue;
				}
				int result = itemFormation.Amount - itemUsedHistory.Amount;
				itemFormation.Amount = result < 0 ? 0 : result;
			}
			SaveItemFormation(_currentFormationItems);
		}
		//=======================================
		#endregion

		#region Members
		void InitializeItemFormation() {
			// A missing key becomes an empty string, which the parsers turn into an empty
			// formation and an empty history.
			string formationStr = DRPlayerPrefs.HasKey("BattleItemFormation") ? DRPlayerPrefs.GetString("BattleItemFormation") : string.Empty;
			_currentFormationItems = StringToFormationItemArray(formationStr);
			string usedHistoryStr = DRPlayerPrefs.HasKey("BattleItemUseHistory") ? DRPlayerPrefs.GetString("BattleItemUseHistory") : string.Empty;
			_usedFormationItems = StringToFormationItemList(usedHistoryStr);
		}
		/// <summary>
		/// Parses JSON of the form {"data":[{"id":..,"amount":..},...]} into a fixed-size array in
		/// which entry i fills slot i. Entries past the slot count are ignored, and trailing slots
		/// stay null when there are fewer entries. An entry without both keys, or with an ID that
		/// has no master item, leaves its slot null. Any parse error is swallowed, and slots filled
		/// before the error are kept.
		/// </summary>
		private FormationItem[] StringToFormationItemArray(string strFormationItems) {
			const string KeyDataList = "data", keyId = "id", keyAmount = "amount";
			FormationItem[] formationItems = new FormationItem[DRConstant.BattleItemFormationCount];

			if (string.IsNullOrEmpty(strFormationItems)) {
				return formationItems;
			}

			try {
				Dictionary<string, object> dictDataList = MiniJSON.Json.Deserialize(strFormationItems) as Dictionary<string, object>;
				List<object> dataList = dictDataList[KeyDataList] as List<object>;
				int count = formationItems.Length < dataList.Count ? formationItems.Length : dataList.Count;
				for (int i = 0; i < count; ++i) {
					Dictionary<string, object> itemData = dataList[i] as Dictionary<string, object>;
					object objId, objAmount;
					if (itemData.TryGetValue(keyId, out objId) && itemData.TryGetValue(keyAmount, out objAmount)) {
						// Parsing the ToString text accepts whatever numeric object the
						// deserializer produced, as long as its text reads as an integer.
						long itemId = long.Parse(objId.ToString());
						int amount = int.Parse(objAmount.ToString());
						formationItems[i] = new FormationItem(itemId, amount); 
						if (formationItems[i].Item == null) {
							formationItems[i] = null;
						}
					}
				}
			} catch {
				// JSON parse failed
			}
			return formationItems;
		}
		/// <summary>
		/// Same format as the array parser, but with no length cap. Unusable entries are added as
		/// null rather than skipped, so positions match the saved order. A parse error returns
		/// whatever entries were added before it.
		/// </summary>
		private List<FormationItem> StringToFormationItemList(string strFormationItems) {
			const string KeyDataList = "data", keyId = "id", keyAmount = "amount";
			List<FormationItem> formationItems = new List<FormationItem>();

			if (string.IsNullOrEmpty(strFormationItems)) {
				return formationItems;
			}

			try {
				Dictionary<string, object> dictDataList = MiniJSON.Json.Deserialize(strFormationItems) as Dictionary<string, object>;
				List<object> dataList = dictDataList[KeyDataList] as List<object>;
				for (int i = 0; i < dataList.Count; ++i) {
					Dictionary<string, object> itemData = dataList[i] as Dictionary<string, object>;
					object objId, objAmount;
					FormationItem formationItem = null;
					if (itemData.TryGetValue(keyId, out objId) && itemData.TryGetValue(keyAmount, out objAmount)) {
						long itemId = long.Parse(objId.ToString());
						int amount = int.Parse(objAmount.ToString());
						formationItem = new FormationItem(itemId, amount); 
						if (formationItem.Item == null) {
							formationItem = null;
						}
					}
					formationItems.Add(formationItem);
				}
			} catch {
				// JSON parse failed
			}
			return formationItems;
		}
		/// <summary>
		/// Copies the array into a list so both collection types share one serializer. A null array
		/// gives an empty string.
		/// </summary>
		private string FormationItemsToString(FormationItem[] formationItems) {
			if (formationItems == null) {
				return string.Empty;
			}
			List<FormationItem> formationItemList = new List<FormationItem>();
			foreach (FormationItem item in formationItems) {
				formationItemList.Add(item);
			}
			return FormationItemsToString(formationItemList);
		}
		/// <summary>
		/// A null slot is written as an empty object {}. On load, the parsers find neither key in
		/// it and restore null at the same position, so empty slots survive a round trip. Any
		/// exception, including one from a null list, leaves the result as an empty string.
		/// </summary>
		private string FormationItemsToString(List<FormationItem> formationItems) {
			const string KeyDataList = "data", keyId = "id", keyAmount = "amount";
			string str = string.Empty;
			try {
				List<Dictionary<string, object>> formationItemDictList = new List<Dictionary<string, object>>();
				foreach (FormationItem item in formationItems) {
					Dictionary<string, object> itemData = new Dictionary<string, object>();
					if (item != null) {
						itemData.Add(keyId, item.Item.ID);
						itemData.Add(keyAmount, item.Amount);
					}
					formationItemDictList.Add(itemData);
				}
				str = MiniJSON.Json.Serialize(new Dictionary<string, List<Dictionary<string, object>>>() { { KeyDataList, formationItemDictList } });
			} catch {
				// JSON serialize failed
			}
			return str;
		}
		#endregion

		//=======================================
		// IDRDatabaseInitialized
		//=======================================
		public void InitializeFromDB() {
			InitializeFromDBBattleItems();
			InitializeFromDBBattleItemMaterials();
			InitializeFromDBBattleItemMaterialSets();
			InitializeFromDBBattleItemRecipes();

			InitializeFromDBBattleItemOwned();
			InitializeFromDBBattleItemMaterialOwned();
			InitializeFromDBBattleItemRecipeOwned();
		}
		public void InitializeFromNonThreadSafe() {
			// Replaces the in-memory unaccessed recipe list with the one stored under the same
			// prefs key that the setters write.
			_unaccessedBattleItemRecipeOwnedIDs = DRUtility.Data.PlayerPrefsReadIDList("UnAcccessedOwnedBattleItemRecipeIDs");
		}
		/// <summary>
		/// Links master records, then owned records, then rebuilds the derived views. The sort and
		/// categorize steps read the linked Item, Material and Recipe.BattleItem references, so
		/// they must come last.
		/// </summary>
		public void LinkDataReferences() {
			foreach (DRDataBattleItem data in _battleItemDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataBattleItemMaterial data in _battleItemMaterialDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataBattleItemMaterialSet data in _battleItemMaterialSetDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataBattleItemRecipe data in _battleItemRecipeDict.Values) {
				data.LinkDataReferences();
			}

			foreach (DRDataBattleItemOwned data in _battleItemOwnedDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataBattleItemMaterialOwned data in _battleItemMaterialOwnedDict.Values) {
				data.LinkDataReferences();
			}
			foreach (DRDataBattleItemRecipeOwned data in _battleItemRecipeOwnedDict.Values) {
				data.LinkDataReferences();
			}

			ResetBattleItemOwnedUsefulCollections();
			ResetBattleItemMaterialOwnedUsefulCollections();
			ResetBattleItemRecipeOwnedUsefulCollections();
		}
		public void PostInitialization() {
		}
		//=======================================
		// IDRDatabaseInitialized end
		//=======================================
		//=======================================
		// initialize
		//=======================================
		// Master
		void InitializeFromDBBattleItems() {
			// Each loader clears its dictionary first, so running InitializeFromDB again replaces
			// the data instead of adding to it.
			_battleItemDict.Clear();
			DRDataBattleItem.LoadFromDB(ref this._battleItemDict);
		}
		void InitializeFromDBBattleItemMaterials() {
			_battleItemMaterialDict.Clear();
			DRDataBattleItemMaterial.LoadFromDB(ref this._battleItemMaterialDict);
		}
		void InitializeFromDBBattleItemMaterialSets() {
			_battleItemMaterialSetDict.Clear();
			DRDataBattleItemMaterialSet.LoadFromDB(ref this._battleItemMaterialSetDict);
		}
		void InitializeFromDBBattleItemRecipes() {
			_battleItemRecipeDict.Clear();
			DRDataBattleItemRecipe.LoadFromDB(ref this._battleItemRecipeDict);
		}
		// Owned
		void InitializeFromDBBattleItemOwned() {
			_battleItemOwnedDict.Clear();
			DRDataBattleItemOwned.LoadFromDB(ref this._battleItemOwnedDict);
		}
		void InitializeFromDBBattleItemMaterialOwned() {
			_battleItemMaterialOwnedDict.Clear();
			DRDataBattleItemMaterialOwned.LoadFromDB(ref this._battleItemMaterialOwnedDict);
		}
		void InitializeFromDBBattleItemRecipeOwned() {
			_battleItemRecipeOwnedDict.Clear();
			DRDataBattleItemRecipeOwned.LoadFromDB(ref this._battleItemRecipeOwnedDict);
		}
		//=======================================
		//=======================================
		// reset
		//=======================================
		void ResetBattleItemOwnedUsefulCollections() {
			_sortedAllBattleItemOwnedList.Clear();
			_sortedAllBattleItemOwnedList.AddRange(_battleItemOwnedDict.Values);
			// 種類別に整列 order番号昇順, ドロップ最小ID昇順
			_sortedAllBattleItemOwnedList.Sort((DRDataBattleItemOwned x, DRDataBattleItemOwned y) => {
				if (x.Item.OrderNumber == y.Item.OrderNumber) {
					return (int)(x.Item.ID - y.Item.ID);
				} else {
					return x.Item.OrderNumber - y.Item.OrderNumber;
				}
			});

			// Both dictionaries are cleared and every enum type is given a list before the fill
			// loop, which then indexes them by each item's Type.
			_masterKeyBattleItemOwnedDict.Clear();
			_categorizedBattleItemOwnedDict.Clear();
			EBattleItemType[] types = (EBattleItemType[])Enum.GetValues(typeof(EBattleItemType));
			foreach (EBattleItemType type in types) {
				_categorizedBattleItemOwnedDict.Add(type, new List<DRDataBattleItemOwned>());
			}

			foreach (DRDataBattleItemOwned data in _sortedAllBattleItemOwnedList) {
				_masterKeyBattleItemOwnedDict.Add(data.Item.ID, data);
				_categorizedBattleItemOwnedDict[data.Item.Type].Add(data);
			}
		}
		/// <summary>
		/// Same rebuild as for battle items, applied to owned materials and ordered by the linked
		/// Material's OrderNumber and then its master ID.
		/// </summary>
		void ResetBattleItemMaterialOwnedUsefulCollections() {
			_sortedAllBattleItemMaterialOwnedList.Clear();
			_sortedAllBattleItemMaterialOwnedList.AddRange(_battleItemMaterialOwnedDict.Values);
			// 種類別に整列 order番号昇順, ID昇順
			_sortedAllBattleItemMaterialOwnedList.Sort((DRDataBattleItemMaterialOwned x, DRDataBattleItemMaterialOwned y) => {
				if (x.Material.OrderNumber == y.Material.OrderNumber) {
					return (int)(x.Material.ID - y.Material.ID);
				} else {
					return x.Material.OrderNumber - y.Material.OrderNumber;
				}
			});

			_masterKeyBattleItemMaterialOwnedDict.Clear();
			_categorizedBattleItemMaterialOwnedDict.Clear();
			EBattleItemMaterialType[] types = (EBattleItemMaterialType[])Enum.GetValues(typeof(EBattleItemMaterialType));
			foreach (EBattleItemMaterialType type in types) {
				_categorizedBattleItemMaterialOwnedDict.Add(type, new List<DRDataBattleItemMaterialOwned>());
			}

			foreach (DRDataBattleItemMaterialOwned data in _sortedAllBattleItemMaterialOwnedList) {
				_masterKeyBattleItemMaterialOwnedDict.Add(data.Material.ID, data);
				_categorizedBattleItemMaterialOwnedDict[data.Material.Type].Add(data);
			}
		}
		/// <summary>
		/// Owned recipes are sorted and grouped by the battle item each recipe produces. The
		/// master-key dictionary, however, is keyed by the recipe's own master ID, which
		/// GetBattleItemRecipeOwned expects.
		/// </summary>
		void ResetBattleItemRecipeOwnedUsefulCollections() {
			_sortedAllBattleItemRecipeOwnedList.Clear();
			_sortedAllBattleItemRecipeOwnedList.AddRange(_battleItemRecipeOwnedDict.Values);
			// 種類別に整列 order番号昇順, ID昇順
			_sortedAllBattleItemRecipeOwnedList.Sort((DRDataBattleItemRecipeOwned x, DRDataBattleItemRecipeOwned y) => {
				if (x.Recipe.BattleItem.OrderNumber == y.Recipe.BattleItem.OrderNumber) {
					return (int)(x.Recipe.BattleItem.ID - y.Recipe.BattleItem.ID);
				} else {
					return x.Recipe.BattleItem.OrderNumber - y.Recipe.BattleItem.OrderNumber;
				}
			});

			_masterKeyBattleItemRecipeOwnedDict.Clear();
			_categorizedBattleItemRecipeOwnedDict.Clear();
			EBattleItemType[] types = (EBattleItemType[])Enum.GetValues(typeof(EBattleItemType));
			foreach (EBattleItemType type in types) {
				_categorizedBattleItemRecipeOwnedDict.Add(type, new List<DRDataBattleItemRecipeOwned>());
			}

			foreach (DRDataBattleItemRecipeOwned data in _sortedAllBattleItemRecipeOwnedList) {
				_masterKeyBattleItemRecipeOwnedDict.Add(data.Recipe.ID, data);
				_categorizedBattleItemRecipeOwnedDict[data.Recipe.BattleItem.Type].Add(data);
			}
		}
		//=======================================

		//=======================================
		// data update
		//=======================================
		public void ReplaceRecord(string tableName, string data) {
			// Wraps a single CSV row so it follows the same path as a batch.
			if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(data)) {
				return;
			}

			string[] datas = { data };
			this.ReplaceRecords(tableName, datas);
		}
		/// <summary>
		/// Each row is written through DRDatabaseManager and its ID is parsed from the CSV. Only
		/// the three user tables named in the switch refresh in-memory objects, and their derived
		/// views are rebuilt once per batch rather than once per row. Rows for any other table are
		/// written to the database only.
		/// </summary>
		public void ReplaceRecords(string tableName, string[] data) {
			if (string.IsNullOrEmpty(tableName) || data == null) {
				return;
			}

			List<long> ids = new List<long>();
			for (int i = 0; i < data.Length; ++i) {
				DRDatabaseManager.Instance.ReplaceRecord(tableName, data[i]);
				ids.Add(DRUtility.Data.GetIDFromCsv(data[i]));
			}

			// reduce processing by limiting to the updated amount of owned data sent from server
			switch (tableName) {
				case "user_battle_items":
					for (int i = 0; i < ids.Count; ++i) {
						ReplaceUserBattleItem(ids[i]);
					}
					ResetBattleItemOwnedUsefulCollections();
					break;
				case "user_battle_item_materials":
					for (int i = 0; i < ids.Count; ++i) {
						ReplaceUserBattleItemMaterial(ids[i]);
					}
					ResetBattleItemMaterialOwnedUsefulCollections();
					break;
				case "user_battle_item_recipes":
					for (int i = 0; i < ids.Count; ++i) {
						ReplaceUserBattleItemRecipe(ids[i]);
					}
					ResetBattleItemRecipeOwnedUsefulCollections();
					break;
			}
		}

		/// <summary>
		/// An existing record re-reads its row and relinks. An unknown ID is built by the
		/// constructor, which reads the row, and is then linked and added. Either way the derived
		/// views stay stale until the caller's reset.
		/// </summary>
		void ReplaceUserBattleItem(long id) {
			DRDataBattleItemOwned battleItemOwned = _battleItemOwnedDict.DRGetValue(id, false);
			if (battleItemOwned != null) {
				battleItemOwned.InitializeFromDB();
				battleItemOwned.LinkDataReferences();
			} else {
				battleItemOwned = new DRDataBattleItemOwned(id);
				battleItemOwned.LinkDataReferences();
				_battleItemOwnedDict.Add(id, battleItemOwned);
			}
		}
		void ReplaceUserBattleItemMaterial(long id) {
			DRDataBattleItemMaterialOwned battleItemMaterialOwned = _battleItemMaterialOwnedDict.DRGetValue(id, false);
			if (battleItemMaterialOwned != null) {
				battleItemMaterialOwned.InitializeFromDB();
				battleItemMaterialOwned.LinkDataReferences();
			} else {
				battleItemMaterialOwned = new DRDataBattleItemMaterialOwned(id);
				battleItemMaterialOwned.LinkDataReferences();
				_battleItemMaterialOwnedDict.Add(id, battleItemMaterialOwned);
			}
		}
		/// <summary>
		/// A recipe that first arrives through a server update is also flagged as new, which writes
		/// the flag to prefs. Recipes read by InitializeFromDB are not flagged.
		/// </summary>
		void ReplaceUserBattleItemRecipe(long id) {
			DRDataBattleItemRecipeOwned battleItemRecipeOwned = _battleItemRecipeOwnedDict.DRGetValue(id, false);
			if (battleItemRecipeOwned != null) {
				battleItemRecipeOwned.InitializeFromDB();
				battleItemRecipeOwned.LinkDataReferences();
			} else {
				battleItemRecipeOwned = new DRDataBattleItemRecipeOwned(id);
				battleItemRecipeOwned.LinkDataReferences();
				_battleItemRecipeOwnedDict.Add(id, battleItemRecipeOwned);
				SetBattleItemRecipeOwnedIsNew(battleItemRecipeOwned, true);
			}
		}
		//=======================================
	}

	/// <summary>
	/// Read-only master row for a battle item material. Every field is fixed at construction, so
	/// InitializeFromDB and LinkDataReferences have nothing to do.
	/// </summary>
	public class DRDataBattleItemMaterial : ADRDatabaseInitializedData {
		//=======================================
		// Properties
		//=======================================
		public int OrderNumber { get; private set; }
		public EBattleItemMaterialType Type { get; private set; }
		public string Name { get; private set; }
		public int MaxAmount { get; private set; }
		public StringBuilder ImageIconPath { get; private set; }
		//=======================================

		//=======================================
		// Constructor
		//=======================================
		public DRDataBattleItemMaterial(long id, int orderNumber, EBattleItemMaterialType type, string name, int maxAmount, int iconId) : base(id) {
			this.OrderNumber = orderNumber;
			this.Type = type;
			this.Name = name;
			this.MaxAmount = maxAmount;

			this.ImageIconPath = new StringBuilder();
			// {0:D4} pads the icon ID to at least four digits. For example, iconId 7 gives
			// "texture/battleitem_material/tex_battleitem_material_0007.bin".
			this.ImageIconPath.AppendFormat("texture/battleitem_material/tex_battleitem_material_{0:D4}", iconId);
			this.ImageIconPath.Append(".bin");
		}
		//=======================================

		//=======================================
		// Inherited
		//=======================================
		public override void InitializeFromDB() {
			// nothing to do
		}
		public override void LinkDataReferences() {
			// nothing to do
		}
		//=======================================

		//=======================================
		// Utilities
		//=======================================
		public int GetCurrentAmount() {
			// ID here is the master material ID, which matches the manager's master-keyed owned
			// dictionary. A material the player does not own counts as 0.
			DRDataBattleItemMaterialOwned ownedMaterial = DRDataManager.Instance.BattleItemManager.GetBattleItemMaterialOwned(ID, false);
			return ownedMaterial == null ? 0 : ownedMaterial.Amount;
		}
		//=======================================
		// initializer
		//=======================================
		public static void LoadFromDB(ref DRDataDictionary<long,DRDataBattleItemMaterial> battleItemMaterialDict) {
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try {
				using (SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id , order_number , kind , name , max_amount , icon_id FROM battle_item_materials ")) {
					if (reader.HasRows) {
						// Read from the query results
						while (reader.Read()) {
							// Column indexes start at the enum's Id value and advance once per
							// read, so the SELECT column order must match the order of the reads
							// below.
							int ctr = (int)DBTableBattleItemMaterialColumnName.Id;
							long id = reader.GetInt64(ctr++);
							int orderNumber = reader.GetInt32(ctr++);
							EBattleItemMaterialType type = (EBattleItemMaterialType)reader.GetInt32(ctr++);
							string name = reader.GetString(ctr++);
							int maxAmount = reader.GetInt32(ctr++);
							int iconId = reader.GetInt32(ctr++);
							DRDataBattleItemMaterial battleItemMaterial = new DRDataBattleItemMaterial(id, orderNumber, type, name, maxAmount, iconId);

							battleItemMaterialDict.Add(battleItemMaterial.ID, battleItemMaterial);
						}
					} else {
					}
				}
			} catch (Exception) {
			}
		}
		//=======================================
	}

	/// <summary>
	/// One row of user_battle_item_materials: which material the player holds and how many. The row
	/// is read by its own ID, and the master material is resolved lazily.
	/// </summary>
	public class DRDataBattleItemMaterialOwned : ADRDatabaseInitializedData {
		//=======================================
		// Properties
		//=======================================
		public int Amount { get; private set; }
		/// <summary>
		/// Resolves the master material on first access. If no master record exists it stays null
		/// and is looked up again on every access.
		/// </summary>
		public DRDataBattleItemMaterial Material {
			get {
				if (_battleItemMaterial == null) {
					LinkDataReferences();
				}
				return _battleItemMaterial;
			}
		}
		//=======================================

		//=======================================
		// variables
		//=======================================
		DRDataBattleItemMaterial _battleItemMaterial = null;
		long _battleItemMaterialId;
		//=======================================

		//=======================================
		// Constructor
		//=======================================
		public DRDataBattleItemMaterialOwned(long id) : base(id) {
			InitializeFromDB();
		}
		//=======================================

		//=======================================
		// Inherited
		//=======================================
		public override void InitializeFromDB() {
			// Dropping the cached material makes the next Material access relink, in case the
			// re-read row points at a different material ID.
			_battleItemMaterial = null;
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try {
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT battle_item_material_id, amount ");
				// Selects the single row whose ID is this record's own ID.
				this.CommandStatementBuilder.Append("FROM user_battle_item_materials WHERE id = " + this.ID);
				using (SqliteDataReader reader = dbManager.ExecuteQuery(this.CommandStatementBuilder.ToString())) {
					if (reader.HasRows) {
						// The indexes follow this query's two columns, starting from the enum's
						// BattleItemMaterialId value. If no row matches, Amount and the material
						// ID keep their previous values.
						int ctr = (int)DBTableUserBattleItemMaterialColumnName.BattleItemMaterialId;
						reader.Read();
						_battleItemMaterialId = reader.GetInt64(ctr++);
						Amount = reader.GetInt32(ctr++);
					}
				}
			} catch (Exception) {
			}
		}
		public override void LinkDataReferences() {
			_battleItemMaterial = DRDataManager.Instance.BattleItemManager.GetBattleItemMaterial(_battleItemMaterialId);
		}
		//=======================================

		//=======================================
		// initializer
		//=======================================
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemMaterialOwned> ownedMaterialDict) {
			// Works in two passes. The ID query's reader is disposed before any constructor runs
			// its own per-row query, so loading costs one query per owned material.
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;

			List<long> ids = new List<long>();
			try {
				using (SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id FROM user_battle_item_materials ")) {
					if (reader.HasRows) {
						// Read from the query results
						while (reader.Read()) {
							ids.Add(reader.GetInt64((int)DBTableUserBattleItemMaterialColumnName.Id));
						}
					} else {
					}
				}
			} catch (Exception) {
			}

			for (int i = 0; i < ids.Count; ++i) {
				long id = ids[i];
				ownedMaterialDict.Add(id, new DRDataBattleItemMaterialOwned(id));
			}
		}
		//=======================================
	}

	/// <summary>
	/// One material requirement from battle_item_recipe_materials: a material ID and the amount
	/// needed. The master material is resolved lazily, as in the owned class.
	/// </summary>
	public class DRDataBattleItemMaterialSet : ADRDatabaseInitializedData {
		//=======================================
		// Properties
		//=======================================
		public DRDataBattleItemMaterial Material {
			get {
				if (_battleItemMaterial == null) {
					LinkDataReferences();
				}
				return _battleItemMaterial;
			}
		}
		public int Amount { get; private set; }
		//=======================================

		//=======================================
		// variables
		//=======================================
		DRDataBattleItemMaterial _battleItemMaterial = null;
		long _battleItemMaterialId;
		//=======================================

		//=======================================
		// Constructor
		//=======================================
		public DRDataBattleItemMaterialSet(long id, long materialId, int amount) : base(id) {
			_battleItemMaterialId = materialId;
			this.Amount = amount;
		}
		//=======================================

		//=======================================
		// Inherited
		//=======================================
		public override void InitializeFromDB() {
			// nothing to do
		}
		public override void LinkDataReferences() {
			_battleItemMaterial = DRDataManager.Instance.BattleItemManager.GetBattleItemMaterial(_battleItemMaterialId);
		}
		//=======================================
		// initializer
		//=======================================
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemMaterialSet> materialSetDict) {
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try {
				using (SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id , battle_item_material_id , material_amount FROM battle_item_recipe_materials ")) {
					if (reader.HasRows) {
						// Read from the query results
						while (reader.Read()) {
							int ctr = (int)DBTableBattleItemRecipeMaterialColumnName.Id;
							long id = reader.GetInt64(ctr++);
							long materialId = reader.GetInt64(ctr++);
							int materialAmount = reader.GetInt32(ctr++);
							DRDataBattleItemMaterialSet definition = new DRDataBattleItemMaterialSet(id, materialId, materialAmount);
							materialSetDict.Add(definition.ID, definition);
						}
					} else {
					}
				}
			} catch (Exception) {
			}
		}
		//=======================================
	}
}
