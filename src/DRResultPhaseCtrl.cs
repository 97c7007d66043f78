/*
 * Runs the result phase setup. On enable it records each player unit in the action log, resets
 * active gauges, face icon colours, shield and reinforce skills, and switches the common UI to
 * result settings. It then spawns the quest-end demo prefab, starts it with the phase manager's 3D
 * camera, swaps the demo effects, turns the 3D cameras off and queues each player's end-demo
 * movement. Finally it picks the win BGM, shows the phase UI and disables its own component.
 * OnFinishScene turns the 3D cameras back on and destroys the demo object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRResultPhaseCtrl : DRPhaseCtrlBase
{
	[SerializeField]
	private GameObject RefTestQuestEndDemoPf;	// クエスト終了演出生成用のPrefab.

	[SerializeField]
	private PlayerActionParam[] PlayerActionParams;	// プレイヤー行動親子クラス.

	[SerializeField]
	private float TurnEndTime;	// ターン終了時の時間.

	[SerializeField]
	private float AnimStartBeforeTurnEnd;	// TurnEndTimeから何秒前から行動を開始させるか.

	private GameObject TestQuestEndDemoObj;	// テスト用クエスト終了演出オブジェクト.
	/// <summary>
	/// Taken from the spawned demo object and used only to start the demo.
	/// </summary>
	private DRQuestEndDemo QuestEndDemo;	// クエスト終了演出.

	////////////////////////////////////////////////////////////////.
	// MonoBehaviour override.
	////////////////////////////////////////////////////////////////.

	protected void OnFinishScene()
	{
		// 劇場用クエスト後演出へのシーン移行の間.
		// 3D画面が見えたままになるので、カメラの状態を元に戻しておく.

		List<Camera> cameras = new List<Camera>();
		// The cameras are looked up again from their camera objects here; no list is carried over
		// from OnEnable.
		cameras.Add(DRBattleUtility.Inst.Ref3DCameraObj.GetComponentInChildren<Camera>());
		cameras.Add(DRBattleUtility.Inst.Ref3DMiddleCameraObj.GetComponentInChildren<Camera>());
		cameras.Add(DRBattleUtility.Inst.Ref3DForegroundCameraObj.GetComponentInChildren<Camera>());
		cameras.Add(DRBattleUtility.Inst.Ref3DBackgroundCameraObj.GetComponentInChildren<Camera>());
		foreach (Camera cam in cameras)
		{
			cam.camera.enabled = true;
		}
		DestroyEndDemo();

		// OnFinishSceneで消されてないケースがあるみたいなので、ここで消しておく. 
		NGUITools.SetActive(RefPhaseUIObj, false);

	}

	protected override void OnEnable()
	{
		base.OnEnable();

		foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			if (playerCtrl == null)
			{
				// skip
				continue;
			}
			//行動記録マネージャー　使用ユニット記録
			DRTemporaryGameData.DRActionLogData.SetUsedUnitInfo(
				playerCtrl.UnitData.ID,
				playerCtrl.UnitData.UnitBase.ID,
				playerCtrl.UnitData.HP,
				playerCtrl.UnitData.Attack,
				playerCtrl.NowSortOrder
			);
		}

		// ここで初期化しないと、味方との当たり判定により  アクティブゲージ上昇時にダメージが発生することも
		DRPlayerManager playerManager = DRPlayerManager.Inst;
		// Like the loops around it, this one skips null entries.
		for (int i = 0; i < playerManager.RefPlayerCtrls.Length; ++i)
		{
			if (playerManager.RefPlayerCtrls[i] == null)
			{
				// skip
				continue;
			}

			playerManager.RefPlayerCtrls[i].ResetActiveGauge(false);

			// 顔アイコンにかかっている色を戻しておく.
			playerManager.RefPlayerCtrls[i].FadeInFaceIconColor();
		}

		//追加：防御スキル・補助攻撃をリセット
		DRShieldSkillManager.Inst.AllReset();
		DRReinforceAttackManager.Inst.AllReset();

		// 共通UIを、リザルト用の設定に差し替える.
		DRBattleUtility.Inst.InitializeCommonUIBattleSettingOnResult();

		// リザルト開始通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnResultStarted", SendMessageOptions.DontRequireReceiver);

		// ようテスト用 クエスト終了演出生成.
		TestQuestEndDemoObj = DRUtility.Instantiate(RefTestQuestEndDemoPf, DRPhaseManager.Inst.TestDemoParent.transform);
		
		// Demo.
		QuestEndDemo = TestQuestEndDemoObj.GetComponent<DRQuestEndDemo>();
		QuestEndDemo.StartDemo(DRPhaseManager.Inst.Ref3DCamera);

		// オーディオ.
		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.BattleEnd);
		// The battle-end effect starts and the battle loop effect stops.
		DRBGCtrl.Inst.StopDemoEffect(DRQuestDemoCreator.DemoType.BattleLoop);

		// 3Dのメインカメラを切る.
		List<Camera> cameras = new List<Camera>();
		cameras.Add(DRBattleUtility.Inst.Ref3DCameraObj.GetComponentInChildren<Camera>());
		cameras.Add(DRBattleUtility.Inst.Ref3DMiddleCameraObj.GetComponentInChildren<Camera>());
		cameras.Add(DRBattleUtility.Inst.Ref3DForegroundCameraObj.GetComponentInChildren<Camera>());
		cameras.Add(DRBattleUtility.Inst.Ref3DBackgroundCameraObj.GetComponentInChildren<Camera>());
		foreach (Camera cam in cameras)
		{
			cam.camera.enabled = false;
		}
		for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
		{
			if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
			{
				// skip
				continue;
			}

			// PlayerActionParams is indexed by the same slot as RefPlayerCtrls, so it needs an
			// entry for every non-null slot. Each unit gets its own start time, target X/Z
			// position and Y rotation. All units share TurnEndTime, and the third value is
			// TurnEndTime minus AnimStartBeforeTurnEnd; for example, 3.0 and 0.5 give 2.5.
			DRPlayerManager.Inst.RefPlayerCtrls[i].SetQuestEndDemoMoveCmd(
				PlayerActionParams[i].TurnStartTime,
				TurnEndTime,
				TurnEndTime - AnimStartBeforeTurnEnd,
				new Vector3(PlayerActionParams[i].PosX, 0.0f, PlayerActionParams[i].PosZ),
				PlayerActionParams[i].RotY
			);
		}

		// Win01 is chosen when at least one special clear condition has succeeded; otherwise Win00
		// is used.
		string winBgmName = "BGM_Battle_Win00";
		if (DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs().Length > 0)
		{
			winBgmName = "BGM_Battle_Win01";
		}

		// リザルト用BGMを再生.
		//	※2014.12.03現在PhaseAfterCtrlで、クエスト後BGM停止の指示があるのでおそらくここで再生しても聞こえない
		SysGame.Sound.PlayBGM(winBgmName, 1.0f);

		DRHitComboManager.Inst.OnResultStarted();

		// OnFinishSceneで消されてないケースがあるみたいなので、ここではスクリプトのenableを有効にした後に、非アクティブにする. 
		NGUITools.SetActive(RefPhaseUIObj, true);

		// Disabling the component after this one-time setup stops Update from running, and Unity
		// calls OnDisable straight away.
		base.enabled = false;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

	}

	protected override void Update()
	{
		base.Update();
	}

	////////////////////////////////////////////////////////////////.
	// Public functions.
	////////////////////////////////////////////////////////////////.

	// テスト用クエスト終了演出オブジェクトの破棄.
	public void DestroyEndDemo()
	{
		// Destroy removes the object at the end of the frame. Clearing the field drops the
		// reference right away.
		Destroy(TestQuestEndDemoObj);		
		TestQuestEndDemoObj = null;

	}

	////////////////////////////////////////////////////////////////.
	// Private classes.
	////////////////////////////////////////////////////////////////.

	[System.Serializable]
	private class PlayerActionParam
	{
		/// <summary>
		/// One entry per player slot: target X and Z (Y is fixed at 0), Y rotation, and the time
		/// that unit starts moving.
		/// </summary>
		public float PosX;
		public float PosZ;
		public float RotY;
		public float TurnStartTime;
	}
}
