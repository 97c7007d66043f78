/*
 * Runs an inventory screen with three scrolling lists: owned items, crafting recipes and
 * materials. Tab and filter handlers record the selection and reload the matching list from the
 * battle item manager through SwitchListType, SwitchItemListType or SwitchMaterialListType. They
 * then call EndMoveItemDataList, which passes the name "Initialize" to RefSlideFadeUIData; no
 * handler calls Initialize directly. Initialize picks the active scroll list and its count, and
 * InitializeListData lays out and queues slide-in moves for rows, tabs, switch buttons and the
 * empty notice. OnItemElementVisible fills each wrapped row from the current list as it scrolls
 * into view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// アイテム一覧管理クラス
/// </summary>
public class DRItemListManager : MonoBehaviour
{
	#region definition
	/// <summary>
	/// リストのタブの種類
	/// </summary>
	public enum ListTabType
	{
		PossessionItem,	// 所持アイテム
		ItemRecipe,		// アイテム調合レシピ
		Material,		// 素材
	}

	/// <summary>
	/// アイテムタブの種類
	/// </summary>
	public enum ItemTabType
	{
		Recovery,	// 回復アイテムタブ
		Enhance,	// 強化アイテムタブ
		Weaken,		// 弱体化アイテムタブ
		Attack,		// 攻撃アイテムタブ
		Other,		// その他アイテムタブ
		/// <summary>
		/// Selecting All loads the unfiltered list in SwitchItemListType, so the item type passed
		/// alongside it (Etc in OnAllTabButtonClick) has no effect.
		/// </summary>
		All			// 全てのアイテムタブ
	}

	/// <summary>
	/// アイテムレシピの種類
	/// </summary>
	public enum ItemRecipeListType
	{
		/// <summary>
		/// Filter applied only to the recipe list. The switch button steps All to Creatable to
		/// Noncreatable and back to All, as wired in CheckItemRecipeListNum.
		/// </summary>
		All,			// 全てのレシピ
		Creatable,		// 製作可能なレシピ
		Noncreatable,	// 製作不可なレシピ
	}

	/// <summary>
	/// tabボタンのまとまり
	/// </summary>
	[Serializable]
	public class ListTabButtonData
	{
		/// <summary>
		/// SwitchListType compares this with NowSelectListTabType to pick the selected sprite, and
		/// moves the list tab arrow to this button's x.
		/// </summary>
		public ListTabType		ButtonTabType;				// ボタンのタブの種類
		public Transform		ButtonTransform;			// ボタンのトランスフォーム
		public UISprite			ButtonBackgroundSprite;		// ボタンの背景Sprite
	}

	/// <summary>
	/// アイテムtabボタンのまとまり
	/// </summary>
	[Serializable]
	public class ItemTabButtonData
	{
		public ItemTabType		ButtonTabType;				// ボタンのタブの種類
		public Transform		ButtonTransform;			// ボタンのトランスフォーム
		public UISprite			ButtonBackgroundSprite;		// ボタンの背景Sprite
	}

	/// <summary>
	/// 素材tabボタンのまとまり
	/// </summary>
	[Serializable]
	public class MaterialTabButtonData
	{
		public Transform				ButtonTransform;			// ボタンのトランスフォーム
		public UISprite					ButtonBackgroundSprite;		// ボタンの背景Sprite
		/// <summary>
		/// Defaults to Grass, the same value NowSelectMaterialType starts with and is reset to when
		/// the material tab opens.
		/// </summary>
		public DRData.EBattleItemMaterialType	ButtonTabType = DRData.EBattleItemMaterialType.Grass;	// ボタンのタブの種類
	}
	#endregion

	#region external objects
	/// <summary>
	/// Animator for the slide-ins. Every AddMoveUI call here starts at x 800 and ends at x 0, or x
	/// 232 for the switch buttons, keeping the given y.
	/// </summary>
	[SerializeField]
	DRUIMoveSceneStart		RefSlideFadeUIData;						// スライドフェードデータUIdata
	
	[SerializeField] GameObject			RefPossessionItemListParentObj;			// 所持アイテムリスト親オブジェクト
	[SerializeField] GameObject			RefItemRecipeListParentObj;				// アイテム調合レシピリスト親オブジェクト
	[SerializeField] GameObject			RefMaterialListParentObj;				// 素材リスト親オブジェクト
	
	[SerializeField] GameObject			RefTabsObj;								// タブオブジェクト
	[SerializeField] GameObject			RefItemTabObj;							// アイテムタブオブジェクト
	[SerializeField] GameObject			RefMaterialTabObj;						// 素材タブオブジェクト
	[SerializeField] Transform			RefListTabArrowTransform;				// リストタブ矢印トランスフォーム
	[SerializeField] Transform			RefItemTabArrowTransform;				// アイテムタブ矢印トランスフォーム
	[SerializeField] Transform			RefMaterialTabArrowTransform;			// 素材タブ矢印トランスフォーム
	
	[SerializeField] GameObject			RefNoDataNotifyObj;						// データなし通知オブジェクト
	[SerializeField] UILabel			RefNoDataNotifyLabel;					// データなし通知ラベル
	[SerializeField] GameObject			RefSwitchButtonsObj;					// 切り替えボタンオブジェクト
	[SerializeField] GameObject			RefItemFormationButtonObj;				// アイテム整形ボタンオブジェクト
	[SerializeField] UIButton			RefListSwitchButton;					// 一覧切り替えボタン
	[SerializeField] UILabel			RefListSwitchButtonLabel;				// 一覧切り替えボタンラベル
	[SerializeField] UILabel			RefListTypeTitleLabel;					// 一覧タイプタイトルラベル

	[SerializeField] GameObject			RefItemFormationPopUpObj;				// アイテム整形PopUpオブジェクト

	/// <summary>
	/// Only one of these becomes NowScrollListData at a time, chosen in Initialize from
	/// NowSelectListTabType.
	/// </summary>
	[SerializeField] DRScrollListData			RefPossessionItemListData;		// 所持アイテム表示リストデータ
	[SerializeField] DRScrollListData			RefItemRecipeListData;			// アイテム調合レシピ表示リストデータ
	[SerializeField] DRScrollListData			RefMaterialListData;			// 素材表示リストデータ

	/// <summary>
	/// Pools of row objects that are reused while scrolling. Rows past NowListCount are hidden, so
	/// a pool may be longer than the data.
	/// </summary>
	[SerializeField] List<DRSelectItemData>		RefPossessionItemDataElementList	= new List<DRSelectItemData>();		// 所持アイテムデータ一覧
	[SerializeField] List<DRItemRecipeData>		RefItemRecipeDataElementList		= new List<DRItemRecipeData>();		// アイテム調合レシピデータ一覧
	[SerializeField] List<DRItemMaterialData>	RefMaterialDataElementList			= new List<DRItemMaterialData>();	// 素材データ一覧

	[SerializeField] List<ListTabButtonData>	RefListTabButtonDataList	= new List<ListTabButtonData>();		// リストタブボタンリスト
	[SerializeField] List<ItemTabButtonData>	RefItemTabButtonDataList	= new List<ItemTabButtonData>();		// アイテムタブボタンリスト
	[SerializeField] List<MaterialTabButtonData> RefMaterialTabButtonDataList	= new List<MaterialTabButtonData>();	// 素材タブボタンリスト
	#endregion

	#region properties
	/// <summary>
	/// Unset until Initialize first runs; GetPossessionItemListPanel and OnResetListScroll read it.
	/// </summary>
	DRScrollListData			NowScrollListData;		// 現在のリストスクロールデータ
	/// <summary>
	/// Taken in Initialize from the list of the active tab. CheckListNum, row activation and
	/// RefreshList all rely on it matching that list.
	/// </summary>
	int							NowListCount;			// 現在のリスト数

	/// <summary>
	/// Each of these is replaced with a new list by the Switch methods rather than edited in place.
	/// </summary>
	List<DRData.DRDataBattleItemOwned>			ItemOwnedDataList			= new List<DRData.DRDataBattleItemOwned>();			// 所持アイテムリスト
	List<DRData.DRDataBattleItemRecipeOwned>	ItemRecipeOwnedDataList		= new List<DRData.DRDataBattleItemRecipeOwned>();	// 所持アイテムレシピリスト
	List<DRData.DRDataBattleItemMaterialOwned>	ItemMaterialOwnedDataList	= new List<DRData.DRDataBattleItemMaterialOwned>();	// 所持アイテム素材リスト

	/// <summary>
	/// Set true by EndMoveItemDataList, read once in InitializeListData to choose the temporary
	/// move path, then cleared.
	/// </summary>
	bool						IsListOnlySlideMove;	// ドラッグによる滑らかスライド
	
	ListTabType					NowSelectListTabType;		// 現在選択されているリストの種類
	ItemTabType					NowSelectItemTabType;		// 現在選択されているアイテムリストの種類
	DRData.EBattleItemMaterialType		NowSelectMaterialType = DRData.EBattleItemMaterialType.Grass;	// 現在選択されている素材の種類
	DRData.EBattleItemType				NowSelectItemType = DRData.EBattleItemType.Recover;				// 現在選択されているアイテムの種類
	ItemRecipeListType			NowSelectItemRecipeListType;// 現在選択されているアイテムレシピの種類
	
	/// <summary>
	/// Both slide flags are one-shot: InitializeListData queues the slide if set and then clears
	/// them.
	/// </summary>
	bool						IsSlideMoveTab;			// Tab部分をスライドして動かすかどうか
	bool						IsSlideMoveSwitchButtons;// SwitchButtons部分をスライドして動かすかどうか
	#endregion

	#region mono
	/// <summary>
	/// Registers drag notification on all three lists, not only the visible one; OnDisable removes
	/// all three to match.
	/// </summary>
	void OnEnable()
	{
		// ドラッグ通知を追加
		RefPossessionItemListData.AddDragNotification();
		RefItemRecipeListData.AddDragNotification();
		RefMaterialListData.AddDragNotification();
	}
	void OnDisable()
	{
		// ドラッグ通知を解除
		RefPossessionItemListData.RemoveDragNotification();
		RefItemRecipeListData.RemoveDragNotification();
		RefMaterialListData.RemoveDragNotification();
	}

	/// <summary>
	/// シーン開始
	/// </summary>
	void OnStartScene()
	{
		// 必要な変数を初期化
		NowSelectItemRecipeListType = ItemRecipeListType.All;
		// Grass also matches the material tab default, so the first Grass click after opening
		// materials is ignored.
		NowSelectMaterialType = DRData.EBattleItemMaterialType.Grass;

		// The recipe-filter title is hidden because the screen opens on owned items; only the
		// recipe tab shows it.
		RefListTypeTitleLabel.gameObject.SetActive(false);
		RefListTypeTitleLabel.text = Localization.Get("Item_List_Type_All");

		// 初めは所持アイテムで表示しておく
		SwitchListType(ListTabType.PossessionItem);
		// Must follow SwitchListType, because SwitchItemListType branches on NowSelectListTabType
		// to decide which list to reload.
		SwitchItemListType(ItemTabType.Recovery, DRData.EBattleItemType.Recover);
		
		// Both true so the first InitializeListData slides in the tabs and switch buttons along
		// with the rows.
		IsSlideMoveTab = true;
		IsSlideMoveSwitchButtons = true;
		RefItemFormationButtonObj.SetActive(true);
		RefListSwitchButton.gameObject.SetActive(false);
		
		// 初期設定
		Initialize();
	}
	/// <summary>
	/// シーンが終わる時
	/// </summary>
	void OnFinishScene()
	{
		// 一度開いたらもう新しいもの扱いはしない
		List<DRData.DRDataBattleItemRecipeOwned>	newItemRecipeOwnedList
			= ItemRecipeOwnedDataList.FindAll(data => data.IsNew == true);
		
		// Only recipes in ItemRecipeOwnedDataList as last loaded are cleared, so the current item
		// tab and recipe filter decide which ones count. If the recipe tab was never opened, that
		// list is empty and no flag changes.
		for (int i = 0; i < newItemRecipeOwnedList.Count; i++)
		{
			DRData.DRDataManager.Instance.BattleItemManager.SetBattleItemRecipeOwnedIsNew(newItemRecipeOwnedList[i], false);
		}
	}
	#endregion

	#region event
	/// <summary>
	/// 所持アイテムボタンが押された時
	/// </summary>
	public void OnPossessionItemTabButtonClick()
	{
		// Clicking the tab that is already open does nothing, so no list reload or animation.
		if (NowSelectListTabType == ListTabType.PossessionItem)
		{
			return;
		}
		
		// The tab strip slides only when coming from Material, since the item tabs replace the
		// material tabs then. Between owned items and recipes the item tabs stay on screen.
		IsSlideMoveTab = NowSelectListTabType == ListTabType.Material;
		RefItemFormationButtonObj.SetActive(true);
		RefListSwitchButton.gameObject.SetActive(false);
		RefListTypeTitleLabel.gameObject.SetActive(false);
		SwitchListType(ListTabType.PossessionItem);
		SwitchItemListType(ItemTabType.Recovery, DRData.EBattleItemType.Recover);
		
		// Flagged together with the AddMoveUI call below so the switch buttons slide in again when
		// the list is rebuilt.
		IsSlideMoveSwitchButtons = true;
		RefSlideFadeUIData.AddMoveUI(
			RefSwitchButtonsObj, false, new Vector3(800, 322), new Vector3(232, 322));
		// Starts the rebuild; Initialize is reached through the name passed in
		// EndMoveItemDataList.
		EndMoveItemDataList();
	}
	/// <summary>
	/// アイテム調合表ボタンが押された時
	/// </summary>
	public void OnItemRecipeTabButtonClick()
	{
		if (NowSelectListTabType == ListTabType.ItemRecipe)
		{
			return;
		}
		
		IsSlideMoveTab = NowSelectListTabType == ListTabType.Material;
		// The recipe tab swaps the formation button for the filter switch button and shows the
		// filter title.
		RefItemFormationButtonObj.SetActive(false);
		RefListSwitchButton.gameObject.SetActive(true);
		RefListTypeTitleLabel.gameObject.SetActive(true);
		SwitchListType(ListTabType.ItemRecipe);
		
		// Resets to the Recovery category, but NowSelectItemRecipeListType keeps its value across
		// tab changes, so the earlier recipe filter still applies. Only OnStartScene resets it to
		// All.
		SwitchItemListType(ItemTabType.Recovery, DRData.EBattleItemType.Recover);
		
		IsSlideMoveSwitchButtons = true;
		RefSlideFadeUIData.AddMoveUI(
			RefSwitchButtonsObj, false, new Vector3(800, 322), new Vector3(232, 322));
		EndMoveItemDataList();
	}
	/// <summary>
	/// 素材ボタンが押された時
	/// </summary>
	public void OnMaterialTabButtonClick()
	{
		if (NowSelectListTabType == ListTabType.Material)
		{
			return;
		}

		// Coming from either item-based tab, the material tabs replace the item tabs, so the strip
		// slides.
		IsSlideMoveTab
			= NowSelectListTabType == ListTabType.PossessionItem
			|| NowSelectListTabType == ListTabType.ItemRecipe;
		RefItemFormationButtonObj.SetActive(false);
		RefListSwitchButton.gameObject.SetActive(false);
		RefListTypeTitleLabel.gameObject.SetActive(false);
		SwitchListType(ListTabType.Material);
		// Entering materials always starts on Grass, whatever material was chosen before.
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Grass);
		
		IsSlideMoveSwitchButtons = true;
		RefSlideFadeUIData.AddMoveUI(
			RefSwitchButtonsObj, false, new Vector3(800, 322), new Vector3(232, 322));
		EndMoveItemDataList();
	}
	/// <summary>
	/// 回復アイテムボタンが押された時
	/// </summary>
	public void OnRecoveryTabButtonClick()
	{
		if (NowSelectItemTabType == ItemTabType.Recovery)
		{
			return;
		}

		// Category changes keep the switch buttons in place, so they are taken out of the
		// temporary move and only the list slides.
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(ItemTabType.Recovery, DRData.EBattleItemType.Recover);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 強化アイテムボタンが押された時
	/// </summary>
	public void OnEnhanceTabButtonClick()
	{
		if (NowSelectItemTabType == ItemTabType.Enhance)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(ItemTabType.Enhance, DRData.EBattleItemType.Enhance);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 弱体化アイテムボタンが押された時
	/// </summary>
	public void OnWeakenTabButtonClick()
	{
		if (NowSelectItemTabType == ItemTabType.Weaken)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(ItemTabType.Weaken, DRData.EBattleItemType.Weaken);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 攻撃アイテムボタンが押された時
	/// </summary>
	public void OnAttackTabButtonClick()
	{
		if (NowSelectItemTabType == ItemTabType.Attack)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(ItemTabType.Attack, DRData.EBattleItemType.Attack);
		EndMoveItemDataList();
	}
	/// <summary>
	/// その他アイテムボタンが押された時
	/// </summary>
	public void OnOtherTabButtonClick()
	{
		if (NowSelectItemTabType == ItemTabType.Other)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(ItemTabType.Other, DRData.EBattleItemType.Etc);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 全てのアイテムボタンが押された時
	/// </summary>
	public void OnAllTabButtonClick()
	{
		if (NowSelectItemTabType == ItemTabType.All)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		// Etc is passed only to fill the parameter; with All the unfiltered list is loaded.
		SwitchItemListType(ItemTabType.All, DRData.EBattleItemType.Etc);
		EndMoveItemDataList();
	}
	
	/// <summary>
	/// 草素材ボタンが押された時
	/// </summary>
	public void OnGrassTabButtonClick()
	{
		// NowSelectMaterialType changes only in SwitchMaterialListType. Because opening the
		// material tab sets Grass, this guard stops a reload right after the tab opens.
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.Grass)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Grass);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 水素材ボタンが押された時
	/// </summary>
	public void OnWaterTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.Water)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Water);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 骨素材ボタンが押された時
	/// </summary>
	public void OnBoneTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.Bone)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Bone);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 種素材ボタンが押された時
	/// </summary>
	public void OnSeedTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.Seed)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Seed);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 石素材ボタンが押された時
	/// </summary>
	public void OnOreTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.Ore)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Ore);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 金属素材ボタンが押された時
	/// </summary>
	public void OnMetalTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.Metal)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.Metal);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 魔結晶素材ボタンが押された時
	/// </summary>
	public void OnMagicCrystalTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.MagicCrystal)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.MagicCrystal);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 装飾片素材ボタンが押された時
	/// </summary>
	public void OnJewelryPiecesTabButtonClick()
	{
		if (NowSelectMaterialType == DRData.EBattleItemMaterialType.JewelryPieces)
		{
			return;
		}
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchMaterialListType(DRData.EBattleItemMaterialType.JewelryPieces);
		EndMoveItemDataList();
	}
	/// <summary>
	/// すべてのレシピボタンが押された時
	/// </summary>
	public void OnAllItemRecipeButtonClick()
	{
		// The filter handlers have no same-value guard, so clicking always reloads and animates
		// the list.
		NowSelectItemRecipeListType = ItemRecipeListType.All;
		RefListTypeTitleLabel.text = Localization.Get("Item_List_Type_All");
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		// Replays the saved category and item type so only the filter changes. The switch button
		// is made active only on the recipe tab, so the recipe branch of SwitchItemListType is the
		// one taken.
		SwitchItemListType(NowSelectItemTabType, NowSelectItemType);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 製作可能なレシピのみボタンが押された時
	/// </summary>
	public void OnCreatableItemRecipeButtonClick()
	{
		NowSelectItemRecipeListType = ItemRecipeListType.Creatable;
		RefListTypeTitleLabel.text = Localization.Get("Item_List_Type_Possible");
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(NowSelectItemTabType, NowSelectItemType);
		EndMoveItemDataList();
	}
	/// <summary>
	/// 製作不可能なレシピのみボタンが押された時
	/// </summary>
	public void OnNoncreatableItemRecipeButtonClick()
	{
		NowSelectItemRecipeListType = ItemRecipeListType.Noncreatable;
		RefListTypeTitleLabel.text = Localization.Get("Item_List_Type_Impossible");
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefSwitchButtonsObj);
		SwitchItemListType(NowSelectItemTabType, NowSelectItemType);
		EndMoveItemDataList();
	}
	/// <summary>
	/// アイテム整形ボタンが押された時
	/// </summary>
	public void OnItemFormationButtonClick()
	{
		// The popup is created as a child of this object, then given panel and location settings
		// before it is registered.
		GameObject itemFormationPopUpObject = DRUtility.Instantiate(RefItemFormationPopUpObj, this.gameObject.transform);

		DRPopUpOriginalBox.Settings popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popUpSettings.Panel = itemFormationPopUpObject.GetComponent<UIPanel>();
		popUpSettings.CenterPanel = false;
		popUpSettings.Location = new Vector2(0.0f, 5.0f);

		// Popup初期設定
		DRItemFormationPopUp itemFormationPopUp = itemFormationPopUpObject.GetComponent<DRItemFormationPopUp>();
		itemFormationPopUp.Settings = popUpSettings;
		itemFormationPopUp.SetUpItemFormation(null);
		// Registered only after Settings is assigned and SetUpItemFormation has run on the new
		// object.
		DRPopUpUtility.Add(popUpSettings);
	}
	#endregion

	#region functions
	/// <summary>
	/// アイテムレシピリストを更新する
	/// </summary>
	public void RefreshItemRecipeList()
	{
		// Re-binds each recipe row using its group index as the position in
		// ItemRecipeOwnedDataList. Every row's GetGroupIndex must be within the current list, or
		// the indexer throws ArgumentOutOfRangeException.
		for (int i = 0; i < RefItemRecipeDataElementList.Count; i++)
		{
			int	itemIndex	= RefItemRecipeDataElementList[i].GetGroupIndex();

			RefItemRecipeDataElementList[i].SetUpItemRecipeData(this, ItemRecipeOwnedDataList[itemIndex], itemIndex);
		}
	}
	/// <summary>
	/// 所持アイテムリストのスクロールビューパネルを取得する
	/// </summary>
	/// <returns>所持アイテムリストのスクロールビューパネル</returns>
	public UIPanel GetPossessionItemListPanel()
	{
		// Returns the panel of whichever list is active, not always the owned-item list, and fails
		// if Initialize has not run yet.
		return NowScrollListData.ListScrollView.panel;
	}
	#endregion

	#region general
	/// <summary>
	/// 初期化
	/// </summary>
	void Initialize()
	{
		// Exactly one of these becomes true in the switch below, and it drives which parent and
		// tab group are shown.
		bool isPossessionListActive = false;
		bool isItemRecipeListActive = false;
		bool isMaterialListActive = false;
		
		// 現在のリストタブの種類に合わせて、使用するリストを切り替える
		switch (NowSelectListTabType)
		{
			// 所持アイテムボタンが選ばれていた場合
			case ListTabType.PossessionItem:
				NowScrollListData = RefPossessionItemListData;
				isPossessionListActive = true;
				// Counts come from lists already loaded by the Switch methods, which must run
				// before Initialize.
				NowListCount = ItemOwnedDataList.Count;
				break;
			// アイテム調合表ボタンが選ばれていた場合
			case ListTabType.ItemRecipe:
				NowScrollListData = RefItemRecipeListData;
				isItemRecipeListActive = true;
				NowListCount = ItemRecipeOwnedDataList.Count;
				break;
			// 素材ボタンが選ばれていた場合
			case ListTabType.Material:
				NowScrollListData = RefMaterialListData;
				isMaterialListActive = true;
				NowListCount = ItemMaterialOwnedDataList.Count;
				break;
		}

		// リストを切り替える
		RefPossessionItemListParentObj.SetActive(isPossessionListActive);
		// Item tabs serve both the owned-item and recipe lists; material tabs appear only for
		// materials.
		RefItemRecipeListParentObj.SetActive(isItemRecipeListActive);
		RefMaterialListParentObj.SetActive(isMaterialListActive);
		
		// アイテムタブを切り替える
		RefItemTabObj.SetActive(isPossessionListActive || isItemRecipeListActive);

		// マテリアルタブを切り替える
		RefMaterialTabObj.SetActive(isMaterialListActive);
		
		// Listを初期化
		InitializeListData();
		
		// リストを最初に戻す
		OnResetListScroll();
	}

	/// <summary>
	/// リストの初期化
	/// </summary>
	void InitializeListData()
	{
		// Runs before CheckListNum and the per-list setup, because those add the moves that the
		// start call at the end of this method plays.
		RefSlideFadeUIData.InitializeMoveUI();
		
		// Uses NowListCount set in Initialize to choose between the empty notice and the list.
		CheckListNum();
		
		// 各リストを初期化
		switch (NowSelectListTabType)
		{
			case ListTabType.PossessionItem:
				InitializePossessionItemList();
				break;
			case ListTabType.ItemRecipe:
				InitializeItemRecipeList();
				break;
			case ListTabType.Material:
				InitializeMaterialList();
				break;
		}
		
		// With no data the scrollbar is hidden.
		NowScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(NowListCount > 0);
		
		// 一番下に余白を追加
		NowScrollListData.DammyElementWidget.height = 1;
		
		// リスト初期化
		if (NowListCount > 0)
		{
			// Skipped at zero, so an empty list shows only the notice from CheckListNum.
			// OnItemElementVisible fills rows as the list wraps.
			NowScrollListData.RefreshList(DRScrollListData.ListType.Vertical, NowListCount, OnItemElementVisible, true);
		}

		// Tab部分を動かす時
		if (IsSlideMoveTab)
		{
			// The tabs enter at y 150 here, while the fallback registration at the end of this
			// method uses y 145.
			RefSlideFadeUIData.AddMoveUI(
				RefTabsObj, false, new Vector3(800, 150), new Vector3(0, 150));
		}
		IsSlideMoveTab = false;
		
		// SwitchButtons部分を動かす時
		if (IsSlideMoveSwitchButtons)
		{
			RefSlideFadeUIData.AddMoveUI(
				RefSwitchButtonsObj, false, new Vector3(800, 322), new Vector3(232, 322));
		}
		IsSlideMoveSwitchButtons = false;
		
		// UIデータを高さが小さい順に並び替え
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();

		// スライドアニメーション開始
		if (!IsListOnlySlideMove)
		{
			// A normal open plays the full slide. A rebuild started by a click
			// (IsListOnlySlideMove true) uses the temporary move path instead.
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			// ドラッグでのみスムーズなスライドにする
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		IsListOnlySlideMove = false;

		// After starting, the switch buttons and tabs are registered if the animator does not
		// already hold them, even when their flags were false.
		if (!RefSlideFadeUIData.IsAddedUI(RefSwitchButtonsObj))
		{ 
			// SwitchButtonで割り込み
			RefSlideFadeUIData.AddMoveUI(
				RefSwitchButtonsObj, false, new Vector3(800, 322), new Vector3(232, 322));
		}

		if (!RefSlideFadeUIData.IsAddedUI(RefTabsObj))
		{ 
			// Tabsで割り込み
			RefSlideFadeUIData.AddMoveUI(
				RefTabsObj, false, new Vector3(800, 145), new Vector3(0, 145));
		}
	}

	/// <summary>
	/// 所持アイテムリストの初期化
	/// </summary>
	void InitializePossessionItemList()
	{
		// Lays the pool out downward from y 0 in steps of itemSize. For example, itemSize 100 with
		// 3 rows gives y 0, -100 and -200. With NowListCount 2 and a pool of 5, rows 0 and 1 are
		// active. Each active row's tween parent slides from x 800 to 0 at its own y, and
		// "OnFinishSlideInMove" is sent to the row when done, with posY passed along.
		float	posY = 0;
		for (int i = 0; i < RefPossessionItemDataElementList.Count; i++)
		{
			// Same as i < NowListCount. At zero no row is active.
			bool	isActive = (i <= NowListCount - 1);
			
			RefPossessionItemDataElementList[i].gameObject.transform.localPosition = new Vector3(0, posY, 0);
			RefPossessionItemDataElementList[i].gameObject.SetActive(isActive);

			if (isActive)
			{
				Transform	tweenParentTransform = RefPossessionItemDataElementList[i].GetTweenParentTransform();

				Vector3	startPosition	= new Vector3(
					800, tweenParentTransform.localPosition.y, 0);
				Vector3	arrivalPosition	= new Vector3(
					0, tweenParentTransform.localPosition.y, 0);

				RefSlideFadeUIData.AddMoveUI(
					RefPossessionItemDataElementList[i].GetTweenParentTransform().gameObject,
					false, startPosition, arrivalPosition,
					RefPossessionItemDataElementList[i].gameObject,
					"OnFinishSlideInMove", posY);
			}

			// Decreases for hidden rows too, so each row's y depends only on its index.
			posY -= NowScrollListData.WrapContent.itemSize;
		}
	}

	/// <summary>
	/// アイテム調合表リストの初期化
	/// </summary>
	void InitializeItemRecipeList()
	{
		// Same layout and slide-in as the owned-item pool, applied to the recipe rows.
		float	posY = 0;
	
		for (int i = 0; i < RefItemRecipeDataElementList.Count; i++)
		{
			bool	isActive = (i <= NowListCount - 1);
			
			RefItemRecipeDataElementList[i].gameObject.transform.localPosition = new Vector3(0, posY, 0);
			RefItemRecipeDataElementList[i].gameObject.SetActive(isActive);
			
			if (isActive)
			{
				Transform	tweenParentTransform = RefItemRecipeDataElementList[i].GetTweenParentTransform();
				
				Vector3	startPosition	= new Vector3(
					800, tweenParentTransform.localPosition.y, 0);
				Vector3	arrivalPosition	= new Vector3(
					0, tweenParentTransform.localPosition.y, 0);
				
				RefSlideFadeUIData.AddMoveUI(
					RefItemRecipeDataElementList[i].GetTweenParentTransform().gameObject,
					false, startPosition, arrivalPosition,
					RefItemRecipeDataElementList[i].gameObject,
					"OnFinishSlideInMove", posY);
			}

			posY -= NowScrollListData.WrapContent.itemSize;
		}
	}

	/// <summary>
	/// 素材リストの初期化
	/// </summary>
	void InitializeMaterialList()
	{
		// Same layout and slide-in as the owned-item pool, applied to the material rows.
		float	posY = 0;
		
		for (int i = 0; i < RefMaterialDataElementList.Count; i++)
		{
			bool	isActive = (i <= NowListCount - 1);
			
			RefMaterialDataElementList[i].gameObject.transform.localPosition = new Vector3(0, posY, 0);
			RefMaterialDataElementList[i].gameObject.SetActive(isActive);
			
			if (isActive)
			{
				Transform	tweenParentTransform = RefMaterialDataElementList[i].GetTweenParentTransform();
				
				Vector3	startPosition	= new Vector3(
					800, tweenParentTransform.localPosition.y, 0);
				Vector3	arrivalPosition	= new Vector3(
					0, tweenParentTransform.localPosition.y, 0);
				
				RefSlideFadeUIData.AddMoveUI(
					RefMaterialDataElementList[i].GetTweenParentTransform().gameObject,
					false, startPosition, arrivalPosition,
					RefMaterialDataElementList[i].gameObject,
					"OnFinishSlideInMove", posY);
			}

			posY -= NowScrollListData.WrapContent.itemSize;
		}
	}

	/// <summary>
	/// リスト要素が見える状態にする時
	/// </summary>
	/// <param name="elementObject">リスト要素</param>
	/// <param name="wrapIndex">ラップした番号</param>
	/// <param name="realIndex">本当の番号</param>
	void OnItemElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Rows laid out downward from y 0 get negative indices, so Abs turns -3 into data index 3.
		realIndex = Mathf.Abs(realIndex);
		
		switch (NowSelectListTabType)
		{
		case ListTabType.PossessionItem:
			DRSelectItemData	itemData
				= elementObject.GetComponent<DRSelectItemData>();
			
			// A row without the expected component, or an index past the data, is left as it is
			// and its animator position is not refreshed.
			if (itemData == null)
			{
				return;
			}
			
			if (realIndex >= ItemOwnedDataList.Count)
			{
				return;
			}
			
			// An empty formation array is passed, so no formation data goes with owned items here.
			itemData.SetUpItemData(ItemOwnedDataList[realIndex],
				new DRData.DRDataBattleItemManager.FormationItem[0], realIndex);
			break;

		case ListTabType.ItemRecipe:
			DRItemRecipeData	itemRecipeData
				= elementObject.GetComponent<DRItemRecipeData>();

			if (itemRecipeData == null)
			{
				return;
			}

			if (realIndex >= ItemRecipeOwnedDataList.Count)
			{
				return;
			}

			itemRecipeData.SetUpItemRecipeData(this, ItemRecipeOwnedDataList[realIndex], realIndex);
			break;

		case ListTabType.Material:
			DRItemMaterialData	itemMaterialData
				= elementObject.GetComponent<DRItemMaterialData>();

			if (itemMaterialData == null)
			{
				return;
			}

			if (realIndex >= ItemMaterialOwnedDataList.Count)
			{
				return;
			}

			itemMaterialData.SetUpItemMaterialData(ItemMaterialOwnedDataList[realIndex]);
			break;
		}
		
		// Reached only when a row was filled, keeping its queued slide position in line with where
		// the wrap moved it.
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}
	
	/// <summary>
	/// リストを最初の位置に戻す
	/// </summary>
	void OnResetListScroll()
	{
		// Zero puts the scroll bar at its start, so the list shows from the top.
		NowScrollListData.ListScrollBar.value = 0;
	}
	
	/// <summary>
	/// リストの種類を切り替える
	/// </summary>
	/// <param name="type">切り替えるリストタブの種類</param>
	void SwitchListType(ListTabType type)
	{
		// Set before the loop because the sprite and arrow choice compares each button against it.
		NowSelectListTabType = type;

		// Tab部分を動かす時
		if (IsSlideMoveTab)
		{
			RefSlideFadeUIData.AddMoveUI(
				RefTabsObj, false, new Vector3(800, 150), new Vector3(0, 150));
		}
		else
		{
			RefSlideFadeUIData.RemoveTempMoveUI(RefTabsObj);
		}

		// Entries whose ButtonTabType matches get the selected sprite and the arrow; all others
		// get the normal sprite.
		for (int i = 0; i < RefListTabButtonDataList.Count; i++)
		{
			if (NowSelectListTabType != RefListTabButtonDataList[i].ButtonTabType)
			{
				// 選択されていないボタンの背景の画像を「Non」のものにする
				RefListTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Shop_LimitButton";
			}
			else
			{
				// 選択されたボタンの背景の画像を「Select」のものにする
				RefListTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Shop_LimitButton_Select";
				// Only x follows the button; the arrow's y and z are fixed at 0.
				RefListTabArrowTransform.localPosition = new Vector3(RefListTabButtonDataList[i].ButtonTransform.localPosition.x, 0, 0);
			}
		}
	}
	
	/// <summary>
	/// アイテムリストの種類を切り替える
	/// </summary>
	/// <param name="tabType">切り替えるアイテムタブの種類</param>
	/// <param name="itemType">切り替えるリストの種類</param>
	void SwitchItemListType(ItemTabType tabType, DRData.EBattleItemType itemType)
	{
		// Saved so the recipe filter handlers can replay the same category with a new filter.
		NowSelectItemTabType = tabType;
		NowSelectItemType = itemType;
		
		// Category switches keep the tab strip still by taking it out of the temporary move.
		RefSlideFadeUIData.RemoveTempMoveUI(RefTabsObj);
		
		for (int i = 0; i < RefItemTabButtonDataList.Count; i++)
		{
			if (NowSelectItemTabType != RefItemTabButtonDataList[i].ButtonTabType)
			{
				// 選択されていないボタンの背景の画像を「Non」のものにする
				RefItemTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub01";
			}
			else
			{
				// 選択されたボタンの背景の画像を「Select」のものにする
				RefItemTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub02";
				RefItemTabArrowTransform.localPosition = new Vector3(RefItemTabButtonDataList[i].ButtonTransform.localPosition.x, 0, 0);

				// Lists reload only inside the matching-button branch. If no entry in
				// RefItemTabButtonDataList has this tabType, the previous list stays.
				switch (NowSelectListTabType)
				{
				case ListTabType.PossessionItem:
					// Only owned items and recipes load here; on the material tab this method
					// changes just the selection and sprites.
					ItemOwnedDataList = tabType != ItemTabType.All ?
						DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList(itemType)
						: DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList();
					break;
				case ListTabType.ItemRecipe:
					ItemRecipeOwnedDataList = tabType != ItemTabType.All ?
						DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemRecipeOwnedList(itemType)
						: DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemRecipeOwnedList();
					
					// A recipe is creatable when no material set has a current amount below its
					// required amount. For example, needing 3 while holding 2 finds that set, so
					// the recipe goes to Noncreatable and not Creatable. A recipe with no material
					// sets counts as creatable.
					if (NowSelectItemRecipeListType == ItemRecipeListType.Creatable)
					{
						ItemRecipeOwnedDataList = ItemRecipeOwnedDataList.FindAll(
							data => data.Recipe.MaterialSets.Find(
								material => material.Material.GetCurrentAmount() < material.Amount)
							== null);
					}
					else if (NowSelectItemRecipeListType == ItemRecipeListType.Noncreatable)
					{
						ItemRecipeOwnedDataList = ItemRecipeOwnedDataList.FindAll(
							data => data.Recipe.MaterialSets.Find(
								material => material.Material.GetCurrentAmount() < material.Amount)
							!= null);
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 素材リストの種類を切り替える
	/// </summary>
	/// <param name="type">切り替える素材の種類</param>
	void SwitchMaterialListType(DRData.EBattleItemMaterialType type)
	{
		NowSelectMaterialType = type;
		
		RefSlideFadeUIData.RemoveTempMoveUI(RefTabsObj);
		
		for (int i = 0; i < RefMaterialTabButtonDataList.Count; i++)
		{
			if (NowSelectMaterialType != RefMaterialTabButtonDataList[i].ButtonTabType)
			{
				// 選択されていないボタンの背景の画像を「Non」のものにする
				RefMaterialTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub01";
			}
			else
			{
				// 選択されたボタンの背景の画像を「Select」のものにする
				RefMaterialTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub02";
				RefMaterialTabArrowTransform.localPosition = new Vector3(RefMaterialTabButtonDataList[i].ButtonTransform.localPosition.x, 0, 0);

				// As with items, the material list reloads only when a button entry matches the
				// type.
				ItemMaterialOwnedDataList = DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemMaterialOwnedList(type);
			}
		}
	}
	
	/// <summary>
	/// スワイプではないアイテムデータリストの移動終了
	/// </summary>
	void EndMoveItemDataList()
	{
		// Set before the call so the rebuild reached through "Initialize" takes the temporary move
		// path.
		IsListOnlySlideMove = true;

		// 移動が終わっていない状態なら強制終了する
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "Initialize");
	}

	/// <summary>
	/// 持っているデータの数の確認
	/// </summary>
	void CheckListNum()
	{
		// データがない場合
		if (NowListCount <= 0)
		{
			// 所持していない状態であることを伝えるオブジェクトを表示する
			RefNoDataNotifyObj.SetActive(true);
			// The notice slides in at y -70, with -70 also passed as the extra value.
			RefSlideFadeUIData.AddMoveUI(
				RefNoDataNotifyObj, false, new Vector3(800, -70), new Vector3(0, -70), -70);
		}
		else
		{
			RefNoDataNotifyObj.SetActive(false);
			// The switch below sets this label for every list type, so it always ends up holding
			// that type's empty message.
			RefNoDataNotifyLabel.text = string.Empty;
		}

		// リストの種類に合わせて通知文言を設定
		switch (NowSelectListTabType)
		{
		case ListTabType.PossessionItem:
			RefNoDataNotifyLabel.text = Localization.Get("Item_No_Possession");
			break;
		case ListTabType.ItemRecipe:
			// The recipe message depends on the active filter, and this call also rewires the
			// switch button.
			CheckItemRecipeListNum();
			break;
		case ListTabType.Material:
			RefNoDataNotifyLabel.text = Localization.Get("Item_No_Material");
			break;
		}
	}

	/// <summary>
	/// アイテムレシピリストのデータの数の確認
	/// </summary>
	void CheckItemRecipeListNum()
	{
		// EventDelegate.Set replaces the button's click handlers. Each filter wires the next one:
		// All leads to Creatable, Creatable to Noncreatable, and Noncreatable back to All. The
		// button label names that next filter.
		switch (NowSelectItemRecipeListType)
		{
		case ItemRecipeListType.All:
			RefNoDataNotifyLabel.text = Localization.Get("Item_Recipe_No");
			EventDelegate.Set(RefListSwitchButton.onClick, OnCreatableItemRecipeButtonClick);
			RefListSwitchButtonLabel.text = Localization.Get("Item_List_ButtonType_Possible");
			break;
		case ItemRecipeListType.Creatable:
			RefNoDataNotifyLabel.text = Localization.Get("Item_Recipe_No_Creatable");
			EventDelegate.Set(RefListSwitchButton.onClick, OnNoncreatableItemRecipeButtonClick);
			RefListSwitchButtonLabel.text = Localization.Get("Item_List_ButtonType_Impossible");
			break;
		case ItemRecipeListType.Noncreatable:
			RefNoDataNotifyLabel.text = Localization.Get("Item_Recipe_No_Noncreatable");
			EventDelegate.Set(RefListSwitchButton.onClick, OnAllItemRecipeButtonClick);
			RefListSwitchButtonLabel.text = Localization.Get("Item_List_ButtonType_All");
			break;
		}
	}
	#endregion
}
