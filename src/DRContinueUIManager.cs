/*
 * Runs the continue screen shown after a battle loss. Enabling the object spawns the game-over
 * effect and, one second later, slides in either the forced give-up panel or the continue top
 * panel over a fading background. Button handlers move between panels through coroutines that
 * slide the current panel out, wait for every moving part to finish and only then show the next,
 * while IsSlideMoving blocks the guarded buttons. Giving up posts a lost quest result; once the
 * server accepts it, the scene changes, or for gate quests the LobiPlayData panel is shown first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DRContinueUIManager : MonoBehaviour
{
	// ゲームオーバーエフェクトの親
	public GameObject RefGameOverEffectParentObj;
	// ゲームオーバーエフェクトのオブジェクト
	public GameObject RefGameOverEffectObj;

	// 背景オブジェクト
	public GameObject RefBackgroundObj;
	// 背景アルファ
	public TweenAlpha RefBackgroundTweenAlpha;

	// ゲームオーバーエフェクトが終わったか
	public bool IsGameOverEffectEnd { get; protected set; }

	// Continueのフェーズ管理クラス
	public DRContinuePhaseCtrl RefContinuePhaseCtrl;

	// 復讐のタイプ
	public DRConstant.ERevengeType RevengeType { get; protected set; }

	/// <summary>
	/// True while a slide coroutine is waiting for its panel to finish moving out.
	/// </summary>
	public bool IsMoving { get { return IsSlideMoving; } }

	/// <summary>
	/// Groups one panel's root object, its slide controller and its back-button input, which are
	/// switched on and off together.
	/// </summary>
	[Serializable]
	public class ContinueUIData
	{
		// オブジェクト
		public GameObject RefContinueUIObj;
		// スクリーン移動コントローラ
		public DRUIMoveSceneStart RefMoveUIController;
		// 戻るボタン入力
		public DRAndroidBackButtonInput RefBackButtonInput;
	}

	// Continueのトップ
	public ContinueUIData ContinueTopData;
	// Continueのマジックストーンショップ
	public ContinueUIData MagicStoneShopData;
	// Continueのギブアップ
	public ContinueUIData GiveUpData;
	// 強制ギブアップ
	public ContinueUIData ForcingGiveUpData;
	// ロビーを遊ぶ
	public ContinueUIData LobiPlayData;

	// エフェクト生成オブジェクト
	private GameObject CreateGameOverEffectObj;
	// 移動中か
	private bool IsSlideMoving = false;

	// 有効になったら
	void OnEnable()
	{
		// State is reset on each enable, so reopening the screen starts over with the effect
		// unfinished and no revenge type set.
		IsGameOverEffectEnd = false;
		
		RevengeType = DRConstant.ERevengeType.None;

		IsSlideMoving = false;

		// A fresh effect instance is created on each enable and destroyed in OnDisable; it sits 80
		// units up on local Y from its parent.
		CreateGameOverEffectObj = DRUtility.Instantiate(RefGameOverEffectObj, RefGameOverEffectParentObj.transform);
		CreateGameOverEffectObj.transform.localPosition = new Vector3(0, 80, 0);

		// After 1 second WaitEndGameOverEffect shows the first panel; until then
		// IsGameOverEffectEnd stays false.
		Invoke("WaitEndGameOverEffect", 1.0f);
	}
	
	// 無効になったら
	void OnDisable()
	{
		// Hides all five panels and the background and turns off every back-button input, so none
		// of them reacts while the screen is closed.
		ContinueTopData.RefContinueUIObj.SetActive(false);
		MagicStoneShopData.RefContinueUIObj.SetActive(false);
		GiveUpData.RefContinueUIObj.SetActive(false);
		ForcingGiveUpData.RefContinueUIObj.SetActive(false);
		LobiPlayData.RefContinueUIObj.SetActive(false);
		RefBackgroundObj.SetActive(false);

		ContinueTopData.RefBackButtonInput.enabled = false;
		MagicStoneShopData.RefBackButtonInput.enabled = false;
		GiveUpData.RefBackButtonInput.enabled = false;
		ForcingGiveUpData.RefBackButtonInput.enabled = false;
		LobiPlayData.RefBackButtonInput.enabled = false;

		Destroy(CreateGameOverEffectObj);
	}

	// シーンが始まったとき
	void OnStartScene()
	{
		// Same reset as OnFinishScene, except that the background object is left as it is.
		IsSlideMoving = false;

		gameObject.SetActive(false);
		ContinueTopData.RefContinueUIObj.SetActive(false);
		MagicStoneShopData.RefContinueUIObj.SetActive(false);
		GiveUpData.RefContinueUIObj.SetActive(false);
		LobiPlayData.RefContinueUIObj.SetActive(false);
		ForcingGiveUpData.RefContinueUIObj.SetActive(false);

		ContinueTopData.RefBackButtonInput.enabled = false;
		MagicStoneShopData.RefBackButtonInput.enabled = false;
		GiveUpData.RefBackButtonInput.enabled = false;
		ForcingGiveUpData.RefBackButtonInput.enabled = false;
		LobiPlayData.RefBackButtonInput.enabled = false;
	}

	// シーンが終わったら
	void OnFinishScene()
	{
		gameObject.SetActive(false);
		ContinueTopData.RefContinueUIObj.SetActive(false);
		MagicStoneShopData.RefContinueUIObj.SetActive(false);
		GiveUpData.RefContinueUIObj.SetActive(false);
		ForcingGiveUpData.RefContinueUIObj.SetActive(false);
		LobiPlayData.RefContinueUIObj.SetActive(false);
		RefBackgroundObj.SetActive(false);

		ContinueTopData.RefBackButtonInput.enabled = false;
		MagicStoneShopData.RefBackButtonInput.enabled = false;
		GiveUpData.RefBackButtonInput.enabled = false;
		ForcingGiveUpData.RefBackButtonInput.enabled = false;
		LobiPlayData.RefBackButtonInput.enabled = false;
	}

	// あきらめるボタンを押した時
	public void OnGiveUpButtonClick()
	{
		// 移動中でない場合
		if(IsSlideMoving == false)
		{
			// Each guarded handler ignores taps while a slide is running, so a double tap starts
			// only one transition.
			StartCoroutine(StartSlideFadeOut(ContinueTopData, GiveUpData));
		}
	}

	// マジックストーンのショップへ行く
	public void OnGoToMagicStoneShopButtonClick()
	{
		// 移動中でない場合
		if(IsSlideMoving == false)
		{
			// Initializes the shop list on the child named ContinueShop before its panel slides
			// in; if that child is missing, this line throws.
			transform.FindChild("ContinueShop").GetComponent<DRPurchaseMagicStoneListManager>().Initialize();
			StartCoroutine(StartSlideFadeOut(ContinueTopData, MagicStoneShopData));
		}
	}

	// クエストギブアップウィンドウを閉じるボタンを押した時
	public void OnCloseQuestGiveUpWindowButtonClick()
	{
		// 移動中でない場合
		if(IsSlideMoving == false)
		{
			StartCoroutine(StartSlideFadeOut(GiveUpData, ContinueTopData));
		}
	}

	// クエストをギブアップする
	public void OnQuestGiveUpButtonClick()
	{
		// 移動中でない場合
		if(IsSlideMoving == false)
		{
			// With no current quest, the ID sent falls back to 1 and the first branch below is
			// taken.
			var questData = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;

			// コミュニケーションオブジェクトを作成
			var ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestResult, false)
			as DRPutQuestResultNetworkCtrl;

			// Giving up reports a loss in both branches.
			DRPutQuestResultNetworkCtrl.ResultType resultType = DRPutQuestResultNetworkCtrl.ResultType.Lose;

			// プレイヤーのバトルドロップデータを攻撃順で並び変える
			DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();

			// クエストidを代入
			long questId = (questData != null) ? questData.Quest.ID : 1;
		
			// Both branches send the same result data and differ only in the success event:
			// non-gate quests end in OnQuestResultSuccess, gate quests in
			// OnGateQuestResultSuccess.
			if ( questData == null
			  || questData.Group.Type != DRData.EQuestType.Gate
			  )
			{
				// クエストの結果を設定
				var e_onSucceeded = new DRNetworkEvent<DRPutQuestResultNetworkData>();

				e_onSucceeded.OnSuccess = OnQuestResultSuccess;

				ctrl.Init(questId,
				          goldAmount: DRPlayerManager.Inst.RefMoney,
				          clearRecord: null,
				          achievementIDs: DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
				          result: resultType,
				          dropInfoList: DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
				          usedItems: DRBattleItemManager.Inst.GetInformationOfUsedItems(),
				          eventData: e_onSucceeded);
			}
			else
			{
				// クエストの結果を設定
				var e_onSucceeded = new DRNetworkEventDefault();

				e_onSucceeded.OnSuccess = OnGateQuestResultSuccess;

				ctrl.Init(questId,
				          goldAmount: DRPlayerManager.Inst.RefMoney,
				          clearRecord: null,
				          achievementIDs: DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
				          result: resultType,
				          dropInfoList: DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
				          usedItems: DRBattleItemManager.Inst.GetInformationOfUsedItems(),
				          eventData: e_onSucceeded);
			}
		}
	}
	
	// マジックストーンのショップを閉じるボタンを押した時
	public void OnCloseContinueMagicStoneShopButtonClick()
	{
		// 移動中でない場合
		if(IsSlideMoving == false)
		{
			StartCoroutine(StartSlideFadeOut(MagicStoneShopData, ContinueTopData));
		}
	}

	// ロビーを遊ぶ
	public void OnLobiPlayButtonClick()
	{

		Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>(){
			{"quest_name",new List<string>{DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.Name}}
		};
	}

	// クエスト選択に移動する
	public void OnGoToQuestSelectButtonClick()
	{
		// Unlike the guarded handlers, this one starts its slide without checking IsSlideMoving.
		StartCoroutine(GiveUpSlideFadeOut(LobiPlayData.RefMoveUIController));
	}

	// Continueを閉じる
	public void OnCloseContinueUI()
	{
		// 移動中でない場合
		if(IsSlideMoving == false)
		{
			// Only slides the top panel out; no other panel is shown afterward.
			StartCoroutine(CloseSlideFadeOut(ContinueTopData.RefMoveUIController));
		}
	}

	// 復讐のタイプを設定する
	public void SetContinueRevengeType(DRConstant.ERevengeType type)
	{
		RevengeType = type;
	}

	// ゲームオーバーエフェクトが終わった時
	private void WaitEndGameOverEffect()
	{
		IsGameOverEffectEnd = true;

		// クエストの制限時間がある
		if ( DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsContinueImpossible == true
		  || DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.TimeLimit != null
		  )
		{
			// 強制ギブアップ用
			ForcingGiveUpData.RefMoveUIController.InitializeMoveUI();
			// Quests that forbid continuing or have a time limit skip the continue choice: only
			// the forced give-up panel is shown, and the back-button input moves to it.
			ForcingGiveUpData.RefMoveUIController.StartMoveUI();
			ForcingGiveUpData.RefContinueUIObj.SetActive(true);
		
			ContinueTopData.RefBackButtonInput.enabled = false;
			ForcingGiveUpData.RefBackButtonInput.enabled = true;
		}
		else
		{
			// 上
			ContinueTopData.RefMoveUIController.InitializeMoveUI();
			// Otherwise the top panel gets the back-button input; in both branches
			// InitializeMoveUI runs before StartMoveUI.
			ContinueTopData.RefMoveUIController.StartMoveUI();
			ContinueTopData.RefContinueUIObj.SetActive(true);

			ContinueTopData.RefBackButtonInput.enabled = true;
			ForcingGiveUpData.RefBackButtonInput.enabled = false;
		}

		// 背景
		RefBackgroundObj.SetActive(true);
		// Rewinds the background fade before enabling and playing it, so it starts from its
		// initial value every time the screen opens.
		RefBackgroundTweenAlpha.ResetToBeginning();
		RefBackgroundTweenAlpha.enabled = true;
		RefBackgroundTweenAlpha.Play(true);

		CancelInvoke("WaitEndGameOverEffect");
	}

	// UIが横にスライドアウトしている
	private IEnumerator StartSlideFadeOut(ContinueUIData nowUI, ContinueUIData nextUI)
	{
		IsSlideMoving = true;

		nowUI.RefBackButtonInput.enabled = false;

		// シーン終了
		nowUI.RefMoveUIController.FinishScene();

		// MoveFinishedUICount counts the parts that have finished moving out. The loop yields one
		// frame at a time until that count reaches the list size, so 2 of 3 keeps waiting. If the
		// count never gets there, IsSlideMoving stays true and the guarded buttons stay blocked.
		while (nowUI.RefMoveUIController.MoveFinishedUICount < nowUI.RefMoveUIController.GetMoveUIListNum())
		{
			yield return 0;
		}

		// Cleared before the next panel starts sliding in, so its buttons accept taps during the
		// slide-in.
		IsSlideMoving = false;

		nowUI.RefContinueUIObj.SetActive(false);

		nextUI.RefBackButtonInput.enabled = true;
		nextUI.RefContinueUIObj.SetActive(true);
		nextUI.RefMoveUIController.InitializeMoveUI();
		nextUI.RefMoveUIController.StartMoveUI();


		StopCoroutine("StartSlideFadeOut");
	}

	// UIがスライドアウトしている
	private IEnumerator CloseSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
	{
		IsSlideMoving = true;

		// シーン終了
		slideFadeUIData.FinishScene();

		while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}
		
		IsSlideMoving = false;

		StopCoroutine("CloseSlideFadeOut");
	}

	// クエストをギブアップしたとき
	private IEnumerator GiveUpSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
	{
		IsSlideMoving = true;
		
		// シーン終了
		slideFadeUIData.FinishScene();
		
		while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}
		
		IsSlideMoving = false;

		// 戻るシーンが指定されている
		if(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName != string.Empty)
		{
			DRCommonUIUtility.ChangeScene(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName);
		}
		else
		{
			DRCommonUIUtility.ChangeScene("MainQuestCategoryScene");
		}

		StopCoroutine("GiveUpSlideFadeOut");
	}

	// クエストの結果を設定したときのコールバック
	private void OnQuestResultSuccess(DRPutQuestResultNetworkData resultData)
	{
		// Runs when the server accepts a non-gate result: the battle menu buttons are turned off,
		// and the scene changes once the LobiPlayData controller's slide-out finishes.
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
		
		StartCoroutine(GiveUpSlideFadeOut(LobiPlayData.RefMoveUIController));
	}

	/// <summary>
	/// For gate quests, the give-up panel chosen by the same condition as WaitEndGameOverEffect
	/// slides out and the LobiPlayData panel slides in; OnGoToQuestSelectButtonClick leaves the
	/// scene from there.
	/// </summary>
	private void OnGateQuestResultSuccess()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
		DRCommonUIUtility.RegisterLocalNotification();
		
		// クエストの制限時間がある
		if ( DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsContinueImpossible == true
		  || DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.TimeLimit != null
		  )
		{
			// 強制ギブアップ確認用
			StartCoroutine(StartSlideFadeOut(ForcingGiveUpData, LobiPlayData));
		}
		else
		{
			// ギブアップ確認用
			StartCoroutine(StartSlideFadeOut(GiveUpData, LobiPlayData));
		}
	}
}
