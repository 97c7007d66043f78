/*
 * Drives one icon in a unit selection list: it shows a player's unit instance, or a base unit for
 * the pictorial book, and reacts to taps in whichever mode DRUnitSelectUIUtility.SelectType and
 * UIType name. One of the SetUpUnitData overloads must run first; it stores the data and manager,
 * and SettingUnitData then decides which badges, cost label and set icon appear and whether taps
 * are ignored. The same code chooses which button handler each trigger calls. Update keeps alphas
 * in step with the shared tween values of DRGlobalCalculateManager. Tap handlers write the choice
 * into DRTemporaryGameData, the manager's selection list, or a scene change.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;
using DRData;

public class DRSelectUnitData : DRSelectableUnitIconBase
{
	#region SerializeField
	/// <summary>
	/// Inspector references to the extra card widgets this subclass drives on top of the shared
	/// icon widgets in UnitData.
	/// </summary>
	[System.Serializable]
	public struct OptionCardUnitData
	{
		public GameObject SelectedNumberObj;
		public UILabel SelectedNumberLabel;

		public UISprite AlreadyEquipmentSprite;

		public UISprite FavoriteSprite;
		public UISprite EvolutionSprite;
		public UISprite NewSprite;

		public UISprite RarityIconSprite;
		public UILabel RarityLabel;
		
		public UILabel CostLabel;
		public GameObject CostBackgroundObj;
		public UISprite CostOverIconSprite;
	}

	[SerializeField]
	private OptionCardUnitData			OptionUnitData;
	#endregion

	/// <summary>
	/// Owner list manager, assigned in SetUpUnitData; while it is null, UpdateUnitDataDisplay does
	/// nothing.
	/// </summary>
	private DRUnitSelectUIManager		UnitSelectManager;

	/// <summary>
	/// Multi-select state, toggled by OnMultiUnitSelectButtonClick or set from outside through
	/// SetUpUnitSelect.
	/// </summary>
	private bool						IsUnitSelected;
	/// <summary>
	/// Set while SetUpOptionData runs, from the rules of the current SelectType; when true, the tap
	/// handlers refuse to act or play the error sound.
	/// </summary>
	private bool						IsIgnoreButton;
	/// <summary>
	/// Filter result looked up by base unit ID; when it is not true, the icon is drawn in the same
	/// colour state used for ignored icons.
	/// </summary>
	private bool						IsFilterActive;
	/// <summary>
	/// True when any party holding this unit has a SortieStatus value; it also switches the set
	/// icon sprite to "Card_Add_Gate".
	/// </summary>
	private bool						IsNowSortieUnit;
	/// <summary>
	/// Like IsNowSortieUnit, but only for the party currently in focus; only party selection uses
	/// it to ignore the tap.
	/// </summary>
	private bool						IsNowFocusPartySortie;
	/// <summary>
	/// True only while a drag moves more than 4 units in one step, so a swipe through the list does
	/// not count as a long press.
	/// </summary>
	private bool						IsDragging;
	/// <summary>
	/// Computed only for EvolutionBase by CheckPossibleEvolution; it drives the evolution badge and
	/// the skill level label's blinking.
	/// </summary>
	private bool						IsEvolutionPossible;

	/// <summary>
	/// Pictorial book state; it is set only through the base-unit overload of SetUpUnitData, and
	/// instance icons keep Undiscovered.
	/// </summary>
	private ECollectionStatus			PictorialBookCollectionStatus = ECollectionStatus.Undiscovered;

	#region MonoBehaviour methods
	/// <summary>
	/// Runs every frame: alpha sync first, then long-press tracking, which is skipped while
	/// dragging.
	/// </summary>
	void Update()
	{
		UpdateUnitDataDisplay();
		SelectUnitButtonKeepPress();
	}

	void OnEnable()
	{
		// Clears long-press state left from a previous activation so a reused icon does not fire a
		// stale press.
		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;
		IsChangingScene = false;

		IsDragging = false;
		// Every += here is paired with a -= in OnDisable, so handlers do not pile up when the icon
		// is enabled and disabled again.
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;

		OnEnableObject();

		// Level and sub-data tween start events swap what the label area shows; the handlers are
		// hooked only when the unit count label is not enabled.
		if (IsEnableHaveUnitCountLabel == false)
		{
			DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
			DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingOptionDataLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingOptionSubDataLabel;
		}
	}

	void OnDisable()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;

		OnDisableObject();

		if (IsEnableHaveUnitCountLabel == false)
		{
			DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
			DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingOptionDataLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingOptionSubDataLabel;
		}
	}
	#endregion
	
	#region Swipe
	/// <summary>
	/// Marks the gesture as a drag once one step moves more than 4 units; for example, a delta of
	/// (3, 3) has magnitude about 4.24 and counts, while (2, 2) at about 2.83 does not.
	/// </summary>
	private void OnDragging(DragInfo dragInfo)
	{
		float deltaMagnitude = dragInfo.delta.magnitude;
		deltaMagnitude = (deltaMagnitude < 0.0f) ? -deltaMagnitude : deltaMagnitude;
		if (deltaMagnitude <= 4.0f)
		{
			return;
		}
		
		IsDragging = true;
	}
	
	private void OnDraggingEnd(Vector2 pos)
	{
		IsDragging = false;
	}
	#endregion
	
	#region Setting methods
	/// <summary>
	/// Set-up for an owned unit instance; it must run before taps or Update do anything useful. A
	/// unit missing from the instance filter dictionary counts as passing the filter.
	/// </summary>
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager unitSelectManager, int subDataValue)
	{
		IsBaseUnit = false;
		IsEvolutionPossible = false;
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		UnitSelectManager = unitSelectManager;
		SubDataValue = subDataValue;

		IsNowSortieUnit = false;
		IsNowFocusPartySortie = false;
		// Default true: an instance with no filter entry is drawn in its normal colour.
		IsFilterActive = (UnitSelectManager.InstanceUnitFilterDataDictionary.ContainsKey(PlayerUnitData.PlayerUnitBase.ID)) ? UnitSelectManager.InstanceUnitFilterDataDictionary[PlayerUnitData.PlayerUnitBase.ID] : true;
		SortButtonManager = UnitSelectManager.RefSortWindowData.SortButtonManager;
		
		// Alphas are synced once before SettingUnitData so the first frame already matches the
		// shared tween.
		UpdateUnitDataDisplay();
		SettingUnitData();
	}

	/// <summary>
	/// Set-up for a base unit, used by the pictorial book; PlayerUnitData is not assigned here, so
	/// code paths that read it work on whatever value it already holds.
	/// </summary>
	public void SetUpUnitData(DRDataPlayerUnitBase unitData, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager unitSelectManager, int subDataValue, ECollectionStatus CollectionStatus = ECollectionStatus.Owned)
	{
		IsBaseUnit = true;
		IsEvolutionPossible = false;
		PlayerUnitBaseData = unitData;
		SlideFadeUIData = slideFadeUIData;
		UnitSelectManager = unitSelectManager;
		SubDataValue = subDataValue;

		IsNowSortieUnit = false;
		IsNowFocusPartySortie = false;
		// Default false here, unlike the instance overload: a base unit with no filter entry is
		// drawn in the inactive colour state.
		IsFilterActive = (UnitSelectManager.BaseUnitFilterDataDictionary.ContainsKey(PlayerUnitBaseData.ID)) ? UnitSelectManager.BaseUnitFilterDataDictionary[PlayerUnitBaseData.ID] : false;
		SortButtonManager = UnitSelectManager.RefSortWindowData.SortButtonManager;
		PictorialBookCollectionStatus = CollectionStatus;

		UpdateUnitDataDisplay();
		SettingUnitData();
	}

	//UnitSelectSceneの元データの状態に影響を与えずにもらった値にリフレッシュ
	public void SetUpUnitSelect(bool isSelect)
	{
		IsUnitSelected = isSelect;
	}

	/// <summary>
	/// Activates the number badge only when its state differs and always rewrites the label, so it
	/// can renumber after another unit is removed.
	/// </summary>
	public void RefreshSelectedNumber(bool enable, int number)
	{
		if (OptionUnitData.SelectedNumberObj.activeSelf != enable)
		{
			OptionUnitData.SelectedNumberObj.SetActive(enable);
		}

		OptionUnitData.SelectedNumberLabel.text = number.ToString();
	}
	#endregion
	
	#region Button methods
	/// <summary>
	/// Press handler shared by every UI type except the pictorial book; after the base press logic
	/// runs, an ignored icon gives audible feedback.
	/// </summary>
	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
		if (IsIgnoreButton == true)
		{
			// In the base selection modes an ignored press still plays the normal button sound;
			// all other modes play the error sound.
			if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase || DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.EvolutionBase)
			{
				SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null);
			}
			else
			{
				SysGame.Sound.PlaySE("SE_Cmn_Error_Unit", null);
			}
		}
	}

	/// <summary>
	/// Opens the pictorial book scene for this base unit and flags the list data to be saved, so
	/// the list can be restored afterwards.
	/// </summary>
	public void OnPictorialBookButtonClick()
	{
		DRCommonUIUtility.ChangePictorialBookScene("UnitSelectScene", PlayerUnitBaseData);
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null);

		UnitSelectManager.UnitListDataSave = true;
	}

	/// <summary>
	/// Party formation tap; the four branches depend on whether a unit is chosen in the unit list,
	/// in the party slots, or in both.
	/// </summary>
	public void OnUnitPartyAddButtonClick()
	{		
		UnitSelectButtonClick();
		if (IsIgnoreButton == true)
		{
			return;
		}

		// Tapping the unit that is already chosen in the list clears the choice, hides its frame
		// and refreshes the party display.
		if (PlayerUnitData == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList)
		{
			DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
			
			SwitchUnitSelectFrame(false, true);
			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit", null);
			UnitSelectManager.RefreshPartyUnit();
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList = PlayerUnitData;

			SwitchUnitSelectFrame(true, true);
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null);
			UnitSelectManager.RefreshPartyUnit();
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null)
		{
			UnitSelectManager.RefreshUnitDataIsSelectFrame();

			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList = PlayerUnitData;
			
			SwitchUnitSelectFrame(true, true);
			
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null);
			UnitSelectManager.RefreshPartyUnit();
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList = PlayerUnitData;
			ChangePartyUnit();
		}
	}
	
	/// <summary>
	/// The scene change is requested before the base click logic runs.
	/// </summary>
	public void OnUnitDetailButtonClick()
	{
		ChangeScene("UnitDetailScene", SlideFadeUIData);
		UnitSelectButtonClick();
	}

	/// <summary>
	/// Toggle for the material and sale lists, which allow several choices up to the manager's
	/// PossibleSelectUnitNum.
	/// </summary>
	public void OnMultiUnitSelectButtonClick()
	{
		IsWaitStartButtonPress = false;
		if (IsIgnoreButton == true)
		{
			return;
		}

		if (IsUnitSelected == true)
		{
			OptionUnitData.SelectedNumberObj.SetActive(false);
			UnitSelectManager.RemoveSelectedUnit(this);
			IsUnitSelected = false;

			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit", null);
		}
		else
		{
			// Full list: with a limit of 10 and 10 units already chosen, the error sound plays and
			// nothing is added.
			if (UnitSelectManager.GetSelectedUnitListCount() >= UnitSelectManager.PossibleSelectUnitNum)
			{
				SysGame.Sound.PlaySE("SE_Cmn_Error_Unit", null);
				return;
			}

			OptionUnitData.SelectedNumberObj.SetActive(true);

			// The manager returns the number shown on this icon's badge.
			int selectedNumber = UnitSelectManager.AddSelectedUnit(this);
			IsUnitSelected = true;
			RefreshSelectedNumber(true, selectedNumber);
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null);
		}
	}

	/// <summary>
	/// Click handler for BaseUnitSelect and PossessionUnitList; SelectType decides where the chosen
	/// unit is stored and which scene opens next.
	/// </summary>
	public void OnOpenUnitMenuButtonClick()
	{
		IsWaitStartButtonPress = false;
		switch (DRUnitSelectUIUtility.SelectType)
		{
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			if (IsIgnoreButton == true)
			{
				return;
			}

			// The unit becomes the synthesis base, and a matching entry is removed from the
			// material list so the base cannot also be used as its own material.
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = PlayerUnitData;

			for(int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++)
			{
				if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].ID == PlayerUnitData.ID)
				{
					DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.RemoveAt(i);
				}
			}
			DRCommonUIUtility.ChangeScene("ReinforcedSyntheticScene", SlideFadeUIData);
			break;

		// Evolution base: more than one pattern opens the pattern select scene; exactly one
		// pattern is copied into EvolutionData and goes straight to synthesis; with no patterns,
		// no scene opens.
		case DRUnitSelectUIUtility.SelectTypeID.EvolutionBase:
			if (IsIgnoreButton == true)
			{
				return;
			}

			DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData = PlayerUnitData;
			// Tells the next scene to reset its material choices, because the base has changed.
			DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit = true;
			if(PlayerUnitData.EvolutionTable.EvolutionList.Count > 1)
			{
				DRCommonUIUtility.ChangeScene("EvolutionPatternSelectScene", SlideFadeUIData);
			}
			else if(PlayerUnitData.EvolutionTable.EvolutionList.Count == 1)
			{
				DRTemporaryGameData.EvolutionData.SelectEvolutionPatternId = (int)PlayerUnitData.EvolutionTable.EvolutionList[0].ID;
				DRTemporaryGameData.EvolutionData.EvolutionUnitData = PlayerUnitData.EvolutionTable.EvolutionList[0].EvolutionUnit;
				// The required material list is rebuilt from the single pattern so nothing from an
				// earlier base remains.
				DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Clear();
				for(int i = 0; i < PlayerUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList.Count; i++)
				{
					DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Add(PlayerUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList[i]);
				}
				
				DRCommonUIUtility.ChangeScene("EvolutionSyntheticScene", SlideFadeUIData);
			}
			break;

		case DRUnitSelectUIUtility.SelectTypeID.EvolutionMaterial:
			if (IsIgnoreButton == true)
			{
				return;
			}

			// Fills the material slot that the evolution scene marked as target, and clears the
			// reset flag so the other slots keep their choices.
			DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitTargetIndex] = PlayerUnitData;
			DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit = false;

			DRCommonUIUtility.ChangeScene("EvolutionSyntheticScene", SlideFadeUIData);
			break;

		case DRUnitSelectUIUtility.SelectTypeID.SupportUnit:
			if (IsIgnoreButton == true)
			{
				return;
			}

			// Support mode stays in this scene and opens the unit menu panel for this unit.
			UnitSelectManager.SelectedUnitDataBanner.SelectSupportUnitMenu.SelectUnitMenuObj.SetActive(true);
			UnitSelectManager.SelectedUnitDataBanner.SelectSupportUnitMenu.UnitMenuManager.SetUpSelectUnitData(PlayerUnitData);
			SysGame.Sound.PlaySE("SE_UI_Slide", null);
			break;

		case DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase:
			if (IsIgnoreButton == true)
			{
				return;
			}

			DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = PlayerUnitData;
			DRCommonUIUtility.ChangeScene("AttachEquipScene", SlideFadeUIData);
			break;

		// Possession list ignores IsIgnoreButton and always opens the detail scene, marking the
		// list data to be saved.
		case DRUnitSelectUIUtility.SelectTypeID.Posession:
			DRCommonUIUtility.ChangeUnitDetailScene("UnitSelectScene", PlayerUnitData, false);
			UnitSelectManager.UnitListDataSave = true;
			break;
		}
	}
	#endregion

	#region Accessor
	/// <summary>
	/// Returns the instance given to SetUpUnitData; the base-unit overload does not set it.
	/// </summary>
	public DRDataPlayerUnitInstance	GetUnitData()
	{
		return PlayerUnitData;
	}
	#endregion
	
	#region Local methods
	//PartyUnitListが外部から呼ばれてPartyListを切り替え
	public void SwitchUnitSelectFrame(bool enable, bool isInsideUpdate = false)
	{
		// The frame's alpha tween is reset to fully opaque so a frame shown again does not start
		// mid-fade.
		if (enable == true)
		{
			UnitData.UnitSelectFrameObj.GetComponent<TweenAlpha>().value = 1.0f;
		}

		UnitData.UnitSelectFrameObj.SetActive(enable);

		if (isInsideUpdate == false)
		{
			return;
		}
		
		// The manager keys frame state by unit ID: the base unit ID for pictorial book icons, the
		// instance ID otherwise.
		long unitID = (IsBaseUnit == true) ? PlayerUnitBaseData.ID : PlayerUnitData.ID;
		UnitSelectManager.SetUnitDataIsSelectFrame(unitID, enable);
	}
	
	/// <summary>
	/// Shows or hides the set badge. When it is already in the wanted state and visible, the sprite
	/// is still refreshed, because IsNowSortieUnit may have changed since the last call.
	/// </summary>
	public void SwitchUnitSetIcon(bool enable)
	{
		string resourceName = "Card_Add_Set";
		if (OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf == enable)
		{
			if (OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf == true)
			{
				// Sortie units show "Card_Add_Gate" and other units show "Card_Add_Set";
				// MakePixelPerfect resizes the widget to the new sprite.
				OptionUnitData.AlreadyEquipmentSprite.spriteName = (IsNowSortieUnit == true) ? "Card_Add_Gate" : resourceName;
				OptionUnitData.AlreadyEquipmentSprite.MakePixelPerfect();
			}
			return;
		}

		OptionUnitData.AlreadyEquipmentSprite.gameObject.SetActive(enable);
		if (enable == false)
		{
			return;
		}

		OptionUnitData.AlreadyEquipmentSprite.spriteName = (IsNowSortieUnit == true) ? "Card_Add_Gate" : resourceName;
		OptionUnitData.AlreadyEquipmentSprite.MakePixelPerfect();
	}
	
	public void RefreshUnitOptionData()
	{
		SetUpOptionData();
	}

	/// <summary>
	/// Hooked to the level tween start event. In rarity sort it hides the rarity icon and text and
	/// brings back the data label, the opposite of SettingSubDataLabel.
	/// </summary>
	protected override void SettingLevelLabel()
	{
		base.SettingLevelLabel();

		if (SortButtonManager == null)
		{
			return;
		}

		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			if (OptionUnitData.RarityIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(false);
			}

			if (OptionUnitData.RarityLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(false);
			}

			if (UnitData.UnitDataLabel.gameObject.activeSelf == false)
			{
				UnitData.UnitDataLabel.gameObject.SetActive(true);
			}
		}
	}

	protected override void SettingSubDataLabel()
	{
		// Undiscovered pictorial book entries keep the fixed label set in UpdateUnitDataTween, so
		// sub-data is never written for them.
		if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook && PictorialBookCollectionStatus == ECollectionStatus.Undiscovered)
		{
			return;
		}

		base.SettingSubDataLabel();

		if (SortButtonManager == null)
		{
			return;
		}

		// A negative SubDataValue means there is no sub-value, so the rarity pair stays as it is.
		if (SubDataValue < 0)
		{
			return;
		}
		
		// In rarity sort the sub-data phase shows the rarity icon with SubDataValue as text and
		// hides the normal data label.
		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			if (OptionUnitData.RarityIconSprite.gameObject.activeSelf == false)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(true);
			}
			
			if (OptionUnitData.RarityLabel.gameObject.activeSelf == false)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(true);
			}

			OptionUnitData.RarityLabel.text = SubDataValue.ToString();

			if (UnitData.UnitDataLabel.gameObject.activeSelf == true)
			{
				UnitData.UnitDataLabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Runs every frame. Undiscovered pictorial entries are held at a fixed, fully opaque label
	/// with no rarity widgets; all others follow the base tween, and in rarity sort the rarity pair
	/// uses the same shared alpha.
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook && PictorialBookCollectionStatus == ECollectionStatus.Undiscovered)
		{
			if (UnitData.UnitDataLabel.gameObject.activeSelf == false)
			{
				UnitData.UnitDataLabel.gameObject.SetActive(true);
			}

			if (UnitData.UnitDataLabel.alpha != 1.0f)
			{
				UnitData.UnitDataLabel.alpha = 1.0f;
			}

			if (OptionUnitData.RarityIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(false);
			}
			
			if (OptionUnitData.RarityLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(false);
			}

			return;
		}

		base.UpdateUnitDataTween();

		// This path reads SortButtonManager without the null check the label setters have.
		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			OptionUnitData.RarityIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			OptionUnitData.RarityLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
		else
		{
			if (OptionUnitData.RarityIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(false);
			}
			
			if (OptionUnitData.RarityLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// On level tween start, the skill level label is restored and the evolution badge hidden, so
	/// the badge and skill level take turns.
	/// </summary>
	private void SettingOptionDataLabel()
	{
		SettingSkillLevelLabel();
		
		if (OptionUnitData.EvolutionSprite.gameObject.activeSelf == true)
		{
			OptionUnitData.EvolutionSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// On sub-data tween start, the badge appears only when evolution is possible, and it replaces
	/// the skill level text by blanking it.
	/// </summary>
	private void SettingOptionSubDataLabel()
	{
		if (OptionUnitData.EvolutionSprite.gameObject.activeSelf != IsEvolutionPossible)
		{
			OptionUnitData.EvolutionSprite.gameObject.SetActive(IsEvolutionPossible);
		}

		if (IsEvolutionPossible == true)
		{
			UnitData.UnitSkillLevelLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// In the pictorial book the skill level label is always hidden. Elsewhere it stays fully
	/// opaque, or blinks with the shared alpha together with the evolution badge when evolution is
	/// possible.
	/// </summary>
	protected override void UpdateUnitOptionDataTween()
	{
		base.UpdateUnitOptionDataTween();

		if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.PictorialBook)
		{
			if (UnitData.UnitSkillLevelLabel.gameObject.activeSelf == true)
			{
				UnitData.UnitSkillLevelLabel.gameObject.SetActive(false);
			}
			return;
		}

		if (UnitData.UnitSkillLevelLabel.gameObject.activeSelf == false)
		{
			UnitData.UnitSkillLevelLabel.gameObject.SetActive(true);
		}

		if (IsEvolutionPossible == false)
		{
			UnitData.UnitSkillLevelLabel.alpha = 1.0f;
		}
		else
		{
			UnitData.UnitSkillLevelLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			if (OptionUnitData.EvolutionSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.EvolutionSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			}
		}
	}

	/// <summary>
	/// Full rebuild of one icon after set-up. IsIgnoreButton is reset before SetUpOptionData so a
	/// flag from the previous unit shown by a reused icon is not kept.
	/// </summary>
	private void SettingUnitData()
	{
		IsIgnoreButton = false;

		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
		SetUpOptionData();

		// Both lists are refilled from scratch on each set-up; SettingButtonMessage then fills
		// UnitIconButtonDataList, which SettingIconButton applies at the end.
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();

		UIButtonMessage[] uiButtonMessageArray = UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>();
		ButtonMessageList.AddRange(uiButtonMessageArray);

		SettingUnitDataLabel();
		
		SettingUnitAssetBundle(OnLoadedIconCallback);
		SettingEquipmentIcon();
		// An undiscovered base unit is passed as true here, while owned and discovered ones pass
		// false.
		SettingLimitBreakIcon(IsBaseUnit && PictorialBookCollectionStatus == ECollectionStatus.Undiscovered);

		// Picks the press and click handler names for each UI type; the pictorial book clears the
		// press handler, and an undiscovered entry also gets an empty click handler.
		switch (DRUnitSelectUIUtility.UIType)
		{
		case DRUnitSelectUIUtility.UITypeID.PartyUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnUnitPartyAddButtonClick", UIButtonMessage.Trigger.OnClick);
			break;

		case DRUnitSelectUIUtility.UITypeID.BaseUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnOpenUnitMenuButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
			
		case DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnMultiUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
			
		case DRUnitSelectUIUtility.UITypeID.SaleUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnMultiUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
			break;

		case DRUnitSelectUIUtility.UITypeID.PossessionUnitList:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnOpenUnitMenuButtonClick", UIButtonMessage.Trigger.OnClick);
			break;

		case DRUnitSelectUIUtility.UITypeID.PictorialBook:
			SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
			if (PictorialBookCollectionStatus == ECollectionStatus.Undiscovered)
			{
				SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnClick);
			}
			else if (PictorialBookCollectionStatus == ECollectionStatus.Discovered)
			{
				SettingButtonMessage("OnPictorialBookButtonClick", UIButtonMessage.Trigger.OnClick);
			}
			else if (PictorialBookCollectionStatus == ECollectionStatus.Owned)
			{
				SettingButtonMessage("OnPictorialBookButtonClick", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				SettingButtonMessage("OnPictorialBookButtonClick", UIButtonMessage.Trigger.OnClick);
			}
			break;
		}

		SettingIconButton(UnitIconButtonDataList);
	}

	/// <summary>
	/// Icon texture loading. The manager's cached material is used first, and the async loader only
	/// runs when there is no cached texture.
	/// </summary>
	protected override void SettingUnitAssetBundle(System.Action callbackMethod = null)
	{
		//図鑑の未発見のユニットはアセットバンドルのURLリストにパスが登録されていない為その処理
		if (IsBaseUnit && PictorialBookCollectionStatus == ECollectionStatus.Undiscovered)
		{
			return;
		}

		Texture loadTexture = null;
		long unitID = (IsBaseUnit == true) ? PlayerUnitBaseData.ID : PlayerUnitData.ID;

		Material cacheUnitIconMaterial = UnitSelectManager.GetCacheUnitIconMaterial(unitID);
		loadTexture = (cacheUnitIconMaterial != null) ? cacheUnitIconMaterial.mainTexture : null;

		if (loadTexture != null)
		{
			UnitData.UnitIconTexture.mainTexture = loadTexture;
			return;
		}

		if (IsBaseUnit == true)
		{
			// The texture returned now is shown at once; when loading finishes,
			// OnLoadedIconCallback reads the manager cache again to replace it.
			UnitData.UnitIconTexture.mainTexture = DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexUnitFace, PlayerUnitBaseData, UnitSelectManager.GetCacheUnitIconMaterial(unitID), callbackMethod).mainTexture;
		}
		else
		{
			UnitData.UnitIconTexture.mainTexture = DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexUnitFace, PlayerUnitData.PlayerUnitBase, UnitSelectManager.GetCacheUnitIconMaterial(unitID), callbackMethod).mainTexture;
		}
	}

	/// <summary>
	/// Long-press handling, called every frame from Update.
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		//Confirmュニットを選択ユニットで表示する必要が無い為その処理
		if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PossessionUnitList
		 || DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook)
		{
			return;
		}

		// A drag cancels the press wait and timer, so scrolling the list never opens a detail
		// scene.
		if (IsDragging == true)
		{
			IsWaitStartButtonPress = false;
			WaitCounter = 0.0f;
			IsChangingScene = false;
			return;
		}

		// When the long press changes scene, the list state is flagged to be saved.
		if (UnitButtonKeepPress("UnitSelectScene") == true)
		{
			UnitSelectManager.UnitListDataSave = true;
		}
	}

	/// <summary>
	/// The data label is switched on before the level and option labels are written, so the first
	/// display does not depend on a tween event.
	/// </summary>
	private void SettingUnitDataLabel()
	{
		if (UnitData.UnitDataLabel.gameObject.activeSelf == false)
		{
			UnitData.UnitDataLabel.gameObject.SetActive(true);
		}

		SettingLevelLabel();
		SettingOptionDataLabel();
	}

	/// <summary>
	/// Sets the badges and then applies the rules of the current SelectType: what is shown, whether
	/// taps are ignored, and the icon colour. SetUpUnitData and RefreshUnitOptionData both call it.
	/// </summary>
	private void SetUpOptionData()
	{
		if (IsBaseUnit == false)
		{
			// Instances show the favourite badge from their data; base units always hide it.
			if (PlayerUnitData != null && OptionUnitData.FavoriteSprite.gameObject.activeSelf != PlayerUnitData.Favorite)
			{
				OptionUnitData.FavoriteSprite.gameObject.SetActive(PlayerUnitData.Favorite);
			}
		}
		else
		{
			if (OptionUnitData.FavoriteSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.FavoriteSprite.gameObject.SetActive(false);
			}
		}

		if (PlayerUnitData != null && OptionUnitData.NewSprite.gameObject.activeSelf != PlayerUnitData.IsNew)
		{
			OptionUnitData.NewSprite.gameObject.SetActive(PlayerUnitData.IsNew);
		}

		// Base units never show the new or evolution badges, whatever the instance branch above
		// set.
		if (IsBaseUnit == true)
		{
			OptionUnitData.NewSprite.gameObject.SetActive(false);
			OptionUnitData.EvolutionSprite.gameObject.SetActive(false);
		}

		// The icon texture is re-enabled here because the undiscovered pictorial case further down
		// turns it off.
		if (UnitData.UnitIconTexture.gameObject.activeSelf == false)
		{
			UnitData.UnitIconTexture.gameObject.SetActive(true);
		}

		switch (DRUnitSelectUIUtility.SelectType)
		{
		case DRUnitSelectUIUtility.SelectTypeID.SoloParty:
			// Sortie state is checked across all of the unit's parties; the focus variant looks
			// only at the party being edited.
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			IsNowFocusPartySortie = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => (data.ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID) && (data.SortieStatus.HasValue == true)) != null) : false;
			SetUpPartyOptionData();
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == false)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(true);
			}
			if (OptionUnitData.CostBackgroundObj.activeSelf == false)
			{
				OptionUnitData.CostBackgroundObj.SetActive(true);
			}
			// Party mode shows TotalCost, while support mode below shows Cost; both go through the
			// localized short cost format.
			OptionUnitData.CostLabel.text = (PlayerUnitData != null) ? string.Format(Localization.Get("Formation_Cost_Short"), PlayerUnitData.TotalCost.ToString()) : string.Empty;
			break;
			
		case DRUnitSelectUIUtility.SelectTypeID.SupportUnit:
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			IsNowFocusPartySortie = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => (data.ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID) && (data.SortieStatus.HasValue == true)) != null) : false;
			SetUpSupportUnitOptionData();
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == false)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(true);
			}
			if (OptionUnitData.CostBackgroundObj.activeSelf == false)
			{
				OptionUnitData.CostBackgroundObj.SetActive(true);
			}
			OptionUnitData.CostLabel.text = (PlayerUnitData != null) ? string.Format(Localization.Get("Formation_Cost_Short"), PlayerUnitData.Cost.ToString()) : string.Empty;
			break;
			
		// Equipment base: the set icon marks units already placed in a party. A tap is ignored for
		// sortie units, units with cost 0 or below, and support-type units.
		case DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase:
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			SwitchUnitSetIcon(CheckUnitAddedParty());
			// This assignment replaces the value CheckUnitAddedParty set, so membership only
			// affects the set icon and the colour it writes, which the next line then overwrites.
			IsIgnoreButton = (IsNowSortieUnit == true || ((PlayerUnitData != null) && (PlayerUnitData.Cost <= 0) || (PlayerUnitData != null) && (PlayerUnitData.PlayerUnitBase.PartyUnitType == EPartyUnitType.Support)));
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
			break;
			
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			SwitchUnitSetIcon(CheckUnitAddedParty());

			// Synthesis base ignores only sortie units and units with cost 0 or below; party
			// membership shows the set icon but does not block a tap.
			IsIgnoreButton = (IsNowSortieUnit == true || ((PlayerUnitData != null) && (PlayerUnitData.Cost <= 0)));
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
			break;
			
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
			IsNowSortieUnit = (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null);
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			// Material choices exclude units in any party, favourites and the EventSacrifice
			// class; here PlayerUnitData is used without a null check.
			IsIgnoreButton = (CheckUnitAddedParty() == true || (PlayerUnitData.Favorite == true) || PlayerUnitData.Class == EClass.EventSacrifice);
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
			break;
			
		case DRUnitSelectUIUtility.SelectTypeID.EvolutionBase:
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			SwitchUnitSetIcon(CheckUnitAddedParty());

			// Evolution base is ignored when there is no evolution table, an empty pattern list,
			// or a sortie. The null check comes first, so the Count read below is reached only
			// with a table.
			IsIgnoreButton = PlayerUnitData != null && PlayerUnitData.EvolutionTable == null;
			// Computed before the ignore checks finish, so the badge can show even on an ignored
			// icon.
			IsEvolutionPossible = CheckPossibleEvolution();
			if(IsIgnoreButton == false)
			{
				IsIgnoreButton = (PlayerUnitData != null && PlayerUnitData.EvolutionTable.EvolutionList.Count == 0);
			}
			if(IsIgnoreButton == false)
			{
				IsIgnoreButton = IsNowSortieUnit;
			}
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
			break;
			
		case DRUnitSelectUIUtility.SelectTypeID.EvolutionMaterial:
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}

			// Materials exclude units in a party and favourites; the loop then blocks units
			// already placed in another material slot.
			IsIgnoreButton = (CheckUnitAddedParty() == true || ((PlayerUnitData != null) && (PlayerUnitData.Favorite == true)));
			for (int i = 0; i < DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Count; ++i)
			{
				if (DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i] == null)
				{
					continue;
				}
				// The slot now being replaced does not count: with slots [A, null, B] and target
				// index 0, unit A may be chosen again, but unit B is blocked.
				if (i == DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitTargetIndex && PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i].ID)
				{
					continue;
				}
				if(PlayerUnitData.ID == DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i].ID)
				{
					IsIgnoreButton = true;
				}
			}
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
			break;
			
		case DRUnitSelectUIUtility.SelectTypeID.Sale:
			IsNowSortieUnit = (PlayerUnitData != null) ? (PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null) : false;
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			IsIgnoreButton = (CheckUnitAddedParty() == true || ((PlayerUnitData != null) && (PlayerUnitData.Favorite == true)));
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
			break;

		// The possession list never ignores a tap; only the filter result changes the icon colour.
		case DRUnitSelectUIUtility.SelectTypeID.Posession:
			if (UnitData.QuestionIconObj.activeSelf == true)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			SwitchUnitSetIcon(false);
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsFilterActive != true));
			break;

		case DRUnitSelectUIUtility.SelectTypeID.PictorialBook:
			if (OptionUnitData.CostLabel.gameObject.activeSelf == true)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf == true)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			
			SwitchUnitSetIcon(false);

			// Undiscovered shows the question icon and hides the texture; Discovered always uses
			// the inactive colour; Owned follows the filter.
			if (PictorialBookCollectionStatus == ECollectionStatus.Undiscovered)
			{
				if (UnitData.QuestionIconObj.activeSelf == false)
				{
					UnitData.QuestionIconObj.SetActive(true);
				}
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
				UnitData.UnitIconTexture.gameObject.SetActive(false);
			}
			else if (PictorialBookCollectionStatus == ECollectionStatus.Discovered)
			{
				if (UnitData.QuestionIconObj.activeSelf == true)
				{
					UnitData.QuestionIconObj.SetActive(false);
				}
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, true);
			}
			else if (PictorialBookCollectionStatus == ECollectionStatus.Owned)
			{
				if (UnitData.QuestionIconObj.activeSelf == true)
				{
					UnitData.QuestionIconObj.SetActive(false);
				}
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsFilterActive != true));
			}
			break;
		}
	}

	/// <summary>
	/// Party mode cost check against PartyCostMax for the party in focus. FocusPartyData.Order is
	/// 1-based, so Order 1 reads PartyUnitList[0] and SupportUnitDataList[0].
	/// </summary>
	private void SetUpPartyOptionData()
	{
		int sumCostNum = 0;
		bool isFormationPartyUnit = false;
		bool isFormationSupportUnit = false;
		bool isOverCost = false;
		
		DRDataParty nowDisplayPartyData = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData;
		int partyIndex = nowDisplayPartyData.Order - 1;
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; ++i)
		{
			if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i] == null)
			{
				continue;
			}
			// Party members add their TotalCost and support units add their Cost; a support unit
			// matching this instance marks it as already placed.
			sumCostNum += DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].TotalCost;
		}
		
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex].Count; ++i)
		{
			for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList.Count; ++j)
			{
				if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j] == null)
				{
					continue;
				}
				
				sumCostNum += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j].Cost;
				if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j].ID)
				{
					isFormationSupportUnit = true;
				}
			}
		}

		// When a party slot waits for a replacement, that slot's unit cost is removed because it
		// will leave the party.
		if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			DRSelectPartyUnitData placeUnitPartyUnitData = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>();
			if (placeUnitPartyUnitData != null)
			{
				DRDataPlayerUnitInstance placeUnitData = placeUnitPartyUnitData.GetPlayerData();
				if (placeUnitData != null)
				{
					sumCostNum -= placeUnitData.TotalCost;
				}
			}
		}

		int playerMaxCost = DRDataManager.Instance.UserManager.Player.PartyCostMax;
		playerMaxCost = DRDataManager.Instance.UserManager.Player.PartyCostMax;
		// The over-cost test needs room for this unit after the swap. With max 100, a party sum of
		// 90 and a replaced unit of 20, the room is 100 - 70 = 30, so a TotalCost of 35 is over
		// and 30 is not. The test runs only if the party list has at least one entry.
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; ++i)
		{
			if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
			{
				if (PlayerUnitData == null)
				{
					continue;
				}
				
				if (PlayerUnitData.TotalCost > (playerMaxCost - sumCostNum))
				{
					isOverCost = true;
				}
			}

			if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i] == null)
			{
				continue;
			}
			if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].ID)
			{
				isFormationPartyUnit = true;
			}
		}
		
		// A unit that is still the list choice after a reload gets its frame back and records it
		// in the manager.
		bool isTabUnitSelect = (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null) && (PlayerUnitData != null) && (PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList.ID);
		if (isTabUnitSelect == true)
		{
			SwitchUnitSelectFrame(isTabUnitSelect, isTabUnitSelect);
		}
		
		// Taps are blocked for units already in the party or its supports, units in a sortie of
		// the focused party, and units over cost. The set icon also shows sortie in any party, but
		// never while over cost.
		IsIgnoreButton = (isFormationPartyUnit == true || isFormationSupportUnit == true || IsNowFocusPartySortie == true || isOverCost == true);
		SwitchUnitSetIcon((isFormationPartyUnit == true || isFormationSupportUnit == true || IsNowSortieUnit == true) && (isOverCost != true));
		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
		
		if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf != isOverCost)
		{
			OptionUnitData.CostOverIconSprite.gameObject.SetActive(isOverCost);
		}
		
		// Over-cost units get a red tint on the cost label; all others use white.
		OptionUnitData.CostLabel.color = (isOverCost == true) ? new Color(1.0f, 0.31f, 0.31f) : Color.white;
	}

	/// <summary>
	/// Support mode cost check. The sum is every party member's TotalCost plus the supports' Cost
	/// except the one being replaced, plus this unit's Cost.
	/// </summary>
	private void SetUpSupportUnitOptionData()
	{
		int sumCostNum = 0;
		DRDataParty nowDisplayPartyData = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData;
		int partyIndex = nowDisplayPartyData.Order - 1;
		bool isFormationPartyUnit = false;
		
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; ++i)
		{
			if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i] == null)
			{
				continue;
			}
			
			sumCostNum += DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].TotalCost;
			
			if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].ID)
			{
				isFormationPartyUnit = true;
			}
		}

		// The support list is cached again when it has no entry for the focused party index,
		// before that index is read.
		if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count <= 0 || DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count - 1 < partyIndex)
		{
			DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		}
		
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex].Count; ++i)
		{
			for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList.Count; ++j)
			{
				if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j] == null)
				{
					continue;
				}
				
				if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j].ID)
				{
					isFormationPartyUnit = true;
				}

				//外していくユニットには加算しない
				if (DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData != null && DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j].ID)
				{
					continue;
				}
				
				sumCostNum += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][i].SupportUnitList[j].Cost;
			}
		}
		
		bool isFormationSupportUnit = false;
		bool isOverCost = false;
		IsIgnoreButton = false;

		// A unit already in the party or its supports shows the set icon and is ignored, but is
		// never marked over cost.
		if (isFormationPartyUnit == true)
		{
			isFormationSupportUnit = true;
			isOverCost = false;
			IsIgnoreButton = true;
		}

		//他ゲッターのコストとの演算
		sumCostNum += ((PlayerUnitData != null) ? PlayerUnitData.Cost : 0);
		
		if (isFormationPartyUnit == false)
		{
			if (sumCostNum > DRDataManager.Instance.UserManager.Player.PartyCostMax)
			{
				isFormationSupportUnit = false;
				isOverCost = true;
				IsIgnoreButton = true;
			}
		}

		SwitchUnitSetIcon(isFormationSupportUnit);
		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (IsIgnoreButton == true || IsFilterActive != true));
		OptionUnitData.CostOverIconSprite.gameObject.SetActive(isOverCost);
		// The tint uses the sum alone, so a unit already in the formation can still show red while
		// its over-cost badge stays hidden.
		OptionUnitData.CostLabel.color = ((sumCostNum > DRDataManager.Instance.UserManager.Player.PartyCostMax) ? new Color(1.0f, 0.31f, 0.31f) : Color.white);
	}
	
	/// <summary>
	/// Reports whether the unit sits in any party or support party. On true it also sets the set
	/// icon, the inactive colour and IsIgnoreButton; callers may overwrite these afterwards.
	/// </summary>
	private bool CheckUnitAddedParty()
	{
		if (PlayerUnitData == null || (PlayerUnitData.PartyList.Count <= 0 && PlayerUnitData.SupportUnitPartyList.Count <= 0))
		{
			SwitchUnitSetIcon(false);
			return false;
		}

		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, true);
		SwitchUnitSetIcon(true);
		IsIgnoreButton = true;
		return true;
	}

	/// <summary>
	/// Evolution is possible only at level cap and when at least one pattern can get each listed
	/// material from a different owned unit, not counting this unit itself.
	/// </summary>
	private bool CheckPossibleEvolution()
	{
		if(PlayerUnitData == null)
		{
			return false;
		}
		if(PlayerUnitData.EvolutionTable == null)
		{
			return false;
		}
		bool IsLevelLimit = PlayerUnitData.Level >= PlayerUnitData.LevelMax;
		bool IsCollectionMaterial = false;
		
		List<DRDataPlayerUnitInstance> allPlayerOwnedUnitInstanceDataList = new List<DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);
		List<DRDataPlayerUnitInstance> sameBaseUnitInstanceList = new List<DRDataPlayerUnitInstance>();
		for(int i = 0; i < PlayerUnitData.EvolutionTable.EvolutionList.Count; i++)
		{
			List<long> materialUnitIDList = new List<long>();
			materialUnitIDList.Clear();
			for(int j = 0; j < PlayerUnitData.EvolutionTable.EvolutionList[i].MaterialUnitList.Count; j++)
			{
				// Candidates are owned units of the material's base ID, not counting the unit
				// being evolved.
				sameBaseUnitInstanceList = allPlayerOwnedUnitInstanceDataList.FindAll(unit => 
				                                                                      unit.ID != PlayerUnitData.ID && unit.PlayerUnitBase.ID == PlayerUnitData.EvolutionTable.EvolutionList[i].MaterialUnitList[j].ID);
				if(sameBaseUnitInstanceList == null || sameBaseUnitInstanceList.Count <= 0)
				{
					continue;
				}
				bool IsAddedUnit = false;
				// Adds the first candidate not already counted. A pattern needing two of base X
				// finds x1 for the first entry and x2 for the second; if only x1 is owned, the
				// second entry adds nothing and the count stays at 1.
				sameBaseUnitInstanceList.ForEach(unit => 
				                                 {

					if(materialUnitIDList.Contains(unit.ID) == false)
					{
						if(IsAddedUnit == false)
						{
							//重複して素材としてカウントしないように調整
							materialUnitIDList.Add(unit.ID);
							IsAddedUnit = true;
						}
					}
				});
			}
			// A full count for any one pattern is enough, so the search stops there.
			if(materialUnitIDList.Count >= PlayerUnitData.EvolutionTable.EvolutionList[i].MaterialUnitList.Count)
			{
				IsCollectionMaterial = true;
				break;
			}
		}
		return (IsCollectionMaterial == true && IsLevelLimit == true);
	}
	
	//UpdateUnitDataTweenのUIのみ
	private void UpdateTween()
	{
		if (DRGlobalCalculateManager.Inst == null)
		{
			return;
		}

		if (OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf == true)
		{
			OptionUnitData.AlreadyEquipmentSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
		
		if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf == true)
		{
			OptionUnitData.CostOverIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
		
		if (OptionUnitData.NewSprite.gameObject.activeSelf == true)
		{
			OptionUnitData.NewSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value;
		}

		if (OptionUnitData.FavoriteSprite.gameObject.activeSelf == true)
		{
			OptionUnitData.FavoriteSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
	}

	//アルファ値などUI更新分
	private void UpdateUnitDataDisplay()
	{
		if (UnitSelectManager == null)
		{
			return;
		}

		UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
		UpdateTween();
	}

	/// <summary>
	/// Called when the async icon load ends. It shows the texture the manager has cached for this
	/// unit ID and marks the widget dirty so the change is drawn.
	/// </summary>
	private void OnLoadedIconCallback()
	{
		long unitID = (IsBaseUnit == true) ? PlayerUnitBaseData.ID : PlayerUnitData.ID;
		if (UnitData.UnitIconTexture == null)
		{
			return;
		}

		Material cacheUnitIconMaterial = UnitSelectManager.GetCacheUnitIconMaterial(unitID);
		if (cacheUnitIconMaterial == null)
		{
			return;
		}

		UnitData.UnitIconTexture.mainTexture = cacheUnitIconMaterial.mainTexture;
		UnitData.UnitIconTexture.SetDirty();
	}

	/// <summary>
	/// Swaps the waiting list unit into the party panel that matches the focused party ID, passing
	/// the player data of the chosen party slot. The selection is stored by
	/// OnUnitPartyAddButtonClick before this runs.
	/// </summary>
	private void ChangePartyUnit()
	{
		List<DRSelectPartyListData> partyListDataList = new List<DRSelectPartyListData>();

		if (UnitSelectManager != null)
		{
			// Party panels are gathered from the solo party banner's children; with no manager,
			// the list stays empty and nothing changes.
			partyListDataList.AddRange(UnitSelectManager.SelectedUnitDataBanner.SoloPartyBanner.PartyListObj.GetComponentsInChildren<DRSelectPartyListData>());
		}

		for (int i = 0; i < partyListDataList.Count; ++i)
		{
			if (partyListDataList[i].GetSoloPartyData().ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID)
			{
				partyListDataList[i].ChangePartyUnit(DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData());
			}
		}
	}
	#endregion
}
