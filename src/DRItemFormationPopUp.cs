/*
 * Lets the player fill a fixed set of battle item slots from the items they own, shown as a
 * tab-filtered scroll list. SetUpItemFormation loads the current slots. The player can tap a slot
 * and then a list item, or a list item and then a slot. Either order writes that item into the
 * slot through RefreshPossessionItemList or SelectFormationItemSlot, and each change redraws the
 * slots, the visible list rows and the button states. Switching tabs slides the list out and calls
 * Initialize by name to rebuild it. Closing, by button or Android back, saves FormationItemArray
 * through BattleItemManager and re-initializes the owning manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;
using System.Linq;


public class DRItemFormationPopUp : DRPopUpWindowBase
{
	[SerializeField] private DRUIMoveSceneStart RefSlideFadeUIData;
	[SerializeField] private Transform RefTabArrowTransform;
	[SerializeField] private GameObject RefNoItemNotifyObj;
	[SerializeField] private DRScrollListData RefScrollListData;
	[SerializeField] private GameObject RefRemoveButtonObj;
	[SerializeField] private GameObject RefAllRemoveButtonObj;
	[SerializeField] private GameObject RefSupplementationButtonObj;
	[SerializeField] private UILabel RefNowSelectSlotItemNameLabel;
	[SerializeField] private UILabel RefNowSelectSlotItemNameDescriptionLabel;
	[SerializeField] private Transform RefNowSelectSlotItemArrowTransform;

	/// <summary>
	/// Pooled list rows that the scroll list recycles; only the first ItemOwnedDataListCount of
	/// them are activated.
	/// </summary>
	[SerializeField] private List<DRSelectItemData> RefSelectItemDataElementList = new List<DRSelectItemData>();
	[SerializeField] private List<TabButtonData> RefTabButtonDataList = new List<TabButtonData>();
	/// <summary>
	/// Slot widgets; slot i displays FormationItemArray[i], while other methods index the array by
	/// (int)SlotType, so this list's order must follow the slot type values.
	/// </summary>
	[SerializeField] private List<DRFormationItemData> RefFormationItemDataList = new List<DRFormationItemData>();

	private DRItemFormationManager ItemFormationManager;
	private List<DRDataBattleItemOwned> ItemOwnedDataList = new List<DRDataBattleItemOwned>();
	/// <summary>
	/// One entry per slot; a null entry is an empty slot.
	/// </summary>
	private DRDataBattleItemManager.FormationItem[] FormationItemArray = new DRDataBattleItemManager.FormationItem[DRConstant.BattleItemFormationCount];
	/// <summary>
	/// Snapshot of ItemOwnedDataList.Count taken in Initialize. After a tab switch it keeps the old
	/// count until the slide-out finishes and Initialize runs again.
	/// </summary>
	private int ItemOwnedDataListCount;
	/// <summary>
	/// Set by a tab switch so the next InitializeListData replays only the list's temporary slide
	/// instead of the whole popup's move-in; reset after each use.
	/// </summary>
	private bool IsListOnlySlideMove;

	private TabType NowSelectType;
	/// <summary>
	/// At most one of these two selections is active after any handler, so each tap either starts a
	/// selection or completes an assignment.
	/// </summary>
	private SelectItemInSlotData SelectItemInSlot;
	private SelectItemInListData SelectItemInList;


	public class SelectItemInSlotData
	{
		public bool IsSelect;
		public DRDataBattleItem ItemData;
		public DRFormationItemData.SlotType SlotType;
	}

	public class SelectItemInListData
	{
		public bool IsSelect;
		public DRDataBattleItem ItemData;
	}

	public enum TabType
	{
		Recovery = 0,
		Enhance,
		Weaken,
		Attack,
		Other,
		All,
	}

	[Serializable]
	public class TabButtonData
	{
		public TabType ButtonTabType;
		public Transform ButtonTransform;
		public UISprite ButtonBackgroundSprite;
	}


	/// <summary>
	/// SwitchItemListType writes to SelectItemInList, so SetUpItemFormation must have run before
	/// Start.
	/// </summary>
	private void Start()
	{
		SwitchItemListType(TabType.Recovery, EBattleItemType.Recover);
		// Initialize is called by its string name, so renaming it breaks this delayed call and the
		// callback in EndMoveItemDataList.
		Invoke("Initialize", 0.17f);
	}

	private void Update()
	{
		// Same save-and-reinitialize sequence as OnCloseButtonClick, but the window is closed
		// through ClosePopUpWindow.
		if (IsPushingAndroidBackButton())
		{
			DRDataManager.Instance.BattleItemManager.SaveItemFormation(FormationItemArray);

			if (ItemFormationManager != null)
			{
				ItemFormationManager.Initialize();
			}
			ClosePopUpWindow();
		}
	}

	public void SetUpItemFormation(DRItemFormationManager manager)
	{
		ItemFormationManager = manager;
		SelectItemInSlot = new SelectItemInSlotData();
		SelectItemInList = new SelectItemInListData();

		FormationItemArray = DRDataManager.Instance.BattleItemManager.CurrentFormationItems;

		// With no stored formation, the popup falls back to BattleItemFormationCount empty slots.
		if ((FormationItemArray == null) || (FormationItemArray.Length <= 0))
		{
			FormationItemArray = new DRDataBattleItemManager.FormationItem[DRConstant.BattleItemFormationCount];
			for (int i = 0; i < DRConstant.BattleItemFormationCount; ++i)
			{
				FormationItemArray[i] = null;
			}
		}

		SetUpFormationItemData();
		SwitchButtons(false);
	}

	public void OnSupplementationButtonClick()
	{
		// Refills every occupied slot to the smaller of its item's MaxFormationAmount and
		// GetCurrentAmount. For example, max 5 and current 3 gives 3, and max 5 and current 8
		// gives 5. The display is redrawn after each refilled slot.
		for (int i = 0; i < FormationItemArray.Length; ++i)
		{
			if (FormationItemArray[i] == null)
			{
				continue;
			}

			long itemID = FormationItemArray[i].Item.ID;
			int amount = ((FormationItemArray[i].Item.MaxFormationAmount <= FormationItemArray[i].Item.GetCurrentAmount()))
							? FormationItemArray[i].Item.MaxFormationAmount : FormationItemArray[i].Item.GetCurrentAmount();
			FormationItemArray[i] = new DRDataBattleItemManager.FormationItem(itemID, amount);
			SetUpFormationItemData();
			RefreshItemList();
		}
	}

	public void OnRemoveButtonClick()
	{
		if (!SelectItemInSlot.IsSelect)
		{
			return;
		}

		if (SelectItemInSlot.ItemData == null)
		{
			return;
		}

		// SlotType is used directly as the array index, so a type beyond the array is ignored.
		if ((int)SelectItemInSlot.SlotType > (FormationItemArray.Length - 1))
		{
			return;
		}

		FormationItemArray[(int)SelectItemInSlot.SlotType] = null;
		SelectItemInSlot.ItemData = null;
		SetUpFormationItemData();
		RefreshItemList();
		// ItemData is now null, so this always greys out Remove, while the slot itself stays
		// selected.
		SwitchButtons(((SelectItemInSlot.IsSelect) && (SelectItemInSlot.ItemData != null)));
	}

	public void OnAllRemoveButtonClick()
	{
		for (int i = 0; i < FormationItemArray.Length; ++i)
		{
			FormationItemArray[i] = null;
		}

		SelectItemInSlot.ItemData = null;
		SetUpFormationItemData();
		RefreshItemList();
		SwitchButtons(((SelectItemInSlot.IsSelect) && (SelectItemInSlot.ItemData != null)));
	}

	/// <summary>
	/// Tapping the active tab returns early, so the list is not rebuilt or slid out again.
	/// </summary>
	public void OnRecoveryTabButtonClick()
	{
		if (NowSelectType == TabType.Recovery)
		{
			return;
		}

		SwitchItemListType(TabType.Recovery, EBattleItemType.Recover);
		EndMoveItemDataList();
	}

	public void OnEnhanceTabButtonClick()
	{
		if (NowSelectType == TabType.Enhance)
		{
			return;
		}

		SwitchItemListType(TabType.Enhance, EBattleItemType.Enhance);
		EndMoveItemDataList();
	}

	public void OnWeakenTabButtonClick()
	{
		if (NowSelectType == TabType.Weaken)
		{
			return;
		}

		SwitchItemListType(TabType.Weaken, EBattleItemType.Weaken);
		EndMoveItemDataList();
	}

	public void OnAttackTabButtonClick()
	{
		if (NowSelectType == TabType.Attack)
		{
			return;
		}

		SwitchItemListType(TabType.Attack, EBattleItemType.Attack);
		EndMoveItemDataList();
	}

	public void OnOtherTabButtonClick()
	{
		if (NowSelectType == TabType.Other)
		{
			return;
		}

		SwitchItemListType(TabType.Other, EBattleItemType.Etc);
		EndMoveItemDataList();
	}

	public void OnAllTabButtonClick()
	{
		if (NowSelectType == TabType.All)
		{
			return;
		}

		// The All tab ignores this item type, because SwitchItemListType loads the unfiltered list
		// for TabType.All.
		SwitchItemListType(TabType.All, EBattleItemType.Etc);
		EndMoveItemDataList();
	}

	public void OnCloseButtonClick()
	{
		DRDataManager.Instance.BattleItemManager.SaveItemFormation(FormationItemArray);

		if (ItemFormationManager != null)
		{
			ItemFormationManager.Initialize();
		}
		DRPopUpUtility.Close(Settings);
	}

	public UIPanel GetPossessionItemListPanel()
	{
		return RefScrollListData.ListScrollView.panel;
	}

	/// <summary>
	/// Called when a list row is tapped. If a slot is selected, the item goes into that slot and
	/// both selections clear. If a list item is selected, any tap clears it. Otherwise the tapped
	/// item becomes the list selection.
	/// </summary>
	public void RefreshPossessionItemList(DRDataBattleItemOwned itemData)
	{
		if (SelectItemInSlot.IsSelect && !SelectItemInList.IsSelect)
		{
			if ((int)SelectItemInSlot.SlotType <= (FormationItemArray.Length - 1))
			{
				// This path caps by the owned entry's Amount, while the slot-tap path caps by
				// GetCurrentAmount. Max 3 with Amount 10 stores 3.
				int amount = (itemData.Item.MaxFormationAmount < itemData.Amount) ? itemData.Item.MaxFormationAmount : itemData.Amount;
				FormationItemArray[(int)SelectItemInSlot.SlotType] = new DRDataBattleItemManager.FormationItem(itemData.Item.ID, amount);
			}
			SelectItemInSlot.IsSelect = false;
			SelectItemInSlot.ItemData = null;
		}
		else if (!SelectItemInSlot.IsSelect && SelectItemInList.IsSelect)
		{
			// Clears the list selection whichever row was tapped, including a different row.
			SelectItemInList.IsSelect = false;
			SelectItemInList.ItemData = null;
		}
		else
		{
			SelectItemInList.IsSelect = true;
			SelectItemInList.ItemData = itemData.Item;
		}

		SetUpFormationItemData();
		RefreshItemList();

		SwitchButtons(((SelectItemInSlot.IsSelect) && (SelectItemInSlot.ItemData != null)));
	}

	/// <summary>
	/// Refills only the slots that hold the given item ID, using the same min(MaxFormationAmount,
	/// GetCurrentAmount) rule as the Supplementation button.
	/// </summary>
	public void SupplementationFormationItem(DRDataBattleItem itemData)
	{
		for (int i = 0; i < FormationItemArray.Length; ++i)
		{
			if (FormationItemArray[i] == null)
			{
				continue;
			}

			if (FormationItemArray[i].Item.ID != itemData.ID)
			{
				continue;
			}

			int amount = ((FormationItemArray[i].Item.MaxFormationAmount <= FormationItemArray[i].Item.GetCurrentAmount()))
							? FormationItemArray[i].Item.MaxFormationAmount : FormationItemArray[i].Item.GetCurrentAmount();
			FormationItemArray[i] = new DRDataBattleItemManager.FormationItem(itemData.ID, amount);
			SetUpFormationItemData();
			RefreshItemList();
		}
	}

	public SelectItemInListData GetSelectItemInListData()
	{
		return SelectItemInList;
	}

	/// <summary>
	/// Rebinds each pooled row to the data at its current scroll index, skipping rows whose index
	/// is past the end of the list, such as after a list shrinks.
	/// </summary>
	public void RefreshItemList()
	{
		for (int i = 0; i < RefSelectItemDataElementList.Count; ++i)
		{
			int nowIndex = RefSelectItemDataElementList[i].GetNowIndex();
			if (nowIndex > (ItemOwnedDataList.Count - 1))
			{
				continue;
			}
			RefSelectItemDataElementList[i].SetUpItemData(this, ItemOwnedDataList[nowIndex], FormationItemArray, nowIndex);
		}
	}

	/// <summary>
	/// Rebuilds the list for the current ItemOwnedDataList and scrolls back to the top.
	/// </summary>
	private void Initialize()
	{
		ItemOwnedDataListCount = ItemOwnedDataList.Count;
		InitializeListData();
		OnResetListScroll();
	}

	private void InitializeListData()
	{
		RefSlideFadeUIData.InitializeMoveUI();
		CheckItemListNum();

		float nextPosY = 0.0f;
		for (int i = 0; i < RefSelectItemDataElementList.Count; ++i)
		{
			// With 3 owned items, rows 0 to 2 are shown and the rest are hidden.
			bool isActive = (i <= (ItemOwnedDataListCount - 1));
			RefSelectItemDataElementList[i].gameObject.SetActive(isActive);

			if (isActive == false)
			{
				continue;
			}

			Transform parentTransform = RefSelectItemDataElementList[i].GetTweenParentTransform();
			// Each row slides in horizontally from x = 800 to x = 0, keeping its own y.
			Vector3 startPosition = new Vector3(800.0f, parentTransform.localPosition.y, 0.0f);
			Vector3 endPosition = new Vector3(0.0f, parentTransform.localPosition.y, 0.0f);
			RefSlideFadeUIData.AddMoveUI(RefSelectItemDataElementList[i].GetTweenParentTransform().gameObject,
										 false,
										 startPosition,
										 endPosition,
										 RefSelectItemDataElementList[i].gameObject,
										 "OnFinishSlideInMove", 
										 nextPosY);
			// Each following row gets an offset one itemSize lower. With itemSize 100, the offsets
			// are 0, -100 and -200.
			nextPosY -= RefScrollListData.WrapContent.itemSize;
		}

		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive((ItemOwnedDataListCount > 0));
		RefScrollListData.DammyElementWidget.height = 1;

		if (ItemOwnedDataListCount > 0)
		{
			// The scroll list is only filled when there is something to show; an empty list
			// instead shows the notice added by CheckItemListNum.
			RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, ItemOwnedDataListCount, OnItemElementVisible, true);
		}

		RefSlideFadeUIData.SortingAdditionalUIDataHeight();

		// A full move-in runs on first open, and only the temporary list slide runs after a tab
		// switch.
		if (IsListOnlySlideMove == false)
		{
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty); 
		}

		IsListOnlySlideMove = false;
	}

	private void OnItemElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// The wrap content can report negative indices, so -3 is treated as row 3.
		realIndex = Mathf.Abs(realIndex);

		DRSelectItemData selectItemData = elementObject.GetComponent<DRSelectItemData>();
		if (selectItemData == null)
		{
			return;
		}

		if (realIndex >= ItemOwnedDataList.Count)
		{
			return;
		}

		selectItemData.SetUpItemData(this, ItemOwnedDataList[realIndex], FormationItemArray, realIndex);
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}

	private void OnResetListScroll()
	{
		RefScrollListData.ListScrollBar.value = 0.0f;
	}

	/// <summary>
	/// Redraws all slots, marks the one matching the selected SlotType, and shows that slot's item
	/// name, description and pointer arrow. The labels are cleared and the arrow hidden when
	/// nothing is selected or the selected slot is empty.
	/// </summary>
	private void SetUpFormationItemData()
	{
		int selectSlotNum = 0;
		DRFormationItemData selectFormationItemData = null;
		for (int i = 0; i < RefFormationItemDataList.Count; ++i)
		{
			RefFormationItemDataList[i].OnItemSelectDelegate = SelectFormationItemSlot;
			if (i > (FormationItemArray.Length - 1))
			{
				RefFormationItemDataList[i].SetUpItemData(null, false);
			}
			else
			{
				// Selection is matched by slot type, but the label data below is read by the loop
				// index i.
				bool isSelect = ((SelectItemInSlot.IsSelect) && SelectItemInSlot.SlotType == RefFormationItemDataList[i].GetSlotType());
				RefFormationItemDataList[i].SetUpItemData(FormationItemArray[i], isSelect);

				if (isSelect == true)
				{
					selectFormationItemData = RefFormationItemDataList[i];
					selectSlotNum = i;
				}
			}
		}

		if ((selectFormationItemData != null) && (FormationItemArray[selectSlotNum] != null))
		{
			RefNowSelectSlotItemNameLabel.text = FormationItemArray[selectSlotNum].Item.Name;
			RefNowSelectSlotItemNameDescriptionLabel.text = FormationItemArray[selectSlotNum].Item.Skill.Description;
			RefNowSelectSlotItemArrowTransform.gameObject.SetActive(true);
			// The arrow follows the selected slot's x at a fixed height of 39.
			RefNowSelectSlotItemArrowTransform.localPosition = new Vector3(selectFormationItemData.gameObject.transform.localPosition.x, 39.0f, 0.0f);
		}
		else
		{
			RefNowSelectSlotItemNameLabel.text = string.Empty; 
			RefNowSelectSlotItemNameDescriptionLabel.text = string.Empty;
			RefNowSelectSlotItemArrowTransform.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Highlights the chosen tab with the Sub02 sprite and resets the rest to Sub01. It also clears
	/// any list selection, because the rows it pointed at are replaced.
	/// </summary>
	private void SwitchItemListType(TabType type, EBattleItemType itemType)
	{
		NowSelectType = type;
		SelectItemInList.IsSelect = false;
		SelectItemInList.ItemData = null;

		for (int i = 0; i < RefTabButtonDataList.Count; ++i)
		{
			if (NowSelectType != RefTabButtonDataList[i].ButtonTabType)
			{
				RefTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub01";
			}
			else
			{
				RefTabButtonDataList[i].ButtonBackgroundSprite.spriteName = "Cmn_Button_Sub02";
				RefTabArrowTransform.localPosition = new Vector3(RefTabButtonDataList[i].ButtonTransform.localPosition.x, 0.0f, 0.0f);
				// The owned list is only reloaded when some tab button's type matches, so a tab
				// type with no button keeps the previous list.
				ItemOwnedDataList = ((type != TabType.All))
									? DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList(itemType)
									: DRDataManager.Instance.BattleItemManager.GetSortedBattleItemOwnedList();
			}
		}
	}

	/// <summary>
	/// Marks the coming rebuild as list-only, then slides the current rows out and has Initialize
	/// run on this object afterwards.
	/// </summary>
	private void EndMoveItemDataList()
	{
		IsListOnlySlideMove = true;
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "Initialize");
	}

	private void SwitchButtons(bool removeButtonEnable)
	{
		DRCommonUIUtility.ChangeButtonGrayOut(!removeButtonEnable, removeButtonEnable, RefRemoveButtonObj);

		// Array.TrueForAll returns true for an array with every slot null (and for an empty
		// array), which greys out All Remove and Supplementation.
		bool isGrayOut = Array.TrueForAll<DRDataBattleItemManager.FormationItem>(FormationItemArray, data => data == null);
		DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, RefAllRemoveButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, RefSupplementationButtonObj);
	}

	private void CheckItemListNum()
	{
		// With no owned items in this tab, the notice is shown and joins the slide-in at y = -70.
		if (ItemOwnedDataList.Count <= 0)
		{
			RefNoItemNotifyObj.SetActive(true);
			RefSlideFadeUIData.AddMoveUI(RefNoItemNotifyObj, 
										 false, 
										 new Vector3(800.0f, -70.0f, 0.0f), 
										 new Vector3(0.0f, -70.0f, 0.0f), 
										 -70.0f);
		}
		else
		{
			RefNoItemNotifyObj.SetActive(false);
		}
	}

	/// <summary>
	/// Called by a slot widget when tapped. This mirrors RefreshPossessionItemList with the roles
	/// swapped, and a selected slot also toggles or moves on repeated taps.
	/// </summary>
	private void SelectFormationItemSlot(DRDataBattleItem itemData, DRFormationItemData.SlotType slotType)
	{
		if (SelectItemInSlot.IsSelect && !SelectItemInList.IsSelect)
		{
			// Tapping another slot moves the selection there; tapping the same slot deselects it.
			if (SelectItemInSlot.SlotType != slotType)
			{
				SelectItemInSlot.ItemData = itemData;
				SelectItemInSlot.SlotType = slotType;
			}
			else
			{
				SelectItemInSlot.IsSelect = false;
				SelectItemInSlot.ItemData = null;
			}
		}
		else if (!SelectItemInSlot.IsSelect && SelectItemInList.IsSelect)
		{
			// Places the selected list item into the tapped slot, capped at
			// min(MaxFormationAmount, GetCurrentAmount). Max 2 with current 7 stores 2.
			if ((int)slotType <= (FormationItemArray.Length - 1))
			{
				int amount = (SelectItemInList.ItemData.MaxFormationAmount < SelectItemInList.ItemData.GetCurrentAmount())
								? SelectItemInList.ItemData.MaxFormationAmount : SelectItemInList.ItemData.GetCurrentAmount();
				FormationItemArray[(int)slotType] = new DRDataBattleItemManager.FormationItem(SelectItemInList.ItemData.ID, amount);
			}
			SelectItemInList.IsSelect = false;
			SelectItemInList.ItemData = null;
		}
		else
		{
			SelectItemInSlot.IsSelect = true;
			SelectItemInSlot.ItemData = itemData;
			SelectItemInSlot.SlotType = slotType;
		}

		SetUpFormationItemData();
		RefreshItemList();

		SwitchButtons(((SelectItemInSlot.IsSelect) && (SelectItemInSlot.ItemData != null)));
	}
}
