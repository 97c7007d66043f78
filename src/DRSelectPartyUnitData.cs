/*
 * Drives one unit slot in the party-formation list. SetUpUnitData fills the slot from a player
 * unit and its party and slot indices. SetUpOptionData then decides whether the slot can be
 * tapped: it grays the slot when its party is out on sortie, or when swapping in the unit picked
 * from the unit list would push the focused party over its cost cap. Update runs every frame to
 * track long presses, sync tween alphas and refresh the return-status sprite. Drag gesture events
 * flip IsDragging so a drag cancels a pending long press, and clicks reach SelectPartyListData
 * only while IsIgnoreButton is false.
 */
using DRData;
using SpicyPixel.Threading;
using System.Collections.Generic;
using UnityEngine;

public class DRSelectPartyUnitData : DRSelectableUnitIconBase
{
	public UILabel RefCostLabel;

	public GameObject RefCostOverIconObj;

	public DRSelectPartyListData SelectPartyListData;

	public UISprite RefRarityIconSprite;

	public UILabel RefRarityLabel;

	public GameObject RefSupportUnitPopUpObj;

	public GameObject RefSortieLockObj;

	public UISprite RefSortieStatusIconSprite;

	public UISprite RefSortieUnitIconSprite;

	public UISprite RefEmptyLabelSprite;

	/// <summary>
	/// Set by the global drag gesture events; while true, SelectUnitButtonKeepPress clears the
	/// long-press wait state instead of advancing it.
	/// </summary>
	private bool IsDragging;

	/// <summary>
	/// Set by SetUpOptionData when the slot is not selectable; it blocks forwarding the click to
	/// SelectPartyListData, but the base click handling still runs.
	/// </summary>
	private bool IsIgnoreButton;

	private int PartyIndex;

	private int PartyUnitIndex;

	private DRSupportUnitPopUp SupportUnitPopUp;

	/// <summary>
	/// True when the party this slot belongs to is out; IsNowUnitSortie instead marks a unit that
	/// is out with some other party.
	/// </summary>
	private bool IsNowPartySortie;

	private bool IsNowUnitSortie;

	public DRSelectPartyUnitData()
	{
	}

	private void Update()
	{
		SelectUnitButtonKeepPress();
		UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
		SetReturnState();
	}

	/// <summary>
	/// OnDisable mirrors these subscriptions and checks the same IsEnableHaveUnitCountLabel
	/// condition, so adds and removes stay balanced only if that flag does not change while the
	/// object is enabled.
	/// </summary>
	private void OnEnable()
	{
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;
		OnEnableObject();
		if (!IsEnableHaveUnitCountLabel)
		{
			DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
		}
	}

	private void OnDisable()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
		OnDisableObject();
		if (!IsEnableHaveUnitCountLabel)
		{
			DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
		}
	}

	private void OnDragging(DragInfo di)
	{
		IsDragging = true;
	}

	private void OnDraggingEnd(Vector2 pos)
	{
		IsDragging = false;
	}

	/// <summary>
	/// A null unitData is handled throughout: the cost shows 0, no sortie icon appears and the
	/// option checks skip the unit. Whether the slot counts as empty comes from the base
	/// CheckEmptyUnitData.
	/// </summary>
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData, DRUIMoveSceneStart slideFadeUIData, int partyIndex, int partyUnitIndex, bool isNowSortie)
	{
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		PartyIndex = partyIndex;
		PartyUnitIndex = partyUnitIndex;
		IsNowPartySortie = isNowSortie;
		bool isEmpty = CheckEmptyUnitData();
		UnitData.UnitIconTexture.gameObject.SetActive(!(isEmpty == true));
		UnitData.NoCardDataObj.SetActive(isEmpty);
		// The button lists are cleared and rebuilt from the components on the select button, so
		// setting up a reused slot does not stack old entries.
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		UIButtonMessage[] items = UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>();
		ButtonMessageList.AddRange(items);
		if (RefSortieLockObj != null)
		{
			RefSortieLockObj.SetActive(IsNowPartySortie);
		}
		// A unit counts as sortied elsewhere only when its own party is not the one out and at
		// least one party in its PartyList has a SortieStatus value; a null unit gives false.
		IsNowUnitSortie = (!IsNowPartySortie && PlayerUnitData != null) && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue == true) != null;
		if (RefSortieUnitIconSprite != null)
		{
			RefSortieUnitIconSprite.gameObject.SetActive(IsNowUnitSortie);
		}
		SettingLevelLabel();
		SettingSkillLevelLabel();
		SettingEquipmentIcon();
		SettingLimitBreakIcon(false);
		// An empty slot shows cost "0" through the localized format string.
		string costText = (PlayerUnitData != null) ? PlayerUnitData.TotalCost.ToString() : "0";
		RefCostLabel.text = string.Format(Localization.Get("Formation_Cost"), costText);
		SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
		SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
		SettingIconButton(UnitIconButtonDataList);
		// The option visuals are reset to defaults first, because SetUpOptionData changes some
		// elements only on certain paths.
		ResetOptionData();
		SetUpOptionData();
		if (UnitData.NoCardDataObj != null)
		{
			UnitData.NoCardDataObj.SetActive(isEmpty);
		}
		UnitData.UnitIconTexture.gameObject.SetActive(!isEmpty);
		if (!isEmpty)
		{
			base.SettingUnitAssetBundle(null);
		}
	}

	/// <summary>
	/// Caches the sort manager and, for a filled slot, the value shown for the current sort type;
	/// an empty slot keeps its previous SubDataValue.
	/// </summary>
	public void SettingSortManager(DRSortButtonManager sortButtonManager)
	{
		SortButtonManager = sortButtonManager;
		if (PlayerUnitData != null)
		{
			SubDataValue = DRCommonUIUtility.GetSubDataValue(PlayerUnitData, SortButtonManager.NowSortType);
		}
	}

	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	/// <summary>
	/// The selection is not forwarded for grayed-out slots, but the base UnitSelectButtonClick is
	/// called either way.
	/// </summary>
	public void OnUnitSelectButtonClick()
	{
		if (!IsIgnoreButton)
		{
			SelectPartyListData.SelectPartyListUnit(base.gameObject);
		}
		UnitSelectButtonClick();
	}

	public DRDataPlayerUnitInstance GetPlayerData()
	{
		return PlayerUnitData;
	}

	/// <summary>
	/// The tween alpha is forced to 1 before showing, so the frame appears fully opaque.
	/// </summary>
	public void SwitchUnitSelectFrame(bool enabled)
	{
		if (enabled)
		{
			UnitData.UnitSelectFrameObj.GetComponent<TweenAlpha>().value = 1f;
		}
		UnitData.UnitSelectFrameObj.SetActive(enabled);
	}

	public void RefreshPartyUnitOptionData()
	{
		ResetOptionData();
		SetUpOptionData();
	}

	public void RefreshSubDataValue()
	{
		if (PlayerUnitData != null && !(SortButtonManager == null))
		{
			RefRarityIconSprite.gameObject.SetActive(false);
			RefRarityLabel.gameObject.SetActive(false);
			UnitData.UnitDataLabel.gameObject.SetActive(true);
			SubDataValue = DRCommonUIUtility.GetSubDataValue(PlayerUnitData, SortButtonManager.NowSortType);
			SettingLevelLabel();
		}
	}

	public int GetPartyIndex()
	{
		return PartyIndex;
	}

	public int GetPartyUnitIndex()
	{
		return PartyUnitIndex;
	}

	/// <summary>
	/// Opens the support-unit popup parented to this slot. PartyIndex and PartyUnitIndex index
	/// SupportUnitDataList, so they must be valid for the current temporary party data. Closing the
	/// popup runs OnCloseSupportUnitPopupDelegate.
	/// </summary>
	public void OnSupportUnitNumButtonClick()
	{
		GameObject obj = DRUtility.Instantiate(RefSupportUnitPopUpObj, base.gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = obj.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 0f);
		settings.UseDarkFade = true;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		settings.OnCloseDelegate = OnCloseSupportUnitPopupDelegate;
		SupportUnitPopUp = obj.GetComponent<DRSupportUnitPopUp>();
		SupportUnitPopUp.Settings = settings;
		SupportUnitPopUp.Initialize(PlayerUnitData, DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][PartyUnitIndex], true);
		DRPopUpUtility.Add(settings);
	}

	/// <summary>
	/// In Rarity sort, the start of the level tween hides the rarity icon and label and shows the
	/// normal data label, and SettingSubDataLabel does the reverse, so the two alternate as the
	/// global tweens fire.
	/// </summary>
	protected override void SettingLevelLabel()
	{
		base.SettingLevelLabel();
		if (!(SortButtonManager == null))
		{
			if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
			{
				RefRarityIconSprite.gameObject.SetActive(false);
				RefRarityLabel.gameObject.SetActive(false);
				UnitData.UnitDataLabel.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A negative SubDataValue leaves the current label state unchanged.
	/// </summary>
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();
		if (!(SortButtonManager == null) && !(SubDataValue < 0))
		{
			if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
			{
				RefRarityIconSprite.gameObject.SetActive(true);
				RefRarityLabel.gameObject.SetActive(true);
				RefRarityLabel.text = SubDataValue.ToString();
				UnitData.UnitDataLabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The rarity icon and label take the same shared tween alpha as the other unit data labels, so
	/// every slot fades in step.
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		base.UpdateUnitDataTween();
		if (SortButtonManager != null)
		{
			if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
			{
				RefRarityIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				RefRarityLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			}
		}
	}

	protected override void UpdateUnitOptionDataTween()
	{
		base.UpdateUnitOptionDataTween();
		if (RefSortieUnitIconSprite != null && RefSortieUnitIconSprite.gameObject.activeSelf)
		{
			RefSortieUnitIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
	}

	/// <summary>
	/// A drag resets the long-press wait every frame, so scrolling never counts as a held press;
	/// otherwise the base logic runs with "UnitSelectScene".
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		if (IsDragging)
		{
			IsWaitStartButtonPress = false;
			WaitCounter = 0f;
			IsChangingScene = false;
		}
		else
		{
			UnitButtonKeepPress("UnitSelectScene");
		}
	}

	private void ResetOptionData()
	{
		RefCostOverIconObj.SetActive(false);
		RefEmptyLabelSprite.gameObject.SetActive(true);
		SwitchUnitSelectFrame(false);
		RefRarityIconSprite.gameObject.SetActive(false);
		RefRarityLabel.gameObject.SetActive(false);
	}

	private void SetUpOptionData()
	{
		bool isSelectable = true;
		if (PlayerUnitData != null)
		{
			if (IsNowPartySortie)
			{
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
				IsIgnoreButton = true;
				isSelectable = false;
			}
		}
		// A slot in any party other than the focused one is never selectable.
		int nowFocusPartyIndex = DRTemporaryGameData.SelectPartyUnitData.GetNowFocusPartyIndex();
		if (nowFocusPartyIndex != PartyIndex)
		{
			isSelectable = false;
		}
		if (isSelectable)
		{
			// The cost check applies only when nothing is picked from the party list and a unit is
			// picked from the unit list.
			if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null)
			{
				if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null)
				{
					// totalCost sums the focused party's non-null unit costs, every non-null
					// support unit cost and the unit picked from the unit list.
					int totalCost = 0;
					int partyCostMax = DRDataManager.Instance.UserManager.Player.PartyCostMax;
					List<DRDataPlayerUnitInstance> partyUnitList = new List<DRDataPlayerUnitInstance>();
					partyUnitList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[nowFocusPartyIndex];
					partyCostMax = DRDataManager.Instance.UserManager.Player.PartyCostMax;
					for (int i = 0; i < partyUnitList.Count; i++)
					{
						if (partyUnitList[i] != null)
						{
							totalCost += partyUnitList[i].TotalCost;
						}
					}
					for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[nowFocusPartyIndex].Count; j++)
					{
						for (int k = 0; k < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[nowFocusPartyIndex][j].SupportUnitList.Count; k++)
						{
							if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[nowFocusPartyIndex][j].SupportUnitList[k] != null)
							{
								totalCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[nowFocusPartyIndex][j].SupportUnitList[k].Cost;
							}
						}
					}
					DRDataPlayerUnitInstance selectedUnitInUnitList = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList;
					if (selectedUnitInUnitList != null)
					{
						totalCost += selectedUnitInUnitList.TotalCost;
					}
					// Example: party units cost 10 and 12 with one slot empty, supports add 3 and
					// the picked unit costs 8, giving 33. For the slot holding the 12-cost unit
					// the projected cost is 21, which exceeds a cap of 20, so that slot is grayed
					// and shows the cost-over icon. For the empty slot the projected cost is 33.
					int slotUnitCost = (PlayerUnitData != null) ? PlayerUnitData.TotalCost : 0;
					int projectedCost = totalCost - slotUnitCost;
					if (projectedCost > partyCostMax)
					{
						DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, true);
						RefCostOverIconObj.SetActive(true);
						RefEmptyLabelSprite.gameObject.SetActive(false);
						IsIgnoreButton = true;
						isSelectable = false;
					}
				}
			}
		}
		// Every path that stays selectable restores the normal color and re-enables clicks,
		// undoing a gray-out from an earlier refresh.
		if (isSelectable)
		{
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
			RefCostOverIconObj.SetActive(false);
			RefEmptyLabelSprite.gameObject.SetActive(true);
			IsIgnoreButton = false;
		}
	}

	/// <summary>
	/// Acts only when the popup asked to go to support formation; IsCheckFormationChange chooses
	/// the flag-checked scene change over the direct one.
	/// </summary>
	private void OnCloseSupportUnitPopupDelegate()
	{
		if (!(SupportUnitPopUp == null))
		{
			if (SupportUnitPopUp.IsGoToSupportFormation)
			{
				if (SupportUnitPopUp.IsCheckFormationChange)
				{
					SupportUnitPopUp.RefSceneChange.OnFlagCheckSceneChange();
				}
				else
				{
					SupportUnitPopUp.RefSceneChange.OnSceneChange();
				}
			}
		}
	}

	/// <summary>
	/// Called every frame from Update. Only a filled slot in a sortied party gets the status icon,
	/// and the sprite is chosen by SelectPartyListData.IsReturnedParty.
	/// </summary>
	public void SetReturnState()
	{
		if (!(RefSortieLockObj == null) && !(RefSortieStatusIconSprite == null))
		{
			if (PlayerUnitData != null)
			{
				if (IsNowPartySortie)
				{
					RefSortieStatusIconSprite.spriteName = ((!SelectPartyListData.IsReturnedParty()) ? "Card_Add_GateReturning" : "Card_Add_GateReturned");
					RefSortieStatusIconSprite.MakePixelPerfect();
				}
			}
		}
	}
}
