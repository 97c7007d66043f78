/*
 * Tutorial steps for the unit select screen. Each public entry point calls SelectUnit with a fixed
 * group, index and action. SelectUnit makes deco objects from the unit's OptionData and
 * SelectUnitIcon children and places them over the unit. It makes the icon the focus object of the
 * first conversation entry, gives it a collider, and queues the unit's click handler to run when
 * that entry ends. Update keeps the NEW and SET icon copies pulsing in step with shared global
 * alpha tweens.
 */
using UnityEngine;

public class DRUnitSelectTutorial : DRTutorialStarter 
{
	#region Member
	public DRUnitSelectUIManager RefUnitManager;
	public GameObject RefPartyListObj;
	/// <summary>
	/// Set by SelectUnit and cleared by OnStartScene, so Update changes nothing until a unit has
	/// been selected.
	/// </summary>
	private UISprite RefNewIcon;
	private UISprite RefSetIcon;
	private UISprite RefEvolutionIcon;
	private UILabel RefSkillLevelLabel;
	#endregion Member
	public override void OnStartScene()
	{
		base.OnStartScene();
		RefNewIcon = null;
		RefSetIcon = null;
		RefEvolutionIcon = null;
		RefSkillLevelLabel = null;
	}
	// Update is called once per frame
	void Update () 
	{
		// Unity's implicit bool check also skips sprites that have been destroyed.
		if(RefNewIcon)
		{
			RefNewIcon.alpha = DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value;
		}

		if(RefSetIcon)
		{
			RefSetIcon.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
	}

	private enum SelectType
	{
		Select,
		MultiSelect,
		OpenMenu,
	}

	public void OpenMenuUnit0()
	{
		SelectUnit(0,0,SelectType.OpenMenu);
	}
	public void OpenMenuUnit5()
	{
		SelectUnit(0,4,SelectType.OpenMenu);
	}
	public void OpenMenuUnit6()
	{
		SelectUnit(1,1,SelectType.OpenMenu);
	}
	public void OpenMenuUnit8()
	{
		SelectUnit(1,2,SelectType.OpenMenu);
	}
	public void SelectUnit0()
	{
		SelectUnit(0,0,SelectType.Select);
	}
	public void SelectUnit5()
	{
		SelectUnit(1,0,SelectType.Select);
	}
	public void MultiSelectSelectUnit1()
	{
		SelectUnit(0,0,SelectType.MultiSelect);
	}
	public void MultiSelectSelectUnit2()
	{
		SelectUnit(0,1,SelectType.MultiSelect);
	}
	public void MultiSelectSelectUnit3()
	{
		SelectUnit(0,2,SelectType.MultiSelect);
	}
	public void MultiSelectSelectUnit4()
	{
		SelectUnit(0,3,SelectType.MultiSelect);
	}
	public void MultiSelectSelectUnit5()
	{
		SelectUnit(0,4,SelectType.MultiSelect);
	}
	public void MultiSelectSelectUnit8()
	{
		SelectUnit(1,2,SelectType.MultiSelect);
	}

	/// <summary>
	/// Only entry 0 of the current tutorial conversation is modified. Each call adds another event
	/// to its CallEvents, so calling this twice for one conversation queues both.
	/// </summary>
	private void SelectUnit(int GroupIndex , int Index , SelectType Type)
	{
		DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		GameObject unitObj = RefUnitManager.GetUnitData(GroupIndex,Index);
		GameObject optionDataObj = DRTutorialUtility.CreateSpawnDecoObj(unitObj.transform.FindChild("OptionData").gameObject);
		GameObject unitIconObj = DRTutorialUtility.CreateSpawnDecoObj(unitObj.transform.FindChild("SelectUnitIcon").gameObject);
		RefNewIcon = optionDataObj.transform.FindChild("NewIcon").gameObject.GetComponent<UISprite>();
		RefSetIcon = optionDataObj.transform.FindChild("SetIcon").gameObject.GetComponent<UISprite>();
		RefEvolutionIcon = optionDataObj.transform.FindChild("EvolutionIcon").gameObject.GetComponent<UISprite>();
		RefSkillLevelLabel = unitIconObj.transform.FindChild("UnitSkillLevelLabel").gameObject.GetComponent<UILabel>();

		// In evolution-base mode the copy shows the evolution icon at full alpha and hides the
		// skill level label.
		if(DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.EvolutionBase)
		{
			if(RefEvolutionIcon != null)
			{
				RefEvolutionIcon.gameObject.SetActive(true);
				RefEvolutionIcon.alpha = 1;
			}

			if(RefSkillLevelLabel != null)
			{
				RefSkillLevelLabel.alpha = 0;
			}
		}

		optionDataObj.transform.localPosition = unitObj.transform.localPosition;
		unitIconObj.transform.localPosition = unitObj.transform.localPosition;

		float depth = -10f;
		// The copies start at the unit's local position. The value named depth shifts x by -10, y
		// rises by 203 (208 on the material select screen), and each group index lowers it by 118.
		// Example: group 1 on the normal screen moves y by 203 - 118 = 85.
		float moveGroup = GroupIndex * -118f;
		float moveY = 203f;
		// 素材選択画面
		if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect) {
			moveY += 5f;
		}
		optionDataObj.transform.localPosition = new Vector3(optionDataObj.transform.localPosition.x + depth , moveY + optionDataObj.transform.localPosition.y + moveGroup , optionDataObj.transform.localPosition.z);
		unitIconObj.transform.localPosition = new Vector3(unitIconObj.transform.localPosition.x + depth , moveY + unitIconObj.transform.localPosition.y + moveGroup , unitIconObj.transform.localPosition.z);

		tutorialData.ConversationDataList[0].FocusButtonObj = unitIconObj;

		AdditionalBoxCollider();


		// The event goes to the real unit object, not the copy, and fires at the End of the
		// conversation entry; the action picks which handler name is sent.
		DRTutorialData.TutorialEventFunction func = new DRTutorialData.TutorialEventFunction();
		func.EventListener = unitObj;
		switch(Type)
		{
		case SelectType.Select:
			func.FunctionName = "OnUnitPartyAddButtonClick";	
			break;
		case SelectType.OpenMenu:
			func.FunctionName = "OnOpenUnitMenuButtonClick";
			break;
		case SelectType.MultiSelect:
			func.FunctionName = "OnMultiUnitSelectButtonClick";
			break;
		}
		func.Timing = DRTutorialData.EventType.End;
		tutorialData.ConversationDataList[0].CallEvents.Add(func);
	}

	public void AdditionalBoxCollider()
	{
		DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		// A 100 by 100 BoxCollider2D is added to whatever the focus object currently is, so this
		// runs after the focus is assigned.
		BoxCollider2D Col = tutorialData.ConversationDataList[0].FocusButtonObj.AddComponent<BoxCollider2D>();
		if(Col!=null)
		{
			Col.size = new Vector3(100f, 100f, 1);
		}
	}

	public void GoToQuestGroupScene()
	{
		DRSceneChange sceneChange;
		
		// Reuses the shared quest scene button's own scene change.
		sceneChange = DRSharedUIUtility.GetSlideFadeButtonData().QuestSceneButton;
		sceneChange.OnSceneChange();	
	}

	public void UpdatePartyUnit()
	{
		// 編成情報更新
		DRPutUserPartyNetworkCtrl putCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;

		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		
		networkEvent.OnSuccess = OnUnitsFavoriteSuccess;
		putCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, networkEvent);
	}
	private void OnUnitsFavoriteSuccess()
	{
	}

	public void ResetButtonEvent()
	{
		// Only the first UIButtonMessage without a target is redirected to
		// OnClickNextButtonByFocusObj on click; any others keep their targets.
		DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		UIButtonMessage [] ButtonEvent = tutorialData.ConversationDataList[0].FocusButtonObj.GetComponents<UIButtonMessage>();
		foreach(UIButtonMessage Event in ButtonEvent)
		{
			if(Event.target == null)
			{
				Event.target = this.gameObject;
				Event.functionName = "OnClickNextButtonByFocusObj";
				Event.trigger = UIButtonMessage.Trigger.OnClick;
				break;
			}
		}
	}
}
