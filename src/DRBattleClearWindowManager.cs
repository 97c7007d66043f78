/*
 * Shows the battle-clear window and sends the quest result to the server. On enable it replays a
 * scale tween and hides the text object, and Update counts 1.5 seconds before showing the text and
 * arming the clear button. Clicking the button builds a PutQuestResult request and attaches one of
 * two success callbacks, depending on whether the current quest's group is a gate quest. The
 * normal callback stores the returned data and loads the battle result scene. The gate callback
 * registers a local notification and moves to a return scene, or to the friend scene when the
 * helper player is neither a friend nor in the incoming requests.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRBattleClearWindowManager : MonoBehaviour
{
	/// <summary>
	/// Seconds the window waits after being enabled before the text appears and the clear button
	/// responds.
	/// </summary>
	private const float NextTime = 1.5f;
	
	/// <summary>
	/// Time accumulated from Time.deltaTime since the last OnEnable, which resets it to 0.
	/// </summary>
	private float LocalTime = 0;
	
	/// <summary>
	/// Set once LocalTime reaches NextTime; OnClearButtonClick does nothing until then, and
	/// OnEnable clears it again.
	/// </summary>
	private bool IsStart = false;
	
	// リファレンス一覧
	public TweenScale RefWindowTweenScale = null;
	public GameObject RefTextPrefab = null;
	public GameObject RefVideoPostPopUpObj;
	
	private bool IsUseGateQuestVideoPost;
	private string BeforeQuestName = string.Empty;

	void Update()
	{
		// At about 60 fps roughly 90 frames add time here before the else branch runs, and IsStart
		// keeps that branch to once per enable.
		if( NextTime > LocalTime )
		{
			LocalTime += Time.deltaTime;
		}
		else if( !IsStart )
		{
			IsStart = true;
			RefTextPrefab.SetActive( true );
		}
	}
	
	void OnEnable()
	{
		// Resetting before Play(true) makes each enable replay the scale animation from its start.
		RefWindowTweenScale.ResetToBeginning();
		RefWindowTweenScale.enabled = true;
		RefWindowTweenScale.Play(true);
		
		LocalTime = 0;
		IsStart = false;
		RefTextPrefab.SetActive( false );
	}
	
	void OnStartScene()
	{
		
	}
	
	// EVENT
	public void OnClearButtonClick()
	{
		if( !IsStart)
		{
			return;
		}
		
		DRPutQuestResultNetworkCtrl Ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutQuestResult, false, false ) as DRPutQuestResultNetworkCtrl;
		
		var GetUnitList = new List<long>();
		for (int i = 0; i < DRPlayerManager.Inst.GetUnitDataList.Count; i++)
		{
			GetUnitList.Add(DRPlayerManager.Inst.GetUnitDataList[i].UnitData.ID);
		}
		
		var resultType = DRPutQuestResultNetworkCtrl.ResultType.Clear;
		
		// Cleared before sending so that only OnQuestResultSuccess fills it for this request.
		DRTemporaryGameData.BattleClearResultData.ClearData = null;
		
		DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();
		
		DRData.DRDataQuestChain Data = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;

		// With no current quest, ID 1 is sent.
		long QuestID = (Data == null) ? 1 : Data.Quest.ID;
		IsUseGateQuestVideoPost = false;
		
		// Stopwatch ticks are sent only for time-attack groups or quests with a TimeLimit; a plain
		// quest sends null.
		long? SpecialPoint = (Data != null && (Data.Group.IsTimeAttackQuest() || Data.Quest.TimeLimit != null)) 
			? DRBattleStopwatchManager.Inst.GetPaintedTicks() : (long?)null;
		
		if (Data != null && Data.Group.Type == DRData.EQuestType.Gate)
		{
			BeforeQuestName = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.Name;

			DRNetworkEventDefault NetworkEvent = new DRNetworkEventDefault();
			// Gate quests use a parameterless event, so no result data is stored for the next
			// scene.
			NetworkEvent.OnSuccess = OnGateQuestResultSuccess;

			Ctrl.Init(QuestID,
			          DRPlayerManager.Inst.RefMoney,
			          SpecialPoint,
			          DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
			          resultType,
			          DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
			          DRBattleItemManager.Inst.GetInformationOfUsedItems(),
			          NetworkEvent);
		}
		else
		{
			DRNetworkEvent<DRPutQuestResultNetworkData> NetworkEvent = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			// Normal quests receive the typed result, which OnQuestResultSuccess hands to the
			// result scene.
			NetworkEvent.OnSuccess = OnQuestResultSuccess;
			
			Ctrl.Init(QuestID,
			          DRPlayerManager.Inst.RefMoney,
			          SpecialPoint,
			          DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
			          resultType,
			          DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
			          DRBattleItemManager.Inst.GetInformationOfUsedItems(),
			          NetworkEvent);
		}
	}
	
	private void OnQuestResultSuccess(DRPutQuestResultNetworkData resultData)
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;
		DRCommonUIUtility.ChangeScene(DRCommonUIUtility.BattleResultSceneName);
	}

	private void OnGateQuestResultSuccess()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
		DRCommonUIUtility.RegisterLocalNotification();
		
		if (IsUseGateQuestVideoPost)
		{
			CreateVideoPostPopUp();
		}
		else
		{
			FinishGateQuestBattle();
		}
	}

	private void FinishGateQuestBattle()
	{
		DRUtility.UnloadUnusedAssets();
		
		// Falls back to "MainQuestCategoryScene" when no back-scene name is stored.
		string SceneName = (!string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName))
			? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName 
			: "MainQuestCategoryScene";
		
		bool MovePlayerView = false;
		bool IsFriend = false;

		// Looks for an incoming friend request whose player ID matches the selected helper.
		for (int i = 0; i < DRData.DRDataManager.Instance.UserManager.FriendRequestIncomingList.Count; i++)
		{
			if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID != DRData.DRDataManager.Instance.UserManager.FriendRequestIncomingList[i].Player.ID)
				continue;

			IsFriend = true;
			break;
		}

		// A helper not flagged as a friend and with no matching request sends the player to
		// "BattleResultFriendScene" instead.
		MovePlayerView = !DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend && !(IsFriend == true);

		if (MovePlayerView)
		{
			SceneName = "BattleResultFriendScene";
		}

		DRCommonUIUtility.ChangeScene(SceneName);
	}
	
	private void CreateVideoPostPopUp()
	{
	}
}
