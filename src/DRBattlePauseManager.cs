/*
 * Runs the battle pause screen: a menu panel and four sub-panels (options, items, special clearing
 * conditions, give up), each held as a PauseUIData that pairs a root object with a slide
 * controller. Every transition sets IsMoving and starts a coroutine. The coroutine calls
 * FinishScene and waits until the controller's finished count reaches its list count, then either
 * swaps panels or unpauses through PauseCtrl. Clicks that arrive during an animation are ignored.
 * Enabling the component shows the menu and rebuilds its button layout, and disabling it hides
 * every panel. Giving up sends the quest result and, on success, slides out and changes scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DRData;
using LitJson;

public class DRBattlePauseManager : MonoBehaviour 
{
	/// <summary>
	/// Receives OnUIUnpause when a close slide-out ends, and OnUIGiveup after the give-up scene
	/// change has been requested.
	/// </summary>
	[SerializeField] public DRPauseCtrl	PauseCtrl = null;
	/// <summary>
	/// Pairs a panel's root object with the controller that slides its parts in and out;
	/// StartSlideFadeOut hides one of these and shows another.
	/// </summary>
	[System.Serializable] public class PauseUIData
	{
		public GameObject RefPauseUIObj;
		public DRUIMoveSceneStart RefMoveUIController;
	}
	[SerializeField] public PauseUIData MenuData;
	[SerializeField] public PauseUIData OptionData;
	[SerializeField] public PauseUIData ItemData;
	[SerializeField] public PauseUIData SpecialClearingConditionsData;
	[SerializeField] public PauseUIData GiveUpData;

	/// <summary>
	/// The two flags let CheckMenuButton leave a button out of the layout when the quest has no
	/// special clear condition or when the hints button is hidden.
	/// </summary>
	[System.Serializable] public class MenuButtonData
	{
		public GameObject RefButtonObj;
		public bool IsSpecialConditionButton;
		public bool IsHintsAndTipsButton;
	}
	[SerializeField] public List<MenuButtonData> MenuButtonDataList = new List<MenuButtonData>();

	[SerializeField] public GameObject SpecialClearConditionsObj;
	[SerializeField] public GameObject HintsAndTipsButtonObj;

	/// <summary>
	/// Set by each transition before its coroutine starts and cleared when the slide-out ends;
	/// while it is true, every button handler returns at once.
	/// </summary>
	private bool IsMoving = false;
	/// <summary>
	/// Set only by MenuWindowOpenedState and cleared in OnDisable; Update ignores Escape until it
	/// is true.
	/// </summary>
	private bool IsMenuOpened = false;

	//==================================================
	// MonoBehaviour function:
	//==================================================
	void Update() 
	{
		// Escape is ignored in the Continue phase, while a popup exists, before the tutorial is
		// finished, and while the menu has not reported itself opened.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			//メニューのAndroidバックボタン　Start========
			if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Continue)
				return;

			// Do nothing while PopUp screen. 
			if (DRPopUpUtility.IsCreatedPopUp || !DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
				return;
			
			// バトル結果「ありがとうメッセージ」後の進入タイミングで「このゲームを終了」が表示されるのでガードする
			if (gameObject.activeInHierarchy && IsMenuOpened)
				PushBackButton();
			//メニューのAndroidバックボタン　End===========
		}
	}
	//==================================================
	// unity event function: 
	//==================================================
	void OnEnable() 
	{
		// CheckMenuButton re-adds only the buttons that apply to the current quest, between
		// initialization and StartMoveUI, so those are the parts that slide in.
		MenuData.RefPauseUIObj.SetActive(true);
		MenuData.RefMoveUIController.InitializeMoveUI();
		CheckMenuButton();
		MenuData.RefMoveUIController.StartMoveUI();
	}
	
	void OnDisable()
	{
		// Every panel is hidden so the pause screen never reopens on a sub-panel; the unit command
		// buttons are shown again.
		IsMenuOpened = false;
		MenuData.RefPauseUIObj.SetActive(false);
		OptionData.RefPauseUIObj.SetActive(false);
		ItemData.RefPauseUIObj.SetActive(false);
		SpecialClearingConditionsData.RefPauseUIObj.SetActive(false);
		GiveUpData.RefPauseUIObj.SetActive(false);
		DRPlayerManager.Inst.ShowUnitCommandButtons(true);
	}

	/// <summary>
	/// Called by BattleScene[BattlePause]'s EventDelegate.
	/// </summary>
	private void OnStartScene()
	{
		// Clears the transition lock and deactivates the whole pause object, leaving only the menu
		// panel marked active for the next OnEnable.
		IsMoving = false;
		gameObject.SetActive(false);
		MenuData.RefPauseUIObj.SetActive(true);
		OptionData.RefPauseUIObj.SetActive(false);
		ItemData.RefPauseUIObj.SetActive(false);
		SpecialClearingConditionsData.RefPauseUIObj.SetActive(false);
		GiveUpData.RefPauseUIObj.SetActive(false);
	}

	//==================================================
	//==================================================
	// button event function
	//==================================================
	public void OnMenuOptionButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Options button");

		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(StartSlideFadeOut(MenuData, OptionData));
	}
	
	public void OnMenuItemButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "See Extra item button");

		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(StartSlideFadeOut(MenuData, ItemData));
	}
	
	public void OnSpecialClearingConditionsButtonClick()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(StartSlideFadeOut(MenuData, SpecialClearingConditionsData));
	}

	public void OnHintsAndTipsButtonClick()
	{
		// Does nothing unless the hints page hash is recognised as a recommend page; no slide or
		// lock is involved.
		if (!Orca.IsRecommendPage( DRBattleUtility.Inst.HintsAndTipsPageHash)) return;

		Orca.ShowRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash);
	}

	public void OnGiveUpButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Giveup button");
		
		if (IsMoving)
			return;
		IsMoving = true;

		StartCoroutine(StartSlideFadeOut(MenuData, GiveUpData));
	}

	public void OnCloseButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Close button");

		if (IsMoving)
			return;
		IsMoving = true;
		// Closing from the menu slides the menu out and then unpauses; no other panel is shown.
		StartCoroutine(CloseSlideFadeOut(MenuData.RefMoveUIController));
	}
	
	public void OnCloseGetItemCheckWindowButtonClick()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		// Passing true rebuilds the menu buttons before the menu slides back in, so the layout
		// matches the current quest.
		StartCoroutine(StartSlideFadeOut(ItemData, MenuData, true));
	}

	public void OnCloseOptionWindowButtonClick()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(StartSlideFadeOut(OptionData, MenuData, true));
	}
	
	public void OnCloseSpecialClearingConditionsWindowButtonClick()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(StartSlideFadeOut(SpecialClearingConditionsData, MenuData, true));
	}
	
	public void OnCloseQuestGiveUpWindowButtonClick()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(StartSlideFadeOut(GiveUpData, MenuData, true));
	}
	
	public void OnQuestGiveUpButtonClick()
	{
		if (IsMoving)
			return;
		// The lock stays set while the result is sent and is cleared only when GiveUpSlideFadeOut
		// ends after a success callback.
		IsMoving = true;
		
		DRData.DRDataQuestChain refCurrentQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
		DRPutQuestResultNetworkCtrl questResultNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestResult) as DRPutQuestResultNetworkCtrl;
		DRPutQuestResultNetworkCtrl.ResultType	type = DRPutQuestResultNetworkCtrl.ResultType.GiveUp;
		// The drops are sorted before their list is passed to Init.
		DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();
		// GetBattleDropList gives the current dropped item for this battle
		long	questID = ((refCurrentQuest != null) ? refCurrentQuest.Quest.ID : 1);
		// Gate quests use a handler without result data whose success also registers a local
		// notification; other quests receive the typed result.
		if (refCurrentQuest != null && refCurrentQuest.Group.Type == EQuestType.Gate) // Gate Quest
		{
			DRNetworkEventDefault gateQuestEvents = new DRNetworkEventDefault();
			gateQuestEvents.OnSuccess += OnGateQuestResultSuccess;
			questResultNetworkCtrl.Init(questID, DRPlayerManager.Inst.RefMoney, null, DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(), type, DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList, DRBattleItemManager.Inst.GetInformationOfUsedItems(), gateQuestEvents);
		}
		else // Normal Quest
		{
			DRNetworkEvent<DRPutQuestResultNetworkData> networkEvents = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			networkEvents.OnSuccess += OnQuestResultSuccess;
			questResultNetworkCtrl.Init(questID, DRPlayerManager.Inst.RefMoney, null, DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(), type, DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList, DRBattleItemManager.Inst.GetInformationOfUsedItems(), networkEvents);
		}
	}
	
	public void MenuWindowOpenedState()
	{
		IsMenuOpened = true;
	}
	//==================================================
	//==================================================
	// coroutine function
	//==================================================
	private IEnumerator StartSlideFadeOut(PauseUIData nowPauseUI, PauseUIData nextPauseUI, bool isMenuCheck = false)
	{
		// FinishScene starts the slide-out, and the loop yields one frame at a time until every
		// registered part reports finished; with 5 parts it waits for a count of 5.
		nowPauseUI.RefMoveUIController.FinishScene();

		while (nowPauseUI.RefMoveUIController.MoveFinishedUICount < nowPauseUI.RefMoveUIController.GetMoveUIListNum())
		{
			yield return 0;
		}
		
		// The lock is cleared before the next panel slides in, so a new click can start another
		// transition while that slide-in plays.
		IsMoving = false;
		nowPauseUI.RefPauseUIObj.SetActive(false);
		nextPauseUI.RefPauseUIObj.SetActive(true);

		nextPauseUI.RefMoveUIController.InitializeMoveUI();
		if (isMenuCheck)
			CheckMenuButton();
		nextPauseUI.RefMoveUIController.StartMoveUI();
		
		StopCoroutine("StartSlideFadeOut");
	}

	private IEnumerator CloseSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
	{
		slideFadeUIData.FinishScene();

		while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}

		IsMoving = false;
		PauseCtrl.OnUIUnpause();
		StopCoroutine("CloseSlideFadeOut");
	}

	private IEnumerator GiveUpSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
	{
		slideFadeUIData.FinishScene();

		while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}
		
		// Game time is unpaused before leaving; the stored return scene is used unless it is
		// empty, in which case the main quest category scene is used.
		DRTime.Paused = false;
		IsMoving = false;
		
		if (DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName != string.Empty)
		{
			DRCommonUIUtility.ChangeScene(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName);
		}
		else
		{
			// QuestID 限定のクエストの体で進入したらお休みはいらない。現状は"MainQuestCategoryScene" に直接帰る。
			DRCommonUIUtility.ChangeScene("MainQuestCategoryScene");
		}

		// Runs after the scene change has been requested.
		PauseCtrl.OnUIGiveup();
		
		StopCoroutine("GiveUpSlideFadeOut");
	}
	//==================================================
	//==================================================
	// function
	//==================================================
	private void CheckMenuButton()
	{
		// Compared with IsRecommendPage below, so the hints button is shown only when the hash is
		// non-empty and that call returns true.
		bool isPossibleSpecialCondition = true;
		float startPosY = 0.0f;
		// Vertical spacing: each shown button sits 110 units below the previous one, so the first
		// three visible buttons land at Y 0, -110 and -220, each sliding in from X 800.
		float addValue = 110f;

		MenuData.RefMoveUIController.InitializeMoveUI();

		DRData.DRDataQuest dataQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;

		SpecialClearConditionsObj.SetActive(dataQuest.SpecialClearConditionStatus != DRDataQuest.ESpecialClearConditionStatus.Unavailable);

		HintsAndTipsButtonObj.SetActive( !string.IsNullOrEmpty(DRBattleUtility.Inst.HintsAndTipsPageHash) && Orca.IsRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash) == isPossibleSpecialCondition );

		// Skipped buttons take no slot, so the buttons after them move up by 110 each and leave no
		// gap.
		for (int i = 0; i < MenuButtonDataList.Count; ++i)
		{
			if (MenuButtonDataList[i].IsSpecialConditionButton && dataQuest.SpecialClearConditionStatus == DRData.DRDataQuest.ESpecialClearConditionStatus.Unavailable)
				continue;

			if (MenuButtonDataList[i].IsHintsAndTipsButton && !HintsAndTipsButtonObj.activeSelf)
				continue;

			MenuData.RefMoveUIController.AddMoveUI(MenuButtonDataList[i].RefButtonObj, false, new Vector3(800, startPosY, 0), new Vector3(0, startPosY, 0), startPosY);
			startPosY -= addValue;
		}
	}

	// Android back button
	private void PushBackButton()
	{
		// Panels are checked in this order; Back from any sub-panel closes the pause screen
		// directly instead of returning to the menu.
		if (MenuData.RefPauseUIObj.activeInHierarchy)
		{
			OnCloseButtonClick();
		}
		else if (OptionData.RefPauseUIObj.activeInHierarchy)
		{
			CloseMenuFromOption();
		}
		else if (ItemData.RefPauseUIObj.activeInHierarchy)
		{
			CloseMenuFromItem();
		}
		else if (SpecialClearingConditionsData.RefPauseUIObj.activeInHierarchy)
		{
			CloseMenuFromSpecialClearingConditions();
		}
		else if (GiveUpData.RefPauseUIObj.activeInHierarchy)
		{
			CloseMenuFromGiveUp();
		}
	}

	public void CloseMenuFromOption()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(CloseSlideFadeOut(OptionData.RefMoveUIController));
	}

	public void CloseMenuFromItem()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(CloseSlideFadeOut(ItemData.RefMoveUIController));
	}

	public void CloseMenuFromSpecialClearingConditions()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(CloseSlideFadeOut(SpecialClearingConditionsData.RefMoveUIController));
	}
	
	public void CloseMenuFromGiveUp()
	{
		if (IsMoving)
			return;
		IsMoving = true;
		StartCoroutine(CloseSlideFadeOut(GiveUpData.RefMoveUIController));
	}
	
	private void OnQuestResultSuccess(DRPutQuestResultNetworkData resultData)
	{
		// The battle menu buttons are turned off before the give-up panel slides out.
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
		StartCoroutine(GiveUpSlideFadeOut(GiveUpData.RefMoveUIController));
	}
	
	private void OnGateQuestResultSuccess()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
		DRCommonUIUtility.RegisterLocalNotification();
		StartCoroutine(GiveUpSlideFadeOut(GiveUpData.RefMoveUIController));
	}
	//==================================================
}
