/*
 * Drives the bottom bar of the quest sortie screen. It lays out the sortie and hints buttons,
 * tracks the recording and microphone toggles, and runs the sortie flow. A sortie click checks
 * party cost, sortie conditions, the time attack entry popup and the store review popup, in that
 * order, and each popup continues the chain from its close callback. The chain then fetches server
 * state and sends the quest prepare request. On success it uses stamina and starts a coroutine
 * that waits for the stamina effect, the slide-out UI and any talk before pushing the battle
 * scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using static DRConstant;
using DRData;
using static DRTemporaryGameData;

public class DRQuestSortieBottomMenu : MonoBehaviour {

	/// <summary>
	/// Builds the pre-sortie talk; its IsEndTalk and CanStart decide when the battle transition may
	/// go on and whether the shared UI is locked.
	/// </summary>
	[SerializeField] private DRQuestSortieTalkController refTalkController;

	public GameObject RefNormalSortieButtonObj;
	public GameObject RefActiveLobiRecSortieButtonsObj;
	public GameObject RefNoVideoCapturingSortieButtonObj;
	public UISprite RefNormalSortieButtonSprite;
	public UISprite RefNoVideoCapturingSortieButtonSprite;
	public BoxCollider2D RefNormalSortieButtonCollider;
	public BoxCollider2D RefNoVideoCapturingSortieButtonCollider;
	public BoxCollider2D RefHintsAndTipsButtonCollider;
	public DRUIMoveSceneStart SlideFadeUIData;
	public DRAndroidBackButtonInput RefAndroidBackButtonInput;

	[SerializeField] private UISprite	RefRecButtonSprite;
	[SerializeField] private UISprite	RefUseMicButtonSprite;
	[SerializeField] private BoxCollider2D RefRecButtonCollider;
	[SerializeField] private BoxCollider2D RefUseMicButtonCollider;
	[SerializeField] private GameObject RefImpossibleRecObj;
	// Hints&Tips
	[SerializeField] private GameObject RefHintsAndTipsButtonObj;
	[SerializeField] private UISprite	RefHintsAndTipsButtonSprite;

	
	private bool		IsStoreReview			= false;
	private bool		IsEntryTimeAttackRanking	= false;
	bool IsRecButtonEnable;
	bool IsUseMicButtonEnable;
	private bool		IsMicEnableError		= false;
	/// <summary>
	/// Recording mode for the coming battle, set by the toggle handlers and copied into battle
	/// status only in OnSuccess, which forces NoCapturing when the quest group forbids recording.
	/// </summary>
	private DRTemporaryGameData.BattleStatusData.CapturingType	SelectVideoCapturingType;

	// 実況獲得
	private string		HintsAndTipsPageHash	= string.Empty; 
	
	/// <summary>
	/// Layout constants in UI units. With the hints button shown, the normal sortie button shrinks
	/// from 484 to 284 wide and moves from x 0 to x 150, while the 284-wide hints button sits at x
	/// -150, so the pair stays centred on x 0 at y -307. The recording layout shares its row the
	/// same way with 200-wide buttons.
	/// </summary>
	int NormalSortieButtonWithoutHintsAndTipsWidth = 484;
	int NormalSortieButtonWithHintsAndTipsWidth = 284;
	int NormalSortieHintsAndTipsButtonWidth = 284;
	int RecSortieButtonWithoutHintsAndTipsWidth = 400;
	int RecSortieButtonWithHintsAndTipsWidth = 200;
	int RefSortieHintsAndTipsButtonWidth = 200;
	Vector3 NormalSortieButtonWithoutHintsAndTipsPosition = new Vector3(0, -307, 0);
	Vector3 NormalSortieButtonWithHintsAndTipsPosition = new Vector3(150, -307, 0);
	Vector3 NormalSortieHintsAndTipsButtonPosition = new Vector3(-150, -307, 0);
	Vector3 RecSortieButtonWithoutHintsAndTipsPosition = new Vector3(-114, -307, 0);
	Vector3 RecSortieButtonWithHintsAndTipsPosition = new Vector3(-15, -307, 0);
	Vector3 RecSortieHintsAndTipsButtonPosition = new Vector3(-215, -307, 0);
	
	/// <summary>
	/// Scene-start hook: enables back-button input and the sortie collider, sets up the hints
	/// button, restores the saved toggles, then sizes and places the buttons.
	/// </summary>
	void OnStartScene()
	{
		RefAndroidBackButtonInput.enabled = true;
		
		// The hints setup just below must run before the layout branches, which size the buttons
		// by whether the hints button object is active.
		RefNormalSortieButtonObj.collider2D.enabled		= true;

		// 実況設定
		HintsAndTipsPageHash	= DRCommonUIUtility.SettingOrca(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup, DRData.DRDataManager.Instance.UserManager.Player, RefHintsAndTipsButtonObj);

		// Toggles are stored as strings written by bool.ToString, so they parse back with
		// bool.Parse; a missing key defaults recording on and the microphone off.
		IsRecButtonEnable		= DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiSortieRecEnableSaveKey) ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.LobiSortieRecEnableSaveKey)) : true;
		IsUseMicButtonEnable	= DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiSortieMicEnableSaveKey) ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.LobiSortieMicEnableSaveKey)) : false;
		bool isActiveVideoCapturing = false;
		if (isActiveVideoCapturing)
		{
			RefNormalSortieButtonObj.SetActive(false);
			RefActiveLobiRecSortieButtonsObj.SetActive(true);
			SwitchRecButton(IsRecButtonEnable);
			SwitchUseMicButton(IsUseMicButtonEnable);
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsImpossibleRec)
			{
				RefImpossibleRecObj.SetActive(true);
				RefRecButtonCollider.enabled = false;
				RefUseMicButtonCollider.enabled = false;
			}
			else
			{
				RefImpossibleRecObj.SetActive(false);
				RefRecButtonCollider.enabled = true;
			}

			// 実況有無により押せるボタンの数が変わるので処理分け
			if (RefHintsAndTipsButtonObj.activeSelf)
			{	
				RefNoVideoCapturingSortieButtonSprite.width  = RecSortieButtonWithHintsAndTipsWidth;
				RefNoVideoCapturingSortieButtonObj.transform.localPosition = RecSortieButtonWithHintsAndTipsPosition;
				RefNoVideoCapturingSortieButtonCollider.size = new Vector2(RecSortieButtonWithHintsAndTipsWidth, RefNoVideoCapturingSortieButtonCollider.size.y);
				RefHintsAndTipsButtonSprite.width  = RefSortieHintsAndTipsButtonWidth;
				RefHintsAndTipsButtonObj.transform.localPosition = RecSortieHintsAndTipsButtonPosition;
				RefHintsAndTipsButtonCollider.size = new Vector2(RefSortieHintsAndTipsButtonWidth, RefHintsAndTipsButtonCollider.size.y);
			}
			else
			{
				RefNoVideoCapturingSortieButtonSprite.width  = RecSortieButtonWithoutHintsAndTipsWidth;
				RefNoVideoCapturingSortieButtonObj.transform.localPosition = RecSortieButtonWithoutHintsAndTipsPosition;
				RefNoVideoCapturingSortieButtonCollider.size = new Vector2(RecSortieButtonWithoutHintsAndTipsWidth, RefNoVideoCapturingSortieButtonCollider.size.y);
			}
		}
		else
		{
			RefNormalSortieButtonObj.SetActive(true);
			RefActiveLobiRecSortieButtonsObj.SetActive(false);
			// This layout has no recording toggles, so the capture mode is reset to NoCapturing.
			SelectVideoCapturingType = BattleStatusData.CapturingType.NoCapturing;

			// 実況有無により押せるボタンの数が変わるので処理分け
			if (RefHintsAndTipsButtonObj.activeSelf)
			{
				// Two buttons share the row: sortie on the right, hints on the left.
				RefNormalSortieButtonSprite.width	  = NormalSortieButtonWithHintsAndTipsWidth;
				RefNormalSortieButtonObj.transform.localPosition = NormalSortieButtonWithHintsAndTipsPosition;
				RefNormalSortieButtonCollider.size	  = new Vector2(NormalSortieButtonWithHintsAndTipsWidth, RefNormalSortieButtonCollider.size.y);
				RefHintsAndTipsButtonSprite.width	  = NormalSortieHintsAndTipsButtonWidth;
				RefHintsAndTipsButtonObj.transform.localPosition  = NormalSortieHintsAndTipsButtonPosition;
				RefHintsAndTipsButtonCollider.size	  = new Vector2(NormalSortieHintsAndTipsButtonWidth, RefHintsAndTipsButtonCollider.size.y);				
			}
			else
			{
				// Hints hidden: the sortie button spans the row alone, centred on x 0.
				RefNormalSortieButtonSprite.width	  = NormalSortieButtonWithoutHintsAndTipsWidth;
				RefNormalSortieButtonObj.transform.localPosition = NormalSortieButtonWithoutHintsAndTipsPosition;
				RefNormalSortieButtonCollider.size	  = new Vector2(NormalSortieButtonWithoutHintsAndTipsWidth, RefNormalSortieButtonCollider.size.y);
			}
		}
		// Clears the microphone error flag so the next microphone toggle starts without one.
		IsMicEnableError = false;
	}

	/// <summary>
	/// Switches the upside data update back on when this component is disabled, which also covers a
	/// sortie chain that stopped early at a popup or a check.
	/// </summary>
	void OnDisable()
	{
		DRSharedUIUtility.SetIsUpdateUpsideData(true);
	}

	// 出撃確認ボタン
	public void OnQuestSortieButtonClick()
	{
		// ストアレビューフラグ初期化
		IsStoreReview					= false;
		// Both popup answers are cleared on each click, so a yes from an earlier click can neither
		// skip a question nor open the store page.
		IsEntryTimeAttackRanking		= false;

		// 出撃前のチュートリアルチェック
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			// パーティコストチェック 出撃時のみ
			if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData != null)
			{
				// Sum of each unit's total cost plus the cost of every released support slot that
				// holds a unit. SupportSlots is indexed by the same i, so it needs a slot list for
				// each party unit. Example: units costing 10 and 12 plus one filled released slot
				// costing 5 give 27, which is refused if PartyCostMax is 25.
				int partyTotalCost = 0;
				for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.Count; i++)
				{
					partyTotalCost += DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[i].TotalCost;
					for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[i].Count; ++j)
					{
						partyTotalCost += (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[i][j].IsReleased &&
						                   DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[i][j].DBData.PlayerUnit != null) ?
								DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SupportSlots[i][j].DBData.PlayerUnit.Cost : 0;
					}
				}
				// Over the cap, a one-button notice is shown and the click ends without any server
				// call.
				if (partyTotalCost > DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax)
				{
					DRCommonPopUpMessageBox.Settings settings = new DRCommonPopUpMessageBox.Settings();
					settings.Title					= Localization.Get("Formation_Reinforced_ContainRare_PopUpTitle");
					settings.Message				= Localization.Get("Quest_PartyCostOver_Message");
					settings.MessageSize			= 23;
					settings.NumberOfButtons		= DRCommonPopUpUIBase.EButtonNumber.One;
					settings.Button1Text			= Localization.Get("Common_Close");
					settings.Button1Style			= DRCommonPopUpFrameBase.EButtonStyle.Blue;
					settings.PriorityLevel			= DRCommonPopUpUIBase.EPriorityLevel.Game;
					settings.BackButtonType			= DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
					settings.OnCloseDelegate	= null;

					DRPopUpUtility.Add(settings);
					return;
				}
			}

			// ヘルパーカード 条件達成しているかどうかのチェック
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet != null)
			{
				// The sortie condition is checked against the party units plus the selected helper
				// unit.
				List<DRDataPlayerUnitInstance> sortiePlayerUnits = new List<DRDataPlayerUnitInstance>(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList);
				sortiePlayerUnits.Add(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);
				if(!DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet.IsMetCondition(sortiePlayerUnits))
				{
					DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("Quest_SortieCondition_Failed"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game, null);
					return;
				}
			}

			// タイムアタックランキング未挑戦だったらポップアップ
			if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsTimeAttackQuest() && !DRTemporaryGameData.DRQuestSelectData.SelectQuestData.IsEntriedRanking)
			{
				// A time attack quest not yet entered in the ranking asks first; the sortie
				// continues only if the close callback finds the yes answer recorded by the click
				// handler.
				DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd(Localization.Get("Quest_Sortie_TimeAttack_Title")
																								  ,Localization.Get("Quest_Sortie_TimeAttack_Description")
																								  ,OnEntryTimeAttackRankingCheckPopUpClick
				                                                                                  ,OnEntryTimeAttackRankingCheckPopUpClose
				                                                                                  ,DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
				settings.TitleSize = 26;
				settings.MessageSize = 21;
				settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
				DRPopUpUtility.Add(settings);
			}
			else
			{
				// ストアレビュー合図チェック
				CheckSortieReview();
			}
		}
		else
		{
			// Until the tutorial is finished, every check and the server state request are
			// skipped, and the quest prepare request is sent at once.
			OnSuccessGetServerState();
		}

		// Not reached when the cost or condition check returns early; OnSuccess and OnDisable
		// switch it back on.
		DRSharedUIUtility.SetIsUpdateUpsideData(false);
	}
	
	/// <summary>
	/// Flips recording and redraws both toggles; turning recording off also forces the microphone
	/// off.
	/// </summary>
	public void OnActivateRecButtonClick()
	{
		// 録画するかしないかのボタン
		IsRecButtonEnable = !IsRecButtonEnable;
		SwitchRecButton(IsRecButtonEnable);
	}

	public void OnActivateUseMicButtonClick()
	{
		// マイクを使用して戦闘シーンを録画するかどうか
		IsMicEnableError = false;
		// The error flag was cleared first so that WaitMicEnableErrorCallback can tell whether an
		// error arrived during this frame; IsUseMicButtonEnable is updated only there.
		bool isChecked = !IsUseMicButtonEnable;
		SwitchUseMicButton(isChecked);
	}

	// Hints&Tipsボタンがタップされた場合
	public void OnHintsAndTipsButtonClick()
	{
		// Orcaが有効かどうかチェック
		if (!Orca.IsRecommendPage(HintsAndTipsPageHash))
		{
			// Without a recommend page for this hash, the tap does nothing.
			return;
		}
		
		// Orcaの実況獲得を開始
		Orca.ShowRecommendPage(HintsAndTipsPageHash);
	}

	/// <summary>
	/// Passes the inverse of isEnable as the gray-out flag, so false grays out both sortie button
	/// variants.
	/// </summary>
	public void SwitchSortieButton(bool isEnable)
	{
		DRCommonUIUtility.ChangeButtonGrayOut(!isEnable, isEnable, RefNormalSortieButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(!isEnable, isEnable, RefNoVideoCapturingSortieButtonObj);
	}
	
	/// <summary>
	/// Reached after the server state request succeeds, or straight from a click during the
	/// tutorial. The current stamina is recorded as the old value before the prepare request, which
	/// sends the helper player and unit, the quest and the focus party IDs, with OnSuccess as its
	/// only handler.
	/// </summary>
	void OnSuccessGetServerState()
	{
		DRSharedUIUtility.SetOldUserStamina(DRSharedUIUtility.GetNowUserStamina());
		
		DRPutQuestPrepareNetworkCtrl NetWork	= DRCommunicationManager.StartCommunication(ECommunicationType.PutQuestPrepare, false, false) as DRPutQuestPrepareNetworkCtrl;
		
		DRNetworkEventQuestResume EventData		= new DRNetworkEventQuestResume();
		EventData.OnSuccess	 	  				= OnSuccess;
		
		long PlayerID						  	= DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID;
		long UnitID								= DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.ID;
		long UnitMasterID						= DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.UnitBase.ID;
		long QuestID							= DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ID;
		long PartyID							= DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID;
		long UseSpecialSkeletonMasterId			= 0;

		NetWork.Init(EventData, PlayerID, UnitID, UnitMasterID, QuestID, PartyID, false, UseSpecialSkeletonMasterId);
	}

	/// <summary>
	/// Runs once the quest prepare request succeeds: clears the saved scroll positions and party
	/// selection, fixes the capture mode, uses stamina, then starts the transition.
	/// </summary>
	void OnSuccess()
	{
		// Fade衝突判定フラグをTrueにしておく
		DRFadeUtility.SetEnableFadeCollision(true);

		// 選択したスクロールポジションを消しておく
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.Mission);

		// パーティ選択データを消しておく
		DRTemporaryGameData.SelectPartyUnitData.ResetPartyUnitData();

		// 録画不可のクエストなら録画しない
		DRTemporaryGameData.BattleStatusData.VideoCapturingType = !DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.IsImpossibleRec ? SelectVideoCapturingType : BattleStatusData.CapturingType.NoCapturing;

		// パーティ情報の更新を行う
		DRSharedUIUtility.SetIsUpdateUpsideData(true);

		// get QuestType
		if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.Type != EQuestType.Gate)
		{
			// Register Local Notification
			DRCommonUIUtility.RegisterLocalNotification();

			// Stamina Consumption
			StaminaConsumption();
		}

		// Gate quests skip the local notification and the stamina use above. If a review was
		// accepted, the store page opens after the transition coroutine has started.
		StartCoroutine(ChangeBattleScene());

		if (IsStoreReview)
		{
			DRCommonUIUtility.OpenStoreReviewPage();
		}
	}

	/// <summary>
	/// Cost with a stamina event applied; the factor is the share taken off, and the result is
	/// floored. Example: 15 stamina with a factor of 0.5 gives 7.5, floored to 7. Other event
	/// types, or no event active at server time, keep the full cost.
	/// </summary>
	void StaminaConsumption()
	{
		DRDataQuestEvent questEvent = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.GetActiveEvent(DRServerTime.Time);

		int	staminaRequired = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.StaminaRequired;

		if (questEvent != null && questEvent.Type == EQuestEventType.Stamina)
		{
			float	realStamina = staminaRequired * (1.0f - questEvent.Factor);
			staminaRequired = Mathf.FloorToInt(realStamina);
		}

		DRSharedUIUtility.StartConsumptionStamina(staminaRequired);
	}
	
	/// <summary>
	/// Each wait polls once per frame: first for the stamina effect, then for every slide-out UI
	/// item to finish moving, then for the talk. Back-button input is turned off first and stays
	/// off through the push to the battle scene.
	/// </summary>
	IEnumerator ChangeBattleScene()
	{
		RefAndroidBackButtonInput.enabled = false;
		DRSystemUIUtility.IgnoreApplicationReturnDataChangeCheck(true);

		while (DRSharedUIUtility.GetNowConsumptionStaminaDirection())
		{
			yield return new WaitForEndOfFrame();
		}

		SlideFadeUIData.FinishScene();
		while (SlideFadeUIData.MoveFinishedUICount < SlideFadeUIData.GetMoveUIListNum())
		{
			yield return new WaitForEndOfFrame();
		}

		// If no talk was created, IsEndTalk is already true and the loop ends at once.
		StartTalk();

		while (!refTalkController.IsEndTalk)
		{
			yield return new WaitForEndOfFrame();
		}

		EndTalk();

		DRSceneTransCtrl.Inst.PushScene("BattleScene", DRFadeManager.FadeType.CircleFade, true, false);
	}

	/// <summary>
	/// Creates the talk, if one is due, and then locks the shared UI while it plays.
	/// </summary>
	private void StartTalk()
	{
		refTalkController.CreateTalkSystem();

		SetColliderCut();
	}

	/// <summary>
	/// Ends only a talk that was started, then restores the shared taps that SetColliderCut
	/// disabled.
	/// </summary>
	private void EndTalk()
	{
		if (!refTalkController.CanStart)
		{
			return;
		}

		refTalkController.End();

		DRSharedUIUtility.SetIsEnableUpsideTapRange(true);
		DRSharedUIUtility.SetSharedBottomButtonEnable(true);
	}

	/// <summary>
	/// While a talk plays, fade collision and the shared upper and bottom bars are disabled; with
	/// no talk, fade collision is set back on.
	/// </summary>
	private void SetColliderCut()
	{
		if (refTalkController.CanStart)
		{
			DRFadeUtility.SetEnableFadeCollision(false);
			DRSharedUIUtility.SetIsEnableUpsideTapRange(false);
			DRSharedUIUtility.SetSharedBottomButtonEnable(false);
		}
		else
		{
			DRFadeUtility.SetEnableFadeCollision(true);
		}
	}

	// タイムアタックのランキングフラグチェック
	private void OnEntryTimeAttackRankingCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Only Button1 records the entry; any button closes the popup, and the close callback
		// decides whether to continue.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			IsEntryTimeAttackRanking = true;
		}
		
		popup.Close();
	}

	private void OnEntryTimeAttackRankingCheckPopUpClose()
	{
		// Without the entry answer the sortie stops here, and no server call is made.
		if (!IsEntryTimeAttackRanking)
		{
			return;
		}
		
		// ストアレビュー合図チェック
		CheckSortieReview();
	}
	
	// ストアレビュー合図のチェック
	private void CheckSortieReview()
	{
		// Asks for a store review only if none was done yet and the quest marks its review for
		// before the battle; otherwise it goes straight to the server state request.
		if (!DRCommonUIUtility.IsAlreadyStoreReview() && DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ReviewType == DRData.EReviewType.BeforeBattle)
		{
			DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd(string.Empty
			                                                                                  ,Localization.Get("Quest_ReviewIncentive_Message")
			                                                                                  ,OnStoreReviewCheckPopUpClick
			                                                                                  ,OnStoreReviewCheckPopUpClose
			                                                                                  ,DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
			settings.MessageSize = 23;
			settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
			DRPopUpUtility.Add(settings);
		}
		else
		{
			StartBeforeBattleCommunication();
		}
	}

	private void OnStoreReviewCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// 実行判定のフラグをオンにする
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			// The close callback acts on this flag, and OnSuccess opens the store page from it.
			IsStoreReview = true;
		}

		// Closeする
		popup.Close();
	}

	private void OnStoreReviewCheckPopUpClose()
	{
		// Closed without the review: the sortie goes on without sending the review version.
		if (!IsStoreReview)
		{
			StartBeforeBattleCommunication();
			return;
		}

		// 送り先のバージョン情報を取得する
		DRNetworkEventFailed EventDataSuccessCheck = new DRNetworkEventFailed();
		// Once the review version is sent, the sortie continues through
		// StartBeforeBattleCommunication.
		EventDataSuccessCheck.OnSuccess = StartBeforeBattleCommunication;

		// バージョンを送る
		DRPutUserReviewVersionNetworkCtrl NetworkCheckSuccess = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserReviewVersion, false, true) as DRPutUserReviewVersionNetworkCtrl;
		NetworkCheckSuccess.Init(EventDataSuccessCheck);
	}

	/// <summary>
	/// Requests server state and continues with OnSuccessGetServerState; no failure handler is set.
	/// </summary>
	void StartBeforeBattleCommunication()
	{
		DRNetworkEventFailed EventData		= new DRNetworkEventFailed();
		EventData.OnSuccess					= OnSuccessGetServerState;
		EventData.OnFailed					= null;
		
		DRGetServerStateNetworkCtrl NetWork	= DRCommunicationManager.StartCommunication(ECommunicationType.GetServerState, false, true) as DRGetServerStateNetworkCtrl;
		NetWork.Init(EventData);
	}
	
	// RecButton周り
	void SwitchRecButton(bool isEnable)
	{
		// On shows Rec01 and Voice02, makes the microphone toggle tappable and selects plain
		// recording. Off shows Rec02 and Voice03, disables the microphone tap, selects no capture
		// and clears the microphone flag.
		if (isEnable)
		{
			RefRecButtonSprite.spriteName		= "Quest_Lobi_Rec01";
			RefUseMicButtonSprite.spriteName	= "Quest_Lobi_Voice02";
			RefUseMicButtonCollider.enabled		= true;
			SelectVideoCapturingType			= BattleStatusData.CapturingType.VideoCapturing;
		}
		else
		{
			RefRecButtonSprite.spriteName		= "Quest_Lobi_Rec02";
			RefUseMicButtonSprite.spriteName	= "Quest_Lobi_Voice03";
			RefUseMicButtonCollider.enabled		= false;
			SelectVideoCapturingType			= BattleStatusData.CapturingType.NoCapturing;
			IsUseMicButtonEnable				= false;
		}
	}

	/// <summary>
	/// The decision is made one frame later in WaitMicEnableErrorCallback, so a microphone error
	/// reported in the meantime is taken into account.
	/// </summary>
	void SwitchUseMicButton(bool isEnable)
	{
		StartCoroutine(WaitMicEnableErrorCallback(isEnable));
	}

	/// <summary>
	/// Error handler: marks the error and falls back to plain recording or none. Its sprite uses
	/// the microphone flag as it stands; the coroutine then clears the flag and redraws.
	/// </summary>
	void MicEnableErrorCallback(string message)
	{
		IsMicEnableError				= true;
		SelectVideoCapturingType		= IsRecButtonEnable ? BattleStatusData.CapturingType.VideoCapturing : BattleStatusData.CapturingType.NoCapturing;
		if (IsRecButtonEnable)
		{
			RefUseMicButtonSprite.spriteName = IsUseMicButtonEnable ? "Quest_Lobi_Voice01" : "Quest_Lobi_Voice02";
		}
		else
		{
			RefUseMicButtonSprite.spriteName = "Quest_Lobi_Voice03";
		}
	}

	/// <summary>
	/// Without an error, the requested state is kept: checked gives VideoCapturingUseMic, and
	/// unchecked falls back to recording or nothing, following the rec toggle. With an error, the
	/// microphone is turned off. Either way the result is saved to player prefs and the toggle is
	/// redrawn.
	/// </summary>
	IEnumerator WaitMicEnableErrorCallback(bool isChecked)
	{
		// この時点で立っていないのならOnMicEnableErrorFunctionは呼ばれない
		yield return new WaitForEndOfFrame();
		
		// onMicEnableErrorFunctionが呼ばれたら、マイクの状態
		if (!IsMicEnableError)
		{
			if (isChecked)
				SelectVideoCapturingType = BattleStatusData.CapturingType.VideoCapturingUseMic;
			else 
				SelectVideoCapturingType = IsRecButtonEnable ? BattleStatusData.CapturingType.VideoCapturing : BattleStatusData.CapturingType.NoCapturing;
			IsUseMicButtonEnable = isChecked;
		}
		else 
		{
			IsUseMicButtonEnable = false;
			SelectVideoCapturingType = IsRecButtonEnable ? BattleStatusData.CapturingType.VideoCapturing : BattleStatusData.CapturingType.NoCapturing;
		}
		
		DRPlayerPrefs.SetString(DRCommonUIUtility.LobiSortieMicEnableSaveKey, IsUseMicButtonEnable.ToString());
		
		if (IsRecButtonEnable)
		{
			RefUseMicButtonSprite.spriteName	= (IsUseMicButtonEnable ? "Quest_Lobi_Voice01" : "Quest_Lobi_Voice02");
		}
		else
		{
			RefUseMicButtonSprite.spriteName	= "Quest_Lobi_Voice03";
		}
	}

}
