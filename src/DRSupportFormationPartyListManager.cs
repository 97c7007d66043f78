/*
 * Runs the support-unit formation screen: a horizontally wrapped list of party cards, plus a panel
 * that switches between Detail and Formation modes with an animated background height.
 * OnStartScene picks the mode from the previous scene and caches party data, builds the list,
 * draws the focused party and then sets IsInitialized. After that, Update refreshes the page,
 * toggles card visibility and reacts whenever the focused party changes. Support assignments live
 * in DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList, indexed by party, then member
 * slot, then support slot. The button handlers change that data and then redraw the cards, the
 * cost label and, in Formation mode, the detail panel. Each mode change turns on an input mask,
 * which FinishedBackgroundTweenScale turns off again.
 */
using System;
using System.Collections.Generic;
using DRData;

public class DRSupportFormationPartyListManager : DRSelectPartyListManagerBase
{
    [UnityEngine.SerializeField]
	private UILabel RefCostValueLabel;
    [UnityEngine.SerializeField]
	private UILabel RefSwitchButtonLabel;
    [UnityEngine.SerializeField]
	private UISprite RefBackgroundBackground;
	/// <summary>
	/// StartBackgroundTweenScale sets this tween's from and to heights before each mode change.
	/// </summary>
	public TweenHeight RefBackgroundTweenHeight;
    [UnityEngine.SerializeField]
	private UnityEngine.GameObject RefSupportUnitDetailDataObj;
    [UnityEngine.SerializeField]
	private UnityEngine.GameObject RefInputMaskObj;
    [UnityEngine.SerializeField]
	private UnityEngine.GameObject RefSupportDissolveButtonObj;
    [UnityEngine.SerializeField]
	private UnityEngine.GameObject RefAutoSupportFormationButtonObj;
    [UnityEngine.SerializeField]
	private DRSceneChange RefSceneChange;
    [UnityEngine.SerializeField]
	private List<DRSupportUnitDetailData> RefSupportUnitDetailDataList = new List<DRSupportUnitDetailData>();
    [UnityEngine.SerializeField]
	private List<DRSupportFormationPartyListData> RefPartyList = new List<DRSupportFormationPartyListData>();
	/// <summary>
	/// In Detail mode the background is 637 high and the support detail panel and correction
	/// widgets are hidden. In Formation mode the background is 184 high and both are shown.
	/// </summary>
	private DRSupportFormationPartyListManager.ModeTypeID NowModeTypeID;
	private int DetailModeBackgroundSize = 637;
	private int FormationModeBackgroundSize = 184;
	/// <summary>
	/// Member slot of the focused party whose support units the detail panel shows. It is reset to
	/// 0 on mode switches and when the focus moves in Formation mode.
	/// </summary>
	private int LastSelectUnitIndex;
	/// <summary>
	/// Keeps Update idle until OnStartScene has finished building the list. OnFinishScene clears it
	/// again.
	/// </summary>
	private bool IsInitialized;
	/// <summary>
	/// Back target handed to the unit select screen when the back button leads to UnitSelectScene.
	/// </summary>
	private string PreviousSceneName = string.Empty;
	
	/// <summary>
	/// The order matters: page UI first, then card visibility, then the focus-change handling in
	/// UpdatePartyData, which does nothing unless the focus moved since the last frame.
	/// </summary>
	private void Update()
	{
		if( !IsInitialized ) return;
		this.RefreshPageUI();
		this.CheckDisplayableParty();
		this.UpdatePartyData();
	}
	
	private void OnStartScene()
	{
		// Returning from UnitDetailScene keeps the mode and slot that were in use before.
		// Returning from a support-unit pick in UnitSelectScene reopens Formation on the retained
		// slot. Any other origin starts in Detail at slot 0.
		if( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" )
		{
			if( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitSelectScene" && DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.SupportUnit )
			{
				this.NowModeTypeID = DRSupportFormationPartyListManager.ModeTypeID.Formation;
			}
			else
			{
				this.NowModeTypeID = DRSupportFormationPartyListManager.ModeTypeID.Detail;
				this.LastSelectUnitIndex = 0;
			}
		}
		
		// The back target is replaced only when arriving from outside this flow, or from
		// UnitSelectScene with a non-support select type. Returns from the detail, unit select or
		// equipment sub-screens keep the earlier target.
		if( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" && DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitSelectScene" && DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "EquipmentSelectScene" ||
		    DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitSelectScene" && DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.SupportUnit )
		{
			this.PreviousSceneName = DRUnitSelectUIUtility.PreviousSceneName;
			this.RefSceneChange.NextSceneName = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName;
		}
		
		this.SettingSwitchButtonName();
		bool isFormationMode = false;
		switch( this.NowModeTypeID )
		{
		case DRSupportFormationPartyListManager.ModeTypeID.Detail:
			// The height is set at once, and StartBackgroundTweenScale then replays the animation
			// from the other mode's height to this one.
			this.RefBackgroundBackground.height = this.DetailModeBackgroundSize;
			isFormationMode = false;
			break;
			
		case DRSupportFormationPartyListManager.ModeTypeID.Formation:
			this.RefBackgroundBackground.height = this.FormationModeBackgroundSize;
			isFormationMode = true;
			break;
		}
		
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		this.StartBackgroundTweenScale();
		this.SwitchSupportUnitDetailData( isFormationMode );
		this.SwitchCorrectionData( isFormationMode );
		// SettingPartyData returns the focused party's index. That index is used for
		// PartyOrderedList and for the first level of SupportUnitDataList below.
		int partyDataIndex = this.SettingPartyData( DRSelectPartyListManagerBase.PartyListTypeID.SupportFormation, null, this, null );
		this.InitializeListData();
		// Resets the clip offset and the x of the clip region, keeping y, z and w, so the list
		// starts at its origin before RepositionPartyList scrolls it to the focused party.
		this.RefScrollListData.ListScrollView.panel.clipOffset = UnityEngine.Vector2.zero;
		this.RefScrollListData.ListScrollView.panel.baseClipRegion = new UnityEngine.Vector4(0f, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.PartyOrderedList[partyDataIndex];
		// Collects every non-null support unit across all member slots for the cost total. For
		// example, five slots with one filled support slot each give five units.
		List<DRDataPlayerUnitInstance> supportUnitList = new List<DRDataPlayerUnitInstance>();
		for( int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyDataIndex].Count; i++ )
		{
			supportUnitList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyDataIndex][i].SupportUnitList.FindAll( (DRDataPlayerUnitInstance unit) => {
				return unit != null;
			} ) );
		}
		
		this.RefreshPartyCost( this.PartyOrderedList[partyDataIndex].PlayerUnitList, supportUnitList );
		this.RepositionPartyList( partyDataIndex );
		this.RefreshSupportUnitDetailData( this.LastSelectUnitIndex );
		this.RefreshSupportFormationPartyData();
		this.RefreshFormationButtons( partyDataIndex );
		this.SetArrowButtonMove();
		// Set last, so Update never runs on a half-built screen.
		this.IsInitialized = true;
	}
	
	private void OnFinishScene()
	{
		this.IsInitialized = false;
	}
	
	/// <summary>
	/// The label names the mode the button will switch to next. Entering Formation shows the detail
	/// panel at once. Leaving Formation refreshes the card support lists and hides the correction
	/// widgets at once, and FinishedBackgroundTweenScale hides the detail panel after the tween.
	/// </summary>
	public void OnSwitchButtonClick()
	{
		switch( this.NowModeTypeID )
		{
		case DRSupportFormationPartyListManager.ModeTypeID.Detail:
			this.RefSwitchButtonLabel.text = Localization.Get( "Common_List" );
			this.NowModeTypeID = DRSupportFormationPartyListManager.ModeTypeID.Formation;
			this.SwitchSupportUnitDetailData( true );
			break;
			
		case DRSupportFormationPartyListManager.ModeTypeID.Formation:
			this.RefSwitchButtonLabel.text = Localization.Get( "Formation_Support_Mode_Formation" );
			this.NowModeTypeID = DRSupportFormationPartyListManager.ModeTypeID.Detail;
			this.RefreshSupportUnitsData();
			this.SwitchCorrectionData( false );
			break;
		}
		
		this.StartBackgroundTweenScale();
		this.LastSelectUnitIndex = 0;
		this.RefreshSupportUnitDetailData( this.LastSelectUnitIndex );
		this.RefreshSupportFormationPartyData();
	}
	
	public void OnSupportDissolveButtonClick()
	{
		// The back key maps to Button2. OnSupportDissolvePopUpButtonClick receives the pressed
		// button.
		var settings = DRPopUpUtility.CreateYesNoPopupNotAdd( Localization.Get( "Formation_Party_Support_Dissolve_Title" ), Localization.Get( "Formation_Party_Support_Dissolve_Description" ), new DRCommonPopUpFrameBase.OnClickDelegateType( OnSupportDissolvePopUpButtonClick ), null, DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );
		settings.MessageSize = 24f;
		DRPopUpUtility.Add( settings );
	}
	
	public void OnAutoSupportFormationButtonClick()
	{
		// StartAutoFormation takes the party as a 1-based number, hence LastFocusPartyListID + 1.
		List<DRData.DRDataPlayerUnitInstance> partyUnitList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[LastFocusPartyListID];
		DRSupportUnitUtility.StartAutoFormation( LastFocusPartyListID + 1, partyUnitList );
		// The running cost starts as the sum of TotalCost over non-null party members.
		var totalCost = 0;
		for( int i = 0; i < partyUnitList.Count; i++ )
		{
			if( partyUnitList[i] == null )
			{
				continue;
			}
			
			totalCost += partyUnitList[i].TotalCost;
		}
		
		// Fills the focused party column by column across support slot indexes 0, 1 and 2. Each
		// member i with that slot released gets GetAutoSelectUnitData(i, totalCost), and the
		// pick's Cost is added so later picks see the new total. For example, members totalling 40
		// plus a first pick of cost 5 make the next call receive 45. Unreleased slots keep their
		// current unit.
		int index = 0;
		do
		{
			for( int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID].Count; i++ )
			{
				if( !DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][i].IsReleaseSlotList[index] )
				{
					continue;
				}
				
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][i].SupportUnitList[index] = DRSupportUnitUtility.GetAutoSelectUnitData( i, totalCost );
				totalCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][i].SupportUnitList[index] != null ? DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][i].SupportUnitList[index].Cost : 0;
			}
			
			index++;
		}
		while( index < 3 );
		
		// Redraws the card support lists and the cost label, and redraws the detail panel only if
		// it is visible in Formation mode.
		this.RefreshSupportUnitsData();
		this.RefreshPartyCost();
		if( this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Formation )
		{
			this.RefreshSupportUnitDetailData( this.LastSelectUnitIndex );
			this.RefreshSupportFormationPartyData();
		}
	}
	
	public void OnSelectSupportPartyUnit( int selectUnitIndex )
	{
		// Tapping the slot that is already selected in Formation mode behaves like the switch
		// button, which returns to Detail and resets the slot to 0. From Detail, the tapped slot
		// is kept rather than reset.
		if( this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Formation && this.LastSelectUnitIndex == selectUnitIndex ) { this.OnSwitchButtonClick(); return; }
		this.LastSelectUnitIndex = selectUnitIndex;
		switch( this.NowModeTypeID )
		{
		case DRSupportFormationPartyListManager.ModeTypeID.Detail:
			this.RefSwitchButtonLabel.text = Localization.Get( "Common_List" );
			this.NowModeTypeID = DRSupportFormationPartyListManager.ModeTypeID.Formation;
			this.SwitchSupportUnitDetailData( true );
			this.StartBackgroundTweenScale();
			break;
			
		case DRSupportFormationPartyListManager.ModeTypeID.Formation:
			break;
		}
		
		this.RefreshSupportUnitDetailData( this.LastSelectUnitIndex );
		this.RefreshSupportFormationPartyData();
	}
	
	/// <summary>
	/// Overload that gathers the focused party's non-null support units and passes them to the
	/// private cost overload.
	/// </summary>
	public void RefreshPartyCost()
	{
		List<DRDataPlayerUnitInstance> supportSetUnitList = new List<DRDataPlayerUnitInstance>();
		for( int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID].Count; i++ )
		{
			supportSetUnitList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][i].SupportUnitList.FindAll( (DRDataPlayerUnitInstance unit) => {
				return unit != null;
			} ) );
		}
		
		this.RefreshPartyCost( this.PartyOrderedList[this.NowFocusPartyListID].PlayerUnitList, supportSetUnitList );
	}
	
	public void RefreshSupportUnitDetailData( int selectPartyUnitIndex )
	{
		// A negative focus index means no party is focused yet.
		if( this.NowFocusPartyListID < 0 )
		{
			return;
		}
		
		DRTemporaryGameData.SupportUnitData.NowSelectPartyUnitListIndex = selectPartyUnitIndex;
		bool isEmptyParty = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[this.NowFocusPartyListID][selectPartyUnitIndex] == null;
		List<DRDataPlayerUnitInstance> supportUnitList = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].SupportUnitList;
        // The flat correction starts at 1.0, which is this decimal with value 10 and scale 1. The
        // percent correction starts at 0.
        decimal totalUnitPowerCorrection = new decimal(10, 0, 0, false, 1);
		decimal totalUnitPowerCorrectionPercent = new decimal(0);
		// Walks the detail widgets, so the slot's support, rank and release lists must have at
		// least as many entries as there are widgets. Every widget is configured, including empty
		// ones, and isEmptyParty marks a missing party member in this slot.
		for( int i = 0; i < this.RefSupportUnitDetailDataList.Count; i++ )
		{
			int releaseRank = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].ReleaseRankList[i];
			bool isReleaseSlot = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].IsReleaseSlotList[i];
			this.RefSupportUnitDetailDataList[i].SetUpUnitData( supportUnitList[i], this.SlideFadeUIData, this, selectPartyUnitIndex, i, releaseRank, isReleaseSlot, isEmptyParty );
			if( supportUnitList[i] == null )
			{
				continue;
			}
			
			// Only filled support slots add their level and skill-level corrections. For example,
			// units giving 0.1+0.05 and 0.2+0 raise the flat total to 1.35.
			totalUnitPowerCorrection += (decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].SupportUnitList[i].SupportUnitLevelCorrection + (decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].SupportUnitList[i].SupportUnitSkillLevelCorrection;
			totalUnitPowerCorrectionPercent += (decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].SupportUnitList[i].SupportUnitLevelCorrectionPercent + (decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][selectPartyUnitIndex].SupportUnitList[i].SupportUnitSkillLevelCorrectionPercent;
		}
		
		DRSupportFormationPartyListData partyListData = this.RefPartyList.Find( (DRSupportFormationPartyListData data) => {
			return data.GetPartyIndex() == this.NowFocusPartyListID;
		} );
		
		if( partyListData != null )
		{
			// Only the card showing the focused party receives the totals, with the percent
			// converted to float.
			partyListData.CalculateUnitCorrection( totalUnitPowerCorrection, (float)totalUnitPowerCorrectionPercent, selectPartyUnitIndex );
		}
	}
	
	public void RefreshSetSupportUnitNumData()
	{
		for( int i = 0; i < this.RefPartyList.Count; i++ )
		{
			this.RefPartyList[i].RefreshSetSupportUnitNumData();
		}
	}
	
	public DRSupportFormationPartyListManager.ModeTypeID GetModeTypeID()
	{
		return this.NowModeTypeID;
	}
	
	public int GetNowFocusPartyListID()
	{
		return this.NowFocusPartyListID;
	}
	
	public void OnBackButtonClick()
	{
		// HomeScene and QuestSortieConfirmationScene use the short DarkFade, and every other
		// target uses DarkFadeLong.
		this.RefSceneChange.FadeType = ( this.RefSceneChange.NextSceneName == "HomeScene" || this.RefSceneChange.NextSceneName == "QuestSortieConfirmationScene" ) ? DRFadeManager.FadeType.DarkFade : DRFadeManager.FadeType.DarkFadeLong;
		if( this.RefSceneChange.NextSceneName == "UnitSelectScene" )
		{
			// With no back target captured, the unit select screen falls back to
			// FormationTopScene.
			if( this.PreviousSceneName == string.Empty )
			{
				this.PreviousSceneName = "FormationTopScene";
			}
			
			DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.PartyUnitSelect, DRUnitSelectUIUtility.SelectTypeID.SoloParty, this.PreviousSceneName, "Formation_UnitSelect_Deck" );
		}
		
		this.RefSceneChange.OnFlagCheckSceneChange();
	}

    public override void OnLeftButtonClick()
    {
        // Ignored while the list is being dragged, so that centering does not fight the drag.
        if (RefScrollListData.ListScrollView.isDragging)
        {
            return;
        }

        var centeredIndex = RefPartyList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRSupportFormationPartyListData>());

        // Steps to the previous card and wraps from the first to the last. If the centered object
        // has no card in RefPartyList, IndexOf gives -1, the index becomes -2 and it wraps to the
        // last card.
        var index = centeredIndex - 1;
        if (index < 0)
        {
            index = RefPartyList.Count - 1;
        }

        RefUICenterOfChild.CenterOn(RefPartyList[index].transform);
    }

    public override void OnRightButtonClick()
    {
        if (RefScrollListData.ListScrollView.isDragging)
        {
            return;
        }

        var centeredIndex = RefPartyList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRSupportFormationPartyListData>());

        // Steps to the next card and wraps from the last to the first. An unmatched centered
        // object (-1) leads to index 0.
        var index = centeredIndex + 1;
        if (index >= RefPartyList.Count)
        {
            index = 0;
        }

        RefUICenterOfChild.CenterOn(RefPartyList[index].transform);
    }

	
	/// <summary>
	/// Runs the deferred hide of the detail panel in Detail mode, sets the correction widgets for
	/// the current mode and releases the input mask set by StartBackgroundTweenScale.
	/// </summary>
	public void FinishedBackgroundTweenScale()
	{
		if( this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Detail )
		{
			this.SwitchSupportUnitDetailData( false );
		}
		
		this.SwitchCorrectionData( this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Formation );
		this.RefInputMaskObj.SetActive( false );
	}

    protected override void InitializeListData()
    {
        float setPosition = 0f;
        // Lays the cards side by side at itemSize spacing and deactivates those beyond the party
        // count. For example, an itemSize of 600 places four cards at 0, 600, 1200 and 1800.
        for( int i = 0; i < this.RefPartyList.Count; i++ )
        {
            bool isActive = i <= this.PartyOrderedList.Count - 1;
            this.RefPartyList[i].gameObject.transform.localPosition = new UnityEngine.Vector3( setPosition, 0f, 0f );
            this.RefPartyList[i].gameObject.SetActive( isActive );
            setPosition += this.RefScrollListData.WrapContent.itemSize;
        }

        // The wrap content is set up only when at least one party exists.
        if( this.PartyOrderedList.Count > 0 )
        {
            this.RefScrollListData.RefreshList( DRScrollListData.ListType.Horizontal, this.PartyOrderedList.Count, new UIWrapContent.OnInitializeItem( this.OnPartyElementVisible ), true );
        }

    }
	
	protected override void OnPartyElementVisible( UnityEngine.GameObject elementObject, int wrapIndex, int realIndex )
	{
		// The wrap content can report negative real indexes, so the absolute value is used.
		// Objects without a card component or past the last party are left unchanged.
		realIndex = UnityEngine.Mathf.Abs( realIndex );
		DRSupportFormationPartyListData supportFormationPartyData = elementObject.GetComponent<DRSupportFormationPartyListData>();
		if( supportFormationPartyData == null )
		{
			return;
		}
		
		if( realIndex > this.PartyOrderedList.Count - 1 )
		{
			return;
		}
		
		supportFormationPartyData.SettingSupportFormationPartyData( this.PartyOrderedList[realIndex], this.SlideFadeUIData, this, realIndex );
	}
	
	private void UpdatePartyData()
	{
		if( this.NowFocusPartyListID == this.LastFocusPartyListID )
		{
			return;
		}
		
		if( this.RefPartyList.Count <= 0 )
		{
			return;
		}
		
		if( this.PartyOrderedList.Count <= 0 )
		{
			return;
		}
		
		// The focus is recorded before the card lookup. If no card matches, this stays skipped
		// until the focus changes again.
		this.LastFocusPartyListID = this.NowFocusPartyListID;
		DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex = this.NowFocusPartyListID;
		DRSupportFormationPartyListData partyListData = this.RefPartyList.Find( (DRSupportFormationPartyListData data) => {
			return data.GetPartyIndex() == this.LastFocusPartyListID;
		} );
		
		if( partyListData == null )
		{
			return;
		}
		
		List<DRDataPlayerUnitInstance> supportUnitList = new List<DRDataPlayerUnitInstance>();
		for( int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID].Count; i++ )
		{
			supportUnitList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][i].SupportUnitList.FindAll( (DRDataPlayerUnitInstance unit) => {
				return unit != null;
			} ) );
		}
		
		this.RefreshPartyCost( partyListData.GetPartyData().PlayerUnitList, supportUnitList );
		this.RefreshFormationButtons( this.LastFocusPartyListID );
		// Each new focus in Formation mode starts the detail panel at member slot 0.
		if( this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Formation )
		{
			this.LastSelectUnitIndex = 0;
			this.RefreshSupportUnitDetailData( this.LastSelectUnitIndex );
			this.RefreshSupportFormationPartyData();
		}
		
		this.SetArrowButtonMove();
		// FocusPartyData is reassigned only when the party ID actually differs.
		if( partyListData.GetPartyData().ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID )
		{
			return;
		}
		
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = partyListData.GetPartyData();
	}

    protected override void CheckDisplayableParty()
    {
        base.CheckDisplayableParty();
        // A missing parent tween counts as stopped. Otherwise both slide tweens must be disabled
        // and at x 0.
        bool isParentSlideStopped = this.RefParentSlideMoveTweenPosition != null ? !this.RefParentSlideMoveTweenPosition.enabled && this.ParentSlideMoveObjTransform.localPosition.x == 0f : true;
		bool isSlideStopped = !this.RefSlideMoveTweenPosition.enabled && this.SlideMoveObjTransform.localPosition.x == 0f;
        for (int i = 0; i < this.RefPartyList.Count; i++ )
        {
            // The centered card is always visible, and the other cards appear only while no slide
            // is moving. SetActive is called only when the state changes.
            bool isActive = this.RefUICenterOfChild.centeredObject == RefPartyList[i].gameObject || isParentSlideStopped && isSlideStopped == true;
            if (RefPartyList[i].gameObject.activeSelf != isActive)
            {
                RefPartyList[i].gameObject.SetActive(isActive);
            }
        }
    }

	
	private void SettingSwitchButtonName()
	{
		switch( this.NowModeTypeID )
		{
		case DRSupportFormationPartyListManager.ModeTypeID.Detail:
			this.RefSwitchButtonLabel.text = Localization.Get( "Formation_Support_Mode_Formation" );
			break;
			
		case DRSupportFormationPartyListManager.ModeTypeID.Formation:
			this.RefSwitchButtonLabel.text = Localization.Get( "Common_List" );
			break;
		}
	}
	
	/// <summary>
	/// This object holds the support unit detail widgets shown in Formation mode.
	/// </summary>
	private void SwitchSupportUnitDetailData( bool isEnable )
	{
		this.RefSupportUnitDetailDataObj.SetActive( isEnable );
	}
	
	private void SwitchCorrectionData( bool isEnable )
	{
		for( int i = 0; i < this.RefPartyList.Count; i++ )
		{
			// Shows or hides the correction widget on every card through alpha, leaving the
			// objects active.
			this.RefPartyList[i].RefUnitCorrectionDataWidget.alpha = ( isEnable ? 1f : 0f );
		}
	}
	
	private void RefreshPartyCost( List<DRDataPlayerUnitInstance> partyUnitDataList, List<DRDataPlayerUnitInstance> supportUnitDataList )
	{
		var totalCost = this.CalculatePartyCost( partyUnitDataList, supportUnitDataList );
        // Shows the total of the party members and the given support units against the player's
        // PartyCostMax.
        this.RefCostValueLabel.text = Localization.Format( "Formation_TotalCost_Small_Value", new object[]
		{
			DRCommonUIUtility.GetTotalCostAndMaxCostString( totalCost, DRDataManager.Instance.UserManager.Player.PartyCostMax)
		} );
	}
	
	/// <summary>
	/// Used after support assignments change, so every card rebuilds its support list and count.
	/// </summary>
	private void RefreshSupportUnitsData()
	{
		for( int i = 0; i < this.RefPartyList.Count; i++ )
		{
			this.RefPartyList[i].RefreshSupportUnitList();
			this.RefPartyList[i].RefreshSetSupportUnitNumData();
		}
	}
	
	private void RefreshSupportFormationPartyData()
	{
		for( int i = 0; i < this.RefPartyList.Count; i++ )
		{
			// The selection frame appears only on the focused card, and only in Formation mode, at
			// LastSelectUnitIndex.
			this.RefPartyList[i].RefreshSupportPartyUnitSelectFrame( this.RefPartyList[i].GetPartyIndex() == this.NowFocusPartyListID && this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Formation, this.LastSelectUnitIndex );
		}
	}
	
	private void RefreshFormationButtons( int partyIndex )
	{
		DRSupportFormationPartyListData partyListData = this.RefPartyList.Find( data => data.GetPartyIndex() == partyIndex );
		if( partyListData == null )
		{
			return;
		}
		
		// True when any member slot of the party is null. Both buttons then receive this flag and
		// its negation.
		bool hasEmptySlot =
			!( partyListData.GetPartyData().PlayerUnitList.TrueForAll( (DRDataPlayerUnitInstance data) => { return data != null; } ) == true );
		DRCommonUIUtility.ChangeButtonGrayOut( hasEmptySlot, !hasEmptySlot, this.RefSupportDissolveButtonObj );
		DRCommonUIUtility.ChangeButtonGrayOut( hasEmptySlot, !hasEmptySlot, this.RefAutoSupportFormationButtonObj );
	}
	
	private void StartBackgroundTweenScale()
	{
		switch( this.NowModeTypeID )
		{
		case DRSupportFormationPartyListManager.ModeTypeID.Detail:
			this.RefBackgroundTweenHeight.from = this.FormationModeBackgroundSize;
			this.RefBackgroundTweenHeight.to = this.DetailModeBackgroundSize;
			break;
			
		case DRSupportFormationPartyListManager.ModeTypeID.Formation:
			this.RefBackgroundTweenHeight.from = this.DetailModeBackgroundSize;
			this.RefBackgroundTweenHeight.to = this.FormationModeBackgroundSize;
			break;
		}
		
		// Play followed by ResetToBeginning restarts the animation from the from height even if a
		// previous run was unfinished. The input mask blocks taps until
		// FinishedBackgroundTweenScale.
		this.RefBackgroundTweenHeight.Play( true );
		this.RefBackgroundTweenHeight.ResetToBeginning();
		this.RefBackgroundTweenHeight.enabled = true;
		this.RefInputMaskObj.SetActive( true );
	}
	
	private void OnSupportDissolvePopUpButtonClick( DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// Any button other than Button1 just closes the popup.
		if( buttonType != DRCommonPopUpUIBase.EButtonType.Button1 )
		{
			popupFrame.Close();
			return;
		}
		
		// Clears every released support slot of every member in the focused party. Locked slots
		// keep their value.
		for( int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; i++ )
		{
			for( int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][i].SupportUnitList.Count; j++ )
			{
				if( !DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][i].IsReleaseSlotList[j] )
				{
					continue;
				}
				
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][i].SupportUnitList[j] = null;
			}
		}
		
		this.RefreshSupportUnitsData();
		this.RefreshPartyCost();
		if( this.NowModeTypeID == DRSupportFormationPartyListManager.ModeTypeID.Formation )
		{
			this.RefreshSupportUnitDetailData( this.LastSelectUnitIndex );
			this.RefreshSupportFormationPartyData();
		}
		
		popupFrame.Close();
	}
	
	/// <summary>
	/// Panel modes for the screen. OnSwitchButtonClick toggles between the two values.
	/// </summary>
	public enum ModeTypeID
	{
		Detail,
		Formation
	}
}
