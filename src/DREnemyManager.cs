/*
 * Builds, runs and tears down the enemies of a battle. Stage formation data is turned into enemy
 * controller objects, one EnemyWaveInfo per wave, and each wave is kept with a matching list of
 * per-slot dead flags. WaveInfo, IsDeadWaveEnemyList and every per-frame method read the wave
 * chosen by DRPhaseManager's current tournament index, so a wave must be created before they are
 * used. Phase callbacks are passed on to each enemy controller. In the active phase, each frame
 * ticks skill delays, runs the timed battle schedule that picks which enemies use skills, and
 * spawns queued reinforcements. The class also handles helper waves, boss helpers, counter skills,
 * player penalties, deadline pushback and restoring a suspended battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRData;


/// <summary>
/// 敵管理
/// 
/// ステージの敵データから敵オブジェクトを配置～死亡・退去で削除まで
/// </summary>
public class DREnemyManager : DRCharacterManager
{
	/// Singleton インスタンス ※バトル用
	public static DREnemyManager Inst { get; protected set; }

/// 雑魚敵オブジェクト配置親トランスフォーム
	public Transform RefEnemysParentTrans;

/// 一時データ用の雑魚敵オブジェクト配置親トランスフォーム
	public Transform RefTempEnemyParentTrans;

/// 雑魚敵のプレハブ
	public GameObject RefPrefLesserEnemysObj;

/// 増援敵のプレハブ
	public GameObject RefPrefReinforcementEnemysObj;

/// サーヴァント（ムキダルマン）のプレハブ
	public GameObject RefPrefServantEnemysObj;

/// ダメージ表示親トランスフォーム
	public Transform RefDamageParentTrans;

/// HP表示バー親トランスフォーム
	public Transform RefHPSliderParentTrans;

/// HP表示バーのプレハブ
	public GameObject RefPrefHPSlider;

/// スキルカウンター親トランスフォーム
	public Transform RefSkillCountersParentTrans;

/// スキルカウンターのプレハブ
	public GameObject RefPrefSkillCounter;

/// スキル名ラベルのプレハブ
	[SerializeField] GameObject RefNameLabelPf;

/// スキルエフェクト表示用のプレハブ
	public GameObject RefPrefEnemySkill;

/// スキル前動作&キャストエフェクト表示用のプレハブ
	public GameObject RefPrefEnemySkillPrevAct;

/// 属性変化スキルエフェクト表示用のプレハブ
	public GameObject RefPrefEnemySkillElementChange;

/// フィーバー用敵特殊行動オーラエフェクト
	public GameObject RefFeverAuraEffectPf;

/// フィーバー用敵特殊行動 サインエフェクト
	public GameObject RefFeverSignEffectPf;

/// 特殊行動 タダイマユウエンシテイマス ラベル
	public GameObject RefHelperWarningLabelPf;

/// 援軍出現エフェクト
	public GameObject RefHelperAppearPf;

/// 援軍出現エフェクト 波
	public GameObject RefHelperWaveEffectPf;

/// 中ボス援軍出現
	public GameObject RefBossHelperEffectPf;

/// HP分断線エフェクト
	public GameObject RefHpPartitionLinePf;

	public GameObject RefAddHelperSignEffectPf;

/// 黒幕スキル 幕エフェクトオブジェクト
	public GameObject RefBlackCurtainEffectPf;

/// バトルスケジュール状態を表示するプレハブ
	public GameObject RefBattleShcedulePf;

/// 特殊行動 アイコン
	public GameObject RefSpecialActionIconPf;

/// スキルカウンター アイコン
	public GameObject RefReactSkillIconPf;

/// 特殊行動 アイコン
	public GameObject RefDangerIconPf;

/// 敵デバッフ表示のプレハブ
	public GameObject RefPrefEnemySkillPenalty;

/// サーヴァント管理
	public DREnemyServantManager RefServantManager;

/// 新スキル使用者情報
	private List<NewSkillData> NewSkillDatalist;

/// サーヴァント管理
	public DREnemyServantManager ServantManager { get { return RefServantManager; } }

	/// カウンター敵のカウントを始める敵
	public DREnemyCtrlBase RightEndCtrl { get; protected set; }
	/// <summary>
	/// The four edge enemies along X and Z are recomputed by CheckWaveEndEnemy from position plus
	/// scaled collision size. CheckWaveMove will not reorder movement while any of them is null.
	/// </summary>
	public DREnemyCtrlBase LeftEndCtrl { get; protected set; }
	public DREnemyCtrlBase DownEndCtrl { get; protected set; }
	public DREnemyCtrlBase UpEndCtrl { get; protected set; }

	/// コープ技の効果対象となるメンバー
	public List<DREnemyCtrlBase> CoopMemberList { get; private set; }

	/// プレイヤーの攻撃でダメージ受ける敵（サーヴァント）
	public List<DREnemyCtrlBase> PlayerDamageSkillTargetList { get; set; }

	/// プレイヤーの遠隔攻撃でダメージ受ける敵（サーヴァント）
	public List<DREnemySpecialShot> PlayerDamageSkillTargetSpecialShotList { get; set; }

	/// 黒幕スキルビヘイビア
	public DREnemySkillBlackCurtainEffect BlackCurtainEffectComp { get; private set; }

	/// 黒幕スキルオブジェクト
	public GameObject BlackCurtainEffectObj { get; set; }

	/// Timer: バトルスケジュール
	public float BattleScheduleWaitTime { get; private set; }

	/// バトルスケジュールで選出済みの敵マスタID
	public List<long> UsedBattleScheduleMasterIDs { get; protected set; }

	/// ドロップ情報
	public List<long> DroppedUnitWaveEnemyIDList { get; private set; }
	public List<long> DroppedEquipmentWaveEnemyIDList { get; private set; }
	public List<long> DroppedItemWaveEnemyIDList { get; private set; }
	/// <summary>
	/// These lists are created empty in OnStartScene. DelayDropItemList is drained by
	/// CreateDelayDropItem at most four entries per active frame.
	/// </summary>
	public List<DelayDropItemData> DelayDropItemList { get; private set; }
	/// スキル発動時の時間停止モード
	public DRConstant.EnemySkillTimeStopMode SkillTimeStopMode { get; set; }

	/// EventDataManagerから増援敵が出るべき数
	public int ShouldAppearSupportEnemyStack { get; protected set; }

	/// <summary>
	/// The init coroutines wait until these two counters match, and IsEndInitializeSetting reports
	/// true only when LoadCount is non-zero and equal to LoadedCount.
	/// </summary>
	public int LoadCount { get; set; }
	public int LoadedCount { get; set; }

	/// コープメンバーが揃っているかどうか
	public bool IsReadyCoopSkill { get; private set; }

	public bool IsUseStaticSkill { get; set; }

	/// 初期位置から移動し始めるかどうか
	public bool IsStartMove { get; set; }

	/// 援軍を召喚するかどうか
	public bool IsAddHelper { get; set; }

	/// 援軍を出しているフラグ
	public bool IsCreateHelper { get; set; }

	/// 援軍出しているかどうかを判断するフラグ
	public bool IsHelperWave { get; set; }

	/// デッドライン接戦後、デフォルトのPosXに戻るかどうか
	public bool IsMoveDeadlineDefaultPosX { get; set; }

	/// ウェーブの作り直し判定中フラグ
	public bool IsReCreatingWave { get; private set; }

	/// フィーバー中のスキル使用状態
	public bool IsFeverSkill { get; set; }

	/// ウェーブが作成されているかどうか
	public bool IsCreatedWave { get; private set; }

	/// スキルカウンター発動待ち敵リスト
	public Queue<SkillCounterEnemyData> InvocationCounterSkillMemberQueue { get; private set; }

	/// 相手の攻撃でカウンターを発動している最中かどうか
	public bool IsRunningCounter { get; protected set; }

	/// スキルカウンター発動時の「！」表示する間はtrue
	public bool IsWaitReactAppeal { get; set; }

	/// スキルカウンター対象のプレイヤースキル発動オブジェクト
	public GameObject ReactTargetPlayerSkillStartObj { get; private set; }

	/// 特攻相手の能力変更スキルの発動待ち状態かどうか
	public int InvocationElementChangeCount { get; set; }

	/// <summary>
	/// Holds the one live penalty effect. CreatePenaltySkill destroys any previous one before
	/// making a new one, and FinishPenaltySkill and OnFinishScene destroy it and clear this field.
	/// </summary>
	public DREnemySkillPenalty SkillPenalty { get; private set; }

	/// <summary>
	/// 全敵配置作成完了
	///   ロード中 || 全て生成 && 歩き終わり --> true
	/// </summary>
	public bool IsEndInitializeSetting
	{
		// Reports false until the wave coroutine sets IsCreatedWave, and also while nothing has
		// been counted as loading. For example, LoadCount 3 with LoadedCount 2 gives false, and 3
		// with 3 gives true.
		get
		{
			if (!IsCreatedWave) { return false; }

			// 一度も敵を作っていない
			if (LoadCount == 0) { return false; }

			return (LoadCount == LoadedCount);
		}
		// Assigning true does nothing. Assigning false zeroes both load counters, which is how the
		// scene hooks reset the ready state.
		protected set
		{
			if (value) { return; }
			LoadCount = 0;
			LoadedCount = 0;
		}
	}
	/// <summary>
	/// 現在のウェーブの敵キャラクター情報
	/// </summary>
	public EnemyWaveInfo WaveInfo
	{
		// A negative tournament index is clamped to 0, so before the first wave starts this
		// returns the first built wave. It returns null when no wave has been built yet, which
		// every method that dereferences WaveInfo depends on not happening.
		get {
			int waveInfoIndex = DRPhaseManager.Inst.NowTournament;
			waveInfoIndex = waveInfoIndex < 0 ? 0 : waveInfoIndex;
			return WaveInfoList.Count == 0 ? null : WaveInfoList[waveInfoIndex];
		}
		// Assignment appends a new wave rather than replacing the current one. InitializeWave
		// relies on this to build the list in wave order, and InitializeSameWave replaces an entry
		// directly through WaveInfoList instead.
		protected set { WaveInfoList.Add(value); }
	}
	/// <summary>
	/// This is the per-slot dead flag list of the current wave, indexed by formation slot number
	/// with the same clamp to index 0. Like WaveInfo, assigning it appends.
	/// </summary>
	public List<bool> IsDeadWaveEnemyList
	{ get {
			int index = DRPhaseManager.Inst.NowTournament;
			index = index < 0 ? 0 : index;
			return IsDeadWaveEnemyListList.Count == 0 ? null : IsDeadWaveEnemyListList[index]; }

		protected set {
			IsDeadWaveEnemyListList.Add(value);
		}
	}

	/// <summary>
	///  一次元リストに展開された全敵の移動スクリプト
	///</summary>
	public DREnemyWaveMoveCtrl WaveMoveCtrl
	{
		// The move controller is added to this GameObject the first time it is asked for, so every
		// later caller shares that one component.
		get
		{
			if(RootWaveMoveCtrl == null)
			{
				RootWaveMoveCtrl = gameObject.AddComponent<DREnemyWaveMoveCtrl>();
			}
	
			return RootWaveMoveCtrl;
		}
	}

	/// <summary>
	/// One entry per wave of the route, in route order. The list is replaced with a new empty list
	/// in OnFinishScene.
	/// </summary>
	private List<EnemyWaveInfo> WaveInfoList = new List<EnemyWaveInfo>();
	/// <summary>
	/// Kept parallel to WaveInfoList, so index n holds the slot dead flags of wave n.
	/// </summary>
	private List<List<bool>> IsDeadWaveEnemyListList = new List<List<bool>>();
	protected DREnemyWaveMoveCtrl RootWaveMoveCtrl;

	/// <summary>
	/// 現在出現中の敵キャラクターを全消去した時に、trueを返す
	/// </summary>
	public bool AreAllEnemiesDead
	{
		// True only when no enemy is listed as appeared, escaping or servant, and no reinforcement
		// is still waiting in the reserve queue.
		get { return 0 >= WaveInfo.AppearedCount && 0 >= WaveInfo.EscapeInfos.Count
				&& 0 >= WaveInfo.AppearedServants.Count && !(0 < WaveInfo.ReserveSupports.Count); }
	}

	/// <summary>
	/// 現在出現中の敵キャラクター及びサーヴァントGameObjectを全消去した時に、trueを返す
	/// </summary>
	public bool AreAllEnemiesCleared
	{
		// Counts GameObjects under the enemy parent rather than the tracked lists. It can
		// therefore differ from AreAllEnemiesDead while destroyed objects are still parented
		// there.
		get { return RefEnemysParentTrans.childCount <= 0; }
	}

	/// <summary> 敵キャラクター移動の加算値 </summary>
	public float SpeedUpSkillAddValue { get { return WaveMoveCtrl.SpeedUpSkillAddValue; } set { WaveMoveCtrl.SpeedUpSkillAddValue = value; } }

	/// <summary> 敵キャラクター移動のスピードレート </summary>
	public float SpeedRateByBulletTime { get { return WaveMoveCtrl.SpeedRateByBulletTime; } set { WaveMoveCtrl.SpeedRateByBulletTime = value; } }

	/// <summary>
	/// 中ボス援軍を置ける空き場所があるかどうか
	/// </summary>
	public bool IsBossHelperPlace
	{
		get
		{
			// Returns true as soon as any formation slot of the current wave is flagged dead. That
			// free slot is what AddBossHelper fills.
			for (int i = 0; i < IsDeadWaveEnemyList.Count; i++)
			{
				if (IsDeadWaveEnemyList[i])
				{
					return true;
				}
			}
			return false;
		}
	}

	/// 中ボスウェーブ短縮ボス出現待ち用
	private bool IsCutBattleScheduleTime;
	/// <summary>
	/// Set when a movement recompute is requested without forcing. LateUpdate then runs the
	/// recompute once, so several removals in one frame cost a single reorder.
	/// </summary>
	private bool IsCheckOrderMove;
	/// <summary>
	/// This caps the attempts of the retry loop in BattleSchedule. The counter is incremented
	/// before the test, so at most 19 draws are made per call.
	/// </summary>
	private const int maxScheduleChecks = 20;

	private DREnemyManager(){}
	/// <summary>
	/// All per-frame enemy work runs only in the Active phase and only while no enemy skill has
	/// stopped time. The reinforcement check runs every frame whatever the phase.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();

		if(DRPhaseManager.Inst != null && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
		{
			if (SkillTimeStopMode == DRConstant.EnemySkillTimeStopMode.None)
			{
				// バトルスケジュール
				if (0 < RefEnemysParentTrans.childCount)
				{
					// listCnt remembers the list size so the loop can notice when SubSkillDelay
					// removes an entry during the loop.
					int listCnt = WaveInfo.AppearedLesserInfos.Count;
					for (int i=0; i<WaveInfo.AppearedLesserInfos.Count; i++)
					{
						WaveInfo.AppearedLesserInfos[i].Ctrl.SubSkillDelay();
						
						// If an entry was removed, the index is stepped back so the element that
						// slid into this position is not skipped. For example, removing item 2 of
						// 5 makes the old item 3 the new item 2.
						if (listCnt > WaveInfo.AppearedLesserInfos.Count)
						{// Update中に全滅
							listCnt = WaveInfo.AppearedLesserInfos.Count;
							--i;
						}
					}

					listCnt = WaveInfo.AppearedServants.Count;
					for (int i=0; i<WaveInfo.AppearedServants.Count; i++)
					{
						WaveInfo.AppearedServants[i].Ctrl.SubSkillDelay ();
						
						if (listCnt > WaveInfo.AppearedServants.Count)
						{// Update中に全滅
							listCnt = WaveInfo.AppearedServants.Count;
							--i;
						}
					}

					if (WaveInfo.AppearedSupportInfo != null) {
						WaveInfo.AppearedSupportInfo.Ctrl.SubSkillDelay();
					}

					// The schedule timer only advances while at least one enemy object is parented
					// under the enemy root, and it uses the enemy-unit time group's delta.
					BattleScheduleWaitTime += DRTime.deltaTime [(int)DRTime.Group.EnemyUnit];

					// With IsCutBattleScheduleTime set, the wait is shortened to 1 second instead
					// of the wave's interval. For example, with an interval of 5, the schedule
					// fires once the accumulated time reaches 5, and the timer then drops back to
					// 0 with any excess discarded.
					if (BattleScheduleWaitTime >= (IsCutBattleScheduleTime ? 1.0f : DRPhaseManager.Inst.NowWaveData.BattleScheduleInterval))
					{
						TakeBattleSchedule();
						BattleScheduleWaitTime = 0.0f;
					}

					// 敵の防御スキルの更新
					DRShieldSkillManager.Inst.UpdateEnemyShieldTime();

					// 敵の防御低下スキルの更新
					DRDefenseDownSkillManager.Inst.UpdateDefenseDownTime();

					// 全天対応バリアの更新
					DREnemyBarrierManager.Inst.UpdateBarierTime();
				}

				// Drops are spawned even when no enemy objects remain, so drops from the last kill
				// of a wave still appear.
				CreateDelayDropItem();
			}
		}

		// 随時増援敵を出現させる
		if (CheckCanAppearReinforcementEnemy ()) {
			// A reinforcement appears when the pending count is positive and no reinforcement is
			// on the field. Each appearance uses up one from the count.
			StartAppearReinforcementEnemy ();
		}
	}

	/// <summary>
	/// This runs the deferred movement recompute after all Update calls, so positions changed this
	/// frame are included.
	/// </summary>
	private void LateUpdate()
	{
		if (!IsCreatedWave) { return; }

		if(IsCheckOrderMove)
		{
			CheckWaveMove(true);
		}
	}

	/// <summary>
	/// ウェーブ移動終了後の雑魚敵に対し、1技ボスの移動開始待ちを終了させる
	/// </summary>
	public void OnWaveMoveArrive()
	{
		WaveMoveCtrl.OnWaveMoveArrive ();
	}

	/// <summary>
	/// Whichever instance awoke most recently becomes the shared instance. OnDestroy clears it, so
	/// callers must check for null after the scene unloads.
	/// </summary>
	private void Awake ()
	{
		Inst = this;
	}

	private void OnDestroy()
	{
		Inst = null;
	}

	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	protected override void OnStartScene()
	{
		// Per-battle lists and counters are rebuilt here, so anything stored in them by an earlier
		// scene is dropped.
		base.OnStartScene();

		CoopMemberList = new List<DREnemyCtrlBase>();
		PlayerDamageSkillTargetList = new List<DREnemyCtrlBase>();
		PlayerDamageSkillTargetSpecialShotList = new List<DREnemySpecialShot>();
		NewSkillDatalist = new List<NewSkillData>();
		ShouldAppearSupportEnemyStack = 0;

		SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;

		IsStartMove = true;
		
		// Assigning false zeroes the load counters through the setter. The two assignments that
		// follow repeat that.
		IsEndInitializeSetting = false;
		LoadCount = 0;
		LoadedCount = 0;
		
		DroppedUnitWaveEnemyIDList = new List<long>();
		DroppedEquipmentWaveEnemyIDList = new List<long>();
		DroppedItemWaveEnemyIDList = new List<long>();
		DelayDropItemList = new List<DelayDropItemData>();
		IsCheckOrderMove = false;
		IsUseStaticSkill = false;
		InvocationCounterSkillMemberQueue = new Queue<SkillCounterEnemyData>();
		InvocationElementChangeCount = 0;
		// This touches WaveMoveCtrl, which also creates the move component if it does not yet
		// exist.
		WaveMoveCtrl.SpeedRateByBulletTime = 1.0f;
		RefEnemysParentTrans.localPosition = Vector3.zero;
		RefHPSliderParentTrans.gameObject.SetActive(true);
		RefSkillCountersParentTrans.gameObject.SetActive(true);
	}

	/// <summary>
	/// シーン終了時の処理
	/// </summary>
	void OnFinishScene ()
	{
		// Enemies under both the live parent and the staging parent are destroyed, then the wave
		// lists are replaced with new empty lists, so the next CreateWave builds every wave again.
		foreach (Transform trans in RefEnemysParentTrans)
		{
			Destroy (trans.gameObject);
		}
		foreach (Transform trans in RefTempEnemyParentTrans)
		{
			Destroy (trans.gameObject);
		}

		if (BlackCurtainEffectObj != null)
		{
			Destroy (BlackCurtainEffectObj);
			BlackCurtainEffectObj = null;
			BlackCurtainEffectComp = null;
		}

		if (SkillPenalty != null)
		{
			Destroy(SkillPenalty.gameObject);
			SkillPenalty = null;
		}

		
		// After this, WaveInfo returns null until waves are built again.
		WaveInfoList = new List<EnemyWaveInfo>();
		IsDeadWaveEnemyListList = new List<List<bool>>();
		DelayDropItemList.Clear();
		WaveMoveCtrl.FinishMove();
		IsEndInitializeSetting = false;
		LoadCount = 0;
		LoadedCount = 0;
		IsCheckOrderMove = false;
		IsUseStaticSkill = false;
		RefEnemysParentTrans.localPosition = Vector3.zero;

		// This stops wave-building coroutines and counter-appeal coroutines that are still
		// running, so they cannot touch the cleared state.
		StopAllCoroutines();
	}
	/// <summary>
	/// ストップウォッチ表示開始時に呼ばれる処理
	/// </summary>
	public void OnBattleStartStarted()
	{
		WaveMoveCtrl.Init();
	}

	/// <summary>
	/// プレイヤースキル発動開始時（ストップワッチコマンド表示終了時）に呼ばれるメソッド
	/// </summary>
	public void OnWaitStarted()
	{
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			info.Ctrl.OnWaitStarted ();
		}
	}

	/// <summary>
	/// 能動時（プレイヤーの攻撃開始時）に呼ばれる処理
	/// </summary>
	public void OnActiveStarted()
	{
		// Movement starts first and the edge recompute is forced immediately, so the reordering is
		// ready before any enemy gets its active callback.
		WaveMoveCtrl.StartMove ();
		CheckWaveMove (true);
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			info.Ctrl.OnActiveStarted ();
		}
	}

	/// <summary>
	/// デットライン停止時に呼ばれる処理
	/// </summary>
	public void OnDeadlineStarted()
	{
		// Wave movement stops first, then each appeared enemy is told about the deadline.
		WaveMoveCtrl.FinishMove ();
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
		    info.Ctrl.OnDeadlineStarted ();
		}

		// コマンド終了時に垂れ流しエフェクトを消去
		DRUtility.DestroyActivePhaseEffect();

		// The movement speed bonus is reset so a speed-up skill does not carry over past the
		// deadline stop.
		SpeedUpSkillAddValue = 0.0f;
	}

	/// <summary>
	/// フィーバー状態開始時に呼ばれる処理
	/// </summary>
	public void OnFeverModeStarted()
	{
		WaveMoveCtrl.FinishMove();

		// Only living lesser enemies are set to Idle. Null entries and dying ones are skipped,
		// because a dying enemy may still revive.
		for (int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++) {
			// 死亡中の敵の場合は生き返る可能性があるので除外
			if (WaveInfo.AppearedLesserInfos[i] == null || WaveInfo.AppearedLesserInfos[i].Ctrl.IsDying) {
				continue;
			}

			WaveInfo.AppearedLesserInfos[i].Ctrl.PushCmd(DRConstant.EnemyCmdType.Idle);
		}
	}

	/// <summary>
	/// インターバル開始時に呼ばれる処理
	/// </summary>
	public void OnIntervalStarted()
	{
		WaveMoveCtrl.FinishMove();
	}

	/// <summary>
	/// ウェーブ終了時に呼ばれるメソッド
	/// </summary>
	public void OnNextWaveStarted()
	{
		// The servant manager is stopped and disabled between waves. InitializeWave enables it
		// again for boss waves.
		if (ServantManager.enabled == true)
		{
			ServantManager.StopServant ();
			ServantManager.enabled = false;
		}

		WaveMoveCtrl.Init();

		// 念のため死亡時に落とす
		if (BlackCurtainEffectObj != null)
		{
			Destroy (BlackCurtainEffectObj);
			BlackCurtainEffectObj = null;
			BlackCurtainEffectComp = null;
		}
	}

	/// <summary>
	/// つづける選択時に呼ばれる処理
	/// </summary>
	public void OnContinueStarted()
	{
		WaveMoveCtrl.FinishMove();
	}

	/// <summary>
	/// チュートリアルのつづける開始時に呼ばれるもの
	/// </summary>
	public void OnTutorialContinueStarted()
	{
		WaveMoveCtrl.FinishMove();
	}

	/// <summary>
	/// 敵拠点破壊後の演出に入ったときに呼ばれるメソッド
	/// </summary>
	protected void OnFinishedAttackByAttackPhase()
	{
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			info.Ctrl.OnFinishedAttackByAttackPhase ();
		}
	}

	/// <summary>
	/// デッドライン接戦ダメージ開始時に呼ばれるメソッド
	/// </summary>
	public void OnDeadlineDamageStart()
	{
		// The damage handover runs as a coroutine, while the barrier reset below happens at once
		// in the same call.
		StartCoroutine(DeadlineDeliverDamage());

		// 全敵を対象にした全天対応バリアの判定をリセット
		DREnemyBarrierManager.Inst.AllReset();
	}

	IEnumerator DeadlineDeliverDamage()
	{
		// Nothing happens when there are no lesser enemies and no reinforcement on the field.
		if (0 >= WaveInfo.AppearedLesserInfos.Count && WaveInfo.AppearedSupportInfo == null)
		{
			yield break;
		}
		
		// One enemy is watched to decide when the attack has ended: the first lesser enemy, or
		// otherwise the active reinforcement. Only that enemy's command queue is checked.
		DREnemyCtrlBase CheckCtrl = 0 < WaveInfo.AppearedLesserInfos.Count ? WaveInfo.AppearedLesserInfos [0].Ctrl : WaveInfo.AppearedSupportInfo.Ctrl;
		if (0 < WaveInfo.AppearedLesserInfos.Count)
		{
			foreach(EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
			{
				Info.Ctrl.OnDeadlineDamageStart ();
			}
		}
		else
		{
			WaveInfo.AppearedSupportInfo.Ctrl.OnDeadlineDamageStart ();
		}

		// The coroutine waits frame by frame while the head of the watched enemy's command queue
		// is an attack command. It ends once the queue empties or holds a different command.
		while (0 < CheckCtrl.RefCmdList.Count && (CheckCtrl.RefCmdList.Peek () as DREnemyCmdAttack) != null)
		{
			yield return 0;
		}

		yield break;
	}


	/// <summary>
	/// デッドライン接戦終了による移動開始時
	/// </summary>
	public void OnDeadlineReturnToStartlineStart()
	{
		WaveMoveCtrl.StartStartLineState();
	}

	/// <summary>
	/// 敵のデッドライン接戦終了による移動が終わった時に呼ばれるメソッド
	/// </summary>
	public void OnDeadlineReturnToStartlineEnemyFinished()
	{
		WaveMoveCtrl.FinishMove();
	}

	/// <summary>
	/// Removes one appeared enemy from the current wave's bookkeeping and turns off its collision.
	/// This does not destroy the GameObject.
	/// </summary>
	public void DestroyEnemyObj(DREnemyCtrlBase ctrl)
	{
		if(ctrl == null)
		{
			return;
		}
		
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			if(info.Ctrl != ctrl)
			{
				continue;
			}

			// An enemy flagged to call support raises the pending reinforcement count as it
			// leaves, and Update then spawns one from the reserve queue.
			if (ctrl.IsCallSupportEnemy)
			{
				this.ShouldAppearSupportEnemyStack++;
			}
			WaveInfo.RemoveAppearEnemy (ctrl);
			ctrl.IsCollision = false;
			break;
		}

		// The edge recompute is deferred to LateUpdate, so the edge enemies are correct after the
		// removal.
		CheckWaveMove (false);
	}

	public void DestroyServantEnemyObj(DREnemyCtrlBase ctrl)
	{
		if(ctrl == null)
		{
			return;
		}
		
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedServants)
		{
			if(info.Ctrl != ctrl)
			{
				continue;
			}

			WaveInfo.RemoveServantEnemy (ctrl);
			ctrl.IsCollision = false;
			break;
		}
	}

	/// <summary>
	/// Destroys the objects of every appeared enemy, then replaces the current wave's entry with an
	/// empty EnemyWaveInfo. Reserve reinforcements and servants are not destroyed here.
	/// </summary>
	public void AllDestroyEnemyObj()
	{
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			Destroy (info.Ctrl.gameObject);
		}

		int waveInfoIndex = DRPhaseManager.Inst.NowTournament;
		waveInfoIndex = waveInfoIndex < 0 ? 0 : waveInfoIndex;
		// This uses the same clamped tournament index as the WaveInfo getter, so the slot replaced
		// is the one WaveInfo reads.
		WaveInfoList[waveInfoIndex] = new EnemyWaveInfo();
	}

	/// <summary>
	/// すべての敵がステータスにあった動きを始める
	/// </summary>
	public void StartMove()
	{
		// Only the first entry in the lesser list is passed true. When IsStartMove is false, for
		// example after NextWaveReady or ReCreateWave, enemies are placed at their next-wave start
		// positions instead of walking in.
		bool isFirstLesser = true;
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl lesser = info.Ctrl as DRLesserEnemyCtrl;
			if (lesser != null)
			{
				if(IsStartMove == true)
				{
					lesser.StartQuestStartMove(isFirstLesser);
				}
				else
				{
					lesser.SettingNextWaveStartPos();
				}
			}
			// This is cleared even when the entry is not a DRLesserEnemyCtrl, so the true flag
			// always goes to the list's first entry.
			isFirstLesser = false;
		}
	}

	/// <summary>
	/// ボスヘルパー敵キャラクター移動開始
	/// </summary>
	public void StartBossHelperMove()
	{
		bool isFirstLesser = true;
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			// Only boss helpers that are still waiting for their entry move are started, and their
			// flag is cleared, so a second call skips them.
			if(!info.Ctrl.IsBossHelperMove) { continue; }
			DRLesserEnemyCtrl lesser = info.Ctrl as DRLesserEnemyCtrl;
			if (lesser != null)
			{
				lesser.StartBossHelperMove(isFirstLesser);
			}
			info.Ctrl.IsBossHelperMove = false;
			isFirstLesser = false;
		}
	}


	public void StartMoveBossWave()
	{
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			DRLesserEnemyCtrl lesser = info.Ctrl as DRLesserEnemyCtrl;
			if(lesser != null)
			{
				lesser.StartQuestStartMove(false);
			}
		}
	}

	/// <summary>
	/// プレイヤーの死亡を確定させるステート変更処理
	/// </summary>
	public void SetCmdPlayerKill()
	{
		// Every lesser enemy and the active reinforcement receive the kill command. Servants do
		// not.
		DRConstant.EnemyCmdType nextCmd = DRConstant.EnemyCmdType.PlayerKill;
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			info.Ctrl.PushCmd (nextCmd);
		}

		if (WaveInfo.AppearedSupportInfo != null) {
			WaveInfo.AppearedSupportInfo.Ctrl.PushCmd(nextCmd);
		}
		SetDefaultFace();
	}

	/// <summary>
	/// 表情をデフォルトにするメソッド
	/// </summary>
	/// <param name="isForce">Fever中かどうか</param>
	public void SetDefaultFace(bool isForce=false)
	{
		// During a fever skill, faces are left alone unless the caller forces the reset.
		if(IsFeverSkill && !isForce) { return; }

		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			info.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			info.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}

		if (WaveInfo.AppearedSupportInfo != null) {
			WaveInfo.AppearedSupportInfo.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			WaveInfo.AppearedSupportInfo.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}
		
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedServants)
		{
			info.Ctrl.FacialAnimCtrl.StopMostPriorityAnim();
			info.Ctrl.FacialAnimCtrl.PlayAnim(DRConstant.FacialAnimType.Default);
		}
	}

	/// <summary>
	/// デバッグ用 現在のウェーブの敵を全て強制的に倒す
	/// </summary>
	public void KillAllEnemiesInWave()
	{
		// Each list is copied into a snapshot first, so the kill loops below do not iterate the
		// live wave lists while ForceDead runs.
		List<EnemyCtrlInfo> appearInfos = new List<EnemyCtrlInfo> ();
		foreach(EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			appearInfos.Add(info);
		}

		List<EnemyCtrlInfo> servantInfos = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo info in WaveInfo.AppearedServants)
		{
			servantInfos.Add(info);
		}

		List<DREnemyCtrlBase> escapeInfos = new List<DREnemyCtrlBase>();
		foreach(DREnemyCtrlBase ctrl in WaveInfo.EscapeInfos)
		{
			escapeInfos.Add(ctrl);
		}

		for(int i = 0; i < appearInfos.Count; i++)
		{
			if(appearInfos[i] != null && appearInfos[i].Ctrl != null)
			{
				appearInfos[i].Ctrl.ForceDead();
			}
		}

		for(int i = 0; i < servantInfos.Count; i++)
		{
			if(servantInfos[i] != null && servantInfos[i].Ctrl != null)
			{
				servantInfos[i].Ctrl.ForceDead();
			}
		}

		for(int i = 0; i < escapeInfos.Count; i++)
		{
			if(escapeInfos[i] != null)
			{
				escapeInfos[i].ForceDead();
			}
		}

		ServantManager.StopServant();
	}

	public void KillOwnersServants(DREnemyCtrlBase owner)
	{
		if(WaveInfo.AppearedServants.Count <= 0)
		{
			return;
		}

		List<EnemyCtrlInfo> servantInfos = new List<EnemyCtrlInfo>();
		foreach(EnemyCtrlInfo info in WaveInfo.AppearedServants)
		{
			servantInfos.Add(info);
		}

		for(int i = 0; i < servantInfos.Count; i++)
		{
			if(servantInfos[i] != null && servantInfos[i].Ctrl != null)
			{
				DRServantEnemyCtrl servantCtrl = servantInfos[i].Ctrl as DRServantEnemyCtrl;
				if(servantCtrl == null)
				{
					continue;
				}
				// Servants are matched to their owner by number. Servants of other owners, and
				// entries that are not DRServantEnemyCtrl, are left alive.
				if(servantCtrl.ServantOwnerNumber == owner.MyNumber)
				{
					servantInfos[i].Ctrl.ForceDead();
				}
			}
		}
	}

	public void KillOwnersSpecialShots(DREnemyCtrlBase owner)
	{
		// Shots are found by searching the shot parent's children, so only shots currently
		// parented there are checked.
		DREnemySpecialShot[] shots = DRBattleUtility.Inst.RefShotParentTrans.GetComponentsInChildren<DREnemySpecialShot>();
		foreach(DREnemySpecialShot shot in shots)
		{
			if(shot.Ctrl.MyNumber == owner.MyNumber)
			{
				shot.ForceDead();
			}
		}
	}

	public int GetBossCountInWave()
	{
		int bossCount = 0;

		foreach (EnemyCtrlInfo info in WaveInfo.AppearedInfos)
		{
			// Null entries and dying bosses are not counted.
			if(info != null && info.Ctrl != null && info.Ctrl.IsBoss && !info.Ctrl.IsDying)
			{
				++bossCount;
			}
		}

		return bossCount;
	}

	/// <summary>
	/// フィーバー状態終了に伴う敵キャラクターの状態をリセット
	/// </summary>
	public void ResetCoopSkillState(bool isUse)
	{
		// The ready flag is cleared before the members are reset. The deferred edge recompute then
		// includes any members that rejoined movement.
		IsReadyCoopSkill = false;
		for (int i = 0; i < CoopMemberList.Count; i++)
		{
			if (CoopMemberList[i] == null)
			{
				continue;
			}
			CoopMemberList[i].ResetCoopMenber(isUse);
		}

		CheckWaveMove (false);
	}

	public void SetCoopMemberList(List<DREnemyCtrlBase> list)
	{
		// The caller's list is stored as it is, not copied, and IsReadyCoopSkill blocks further
		// coop picks in BattleSchedule until ResetCoopSkillState runs.
		IsReadyCoopSkill = true;
		CoopMemberList = list;
	}

	public int GetNowCoopMemberCount()
	{
		if (CoopMemberList == null)
		{
			return 0;
		}

		int count = 0;

		// Counts members still able to take part: nulls, dying members and the coop parent are
		// excluded. For example, a parent plus three members with one dying gives 2.
		for (int i = 0; i < CoopMemberList.Count; i++)
		{
			if (CoopMemberList[i] == null)
			{
				continue;
			}

			if (CoopMemberList[i].IsDying)
			{
				continue;
			}

			if (CoopMemberList[i].IsCoopParent)
			{
				continue;
			}

			count++;
		}

		return count;
	}

	public void AddNewSkillUser(List<DREnemyCtrlBase> list, string skillName, int motionType)
	{
		// Queued skill users are handled first-in first-out: SkillUserPlayAnim acts on the head
		// entry and RemoveNewSkillUser drops it.
		NewSkillData newSkillData = new NewSkillData();
		newSkillData.User = list;
		newSkillData.SkillName = skillName;
		newSkillData.MotionType = motionType;

		NewSkillDatalist.Add(newSkillData);
	}
	public void RemoveNewSkillUser()
	{
		if(NewSkillDatalist.Count > 0)
		{
			// Does nothing on an empty queue.
			NewSkillDatalist.RemoveAt(0);
		}
	}
	public int GetNewSkillCount()
	{
		return NewSkillDatalist.Count;
	}

	/// <summary>
	/// 新スキル所持者	の動きをさせる
	/// </summary>	
	public void SkillUserPlayAnim()
	{
		if (NewSkillDatalist.Count == 0) {
			return;
		}

		// Motion type 1 maps to ActiveSkill1 and 2 to ActiveSkill2. Any other value, including 0,
		// maps to ActiveSkill3.
		DRConstant.AnimType motionType = 
			NewSkillDatalist [0].MotionType == 1 ? DRConstant.AnimType.ActiveSkill1 :
				NewSkillDatalist [0].MotionType == 2 ? DRConstant.AnimType.ActiveSkill2 : DRConstant.AnimType.ActiveSkill3;
		for (int i = 0; i < NewSkillDatalist[0].User.Count; i++) {
			if (NewSkillDatalist[0].User[i].IsDying) {
				continue;
			}
			// The face is locked to Default for the length of the skill animation that was just
			// started, read through NowAnimName right after PlayHighPriorityAnim.
			NewSkillDatalist[0].User[i].AnimCtrl.PlayHighPriorityAnim(motionType, true, 0.035f);

			// スキル発動中は表情をDefaultに固定
			NewSkillDatalist[0].User[i].FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Default,
				DRFacialAnimationCtrl.MostPriorityRank.Middle,
				NewSkillDatalist[0].User[i].AnimCtrl.RefAnim[NewSkillDatalist[0].User[i].AnimCtrl.NowAnimName].length);
			NewSkillDatalist[0].User[i].SetDelaySkill();
		}
	}

	/// <summary>
	/// 範囲スキルなどの発動可能待ち処理
	/// </summary>
	public void FeverSkillEnd()
	{
		IsFeverSkill = false;
		SpeedUpSkillAddValue = 0.0f;  // タイミングのずれでスキル加算値が掛け捨てになるのを防ぐ

		CheckWaveMove (false);

		SetDefaultFace ();
	}

	/// <summary>
	/// 黒幕スキルエフェクト生成処理
	/// </summary>
	public void CreateBlackCurtainSkillEffect(DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase owner)
	{
		// A new curtain object is only created when none exists, while Setting below runs on every
		// call. This lets a second curtain skill reuse the live effect.
		if (BlackCurtainEffectObj == null)
		{
			// 黒幕スキルエフェクト
			BlackCurtainEffectObj = DRUtility.Instantiate(RefBlackCurtainEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		}

		// 既にエフェクトがあった場合の処理（新規に作っても問題無いが、負荷から無かったときだけとする）
		if (BlackCurtainEffectObj != null)
		{
			// The behaviour is looked up again each call, so BlackCurtainEffectComp always refers
			// to the current object.
			BlackCurtainEffectComp = BlackCurtainEffectObj.GetComponentInChildren<DREnemySkillBlackCurtainEffect>();
			BlackCurtainEffectComp.Setting(skill, owner);
		}
	}

	/// <summary>
	/// ペナルティーバフエフェクト生成処理
	/// </summary>
	public void CreatePenaltySkill(DREnemyCtrlBase user, DRDataEnemyPenaltySkill penaltySkill)
	{
		// An older penalty effect is destroyed before the new one is created, so at most one
		// penalty effect is live.
		if (this.SkillPenalty != null)
		{
			// 前回のを残しておくと、再会処理が煩雑になるので、クリアしてしまう
			Destroy(SkillPenalty.gameObject);
			SkillPenalty = null;
		}
		DRPlayerPenaltyManager penaltyManager = DRPlayerPenaltyManager.Inst;
		penaltyManager.PenaltyUser = user;
		penaltyManager.ActivePenalty = penaltySkill;

		GameObject penaltyObj = DRUtility.Instantiate(RefPrefEnemySkillPenalty, DRPlayerManager.Inst.RefSkill2DParent.transform);
		SkillPenalty = penaltyObj.GetComponent<DREnemySkillPenalty>();
		SkillPenalty.Setting(user, penaltySkill);
		SkillPenalty.Initialize(false);
	}

	/// <summary>
	/// ペナルティーバフ終了処理
	/// </summary>
	public void FinishPenaltySkill(DREnemyCtrlBase user)
	{
		if (SkillPenalty != null)
		{
			Destroy(SkillPenalty.gameObject);
			SkillPenalty = null;
		}
		// Clearing the user and active penalty on DRPlayerPenaltyManager ends the penalty state,
		// and then every penalty icon slot is removed.
		DRPlayerPenaltyManager penaltyManager = DRPlayerPenaltyManager.Inst;
		penaltyManager.PenaltyUser = null;
		penaltyManager.ActivePenalty = null;

		// ペナルティーアイコンが残っていたら、消しておく
		for (int i = 0; i < penaltyManager.PenaltyTarget.Length; ++i)
		{
			// This destroys each target slot index from 0 up to the PenaltyTarget length, whether
			// or not that slot currently shows an icon.
			penaltyManager.DestroyPenaltyIcon(i);
		}
		
		// ペナルティーでレベルラベルをグレーアウトにしていた場合は、通常時に戻しておく
		DRPlayerManager.Inst.RefPlayerLevelLabelCtrl.StopSwitchLevelLabel();
		
		DRPlayerPenaltyManager.Inst.DestroyVenomObject();

		// ペナルティー終了ラベル
		GameObject labelObj = DRUtility.Instantiate(RefNameLabelPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
		DREnemySkillNameLabelComponent labelComp = labelObj.GetComponent<DREnemySkillNameLabelComponent>();
		Transform labelTrans = labelObj.transform;
		// The label's Y position is picked by whether the user stands at negative local Z, using
		// the shared skill label placement.
		labelTrans.localPosition = new Vector3(0.0f, DREnemySkillNameLabelManager.Inst.GetLabelPosY(labelObj, user.MyTransform.localPosition.z < 0.0f, false), 0.0f);
		labelComp.RefSkillNameLabel.text =  DRData.DRDataManager.Instance.ParameterManager.BattleParameters.BattleSkillPenaltyEnd;
		labelComp.RefSkillNameLabel.color = DRConstant.NothingColor;
		
		// SE
		SysGame.Sound.PlaySE("SE_Btl_Skill_Penalty_End");
	}

	/// <summary>
	/// ペナルティーバフエフェクト再生成処理
	/// </summary>
	public void ResumePenaltySkill(DREnemyCtrlBase user, DRDataEnemyPenaltySkill penaltySkill)
	{
		// Unlike CreatePenaltySkill, any existing effect is not destroyed first, and
		// Initialize(true) marks the effect as resumed.
		DRPlayerPenaltyManager penaltyManager = DRPlayerPenaltyManager.Inst;
		penaltyManager.PenaltyUser = user;
		penaltyManager.ActivePenalty = penaltySkill;

		GameObject penaltyObj = DRUtility.Instantiate(RefPrefEnemySkillPenalty, DRPlayerManager.Inst.RefSkill2DParent.transform);
		SkillPenalty = penaltyObj.GetComponent<DREnemySkillPenalty>();
		SkillPenalty.Setting(user, penaltySkill);
		SkillPenalty.Initialize(true);
	}
	/// <summary>
	/// 新スキル使用待ち敵リストを利用して使用待ち敵のアニメを再生する
	/// </summary>	
	public void SetSkillCounter()
	{
		// Every queued skill user plays its animation in FIFO order, and the queue is left empty.
		while (GetNewSkillCount() > 0) {
			SkillUserPlayAnim ();
			RemoveNewSkillUser ();
		}

		CheckWaveMove(false);
	}
	/// <summary>
	/// The schedule runs first so that enemies queued by it can be animated in the same call.
	/// </summary>
	public void TakeBattleSchedule()
	{
		BattleSchedule();

		SetSkillCounter ();
	}

	public void StartCounterSkill(GameObject playerSkillStartObj)
	{
		ReactTargetPlayerSkillStartObj = playerSkillStartObj;
		// If the player is dying, the counter is cancelled: the counter queue is cleared, every
		// appeared enemy's react icon is reset, and every DRTime group is returned to scale 1.
		if (DRPlayerManager.Inst.IsDying) {
			// カウンター中のプレイヤー死亡による敵のアニメーション固定が解除されないので、要解除処理。
			Inst.IsRunningCounter = false;
			// 強制的にカウンター発動処理をキャンセル
			InvocationCounterSkillMemberQueue.Clear ();		// スキル発動中の演出停止中の解除のため以下の処理より先に行う

			// カウント中の敵を停止状態から復帰させる
			for (int i = 0; i < Inst.WaveInfo.AppearedInfos.Count; i++) {
				Inst.WaveInfo.AppearedInfos[i].Ctrl.SwitchReactSkillIconLayer (false, false);
			}

			for (int i = 0; i < DRTime.GroupCount; ++i)
			{
				DRTime.SetTimeScale((DRTime.Group)i, 1.0f);
			}
			return;
		}

		List<SkillCounterEnemyData> reactEnemyDataList = new List<SkillCounterEnemyData>();
		bool isDead = false;
		SkillCounterEnemyData enemyData = null;
		// Entries are dequeued until a living enemy comes up. If the queue runs out first, the
		// counter sequence ends through FinishCounterSkill.
		do {
			if (InvocationCounterSkillMemberQueue.Count <= 0) {
				FinishCounterSkill ();
				return;
			}
			// アニメの演出に使うので取り出した時点のListを作っておく
			reactEnemyDataList = new List<SkillCounterEnemyData> (InvocationCounterSkillMemberQueue.ToArray ());
			// The snapshot above is taken before this dequeue, so the enemy about to act stays
			// first in the list used for the appeal animation.
			enemyData = InvocationCounterSkillMemberQueue.Dequeue ();
			isDead = enemyData.ctrl.IsDying == true;
		} while (isDead == true);

		IsWaitReactAppeal = true;
		IsRunningCounter = true;

		enemyData.ctrl.CounterTitleName = enemyData.counterData.Name;

		enemyData.ctrl.StartCounterSkill (enemyData);
		// The appeal coroutine only starts if the enemy's StartCounterSkill left the flag set.
		if (IsWaitReactAppeal) {
			StartCoroutine (WaitReactAppeal (reactEnemyDataList));
		}
	}
	private IEnumerator WaitReactAppeal(List<SkillCounterEnemyData> reactEnemyDataList)
	{
		// After 0.2 seconds the react icon layer is switched on for the snapshot, with the appeal
		// flag set only for index 0. After another 0.4 seconds IsWaitReactAppeal is cleared.
		yield return new WaitForSeconds (0.2f);
		for (int i = 0; i < reactEnemyDataList.Count; i++) {

			bool isAppeal = false;
			// Index 0 is the enemy now counter-attacking, so only it shows the appeal.
			if (i == 0) {
				isAppeal = true;
			}
			reactEnemyDataList [i].ctrl.SwitchReactSkillIconLayer (true, isAppeal);
		}
		yield return new WaitForSeconds (0.4f);
		IsWaitReactAppeal = false;
	}

	private void FinishCounterSkill()
	{
		// 発動者以外の止めている敵を元に戻す処理
		Inst.IsRunningCounter = false;

		// Every appeared enemy's react icon layer is switched off, whether or not it was queued.
		for (int i = 0; i < Inst.WaveInfo.AppearedInfos.Count; i++) {
			Inst.WaveInfo.AppearedInfos[i].Ctrl.SwitchReactSkillIconLayer (false, false);
		}

		DRBattleUtility.Inst.BroadcastMessageForControllers("OnPlayerSkillFinished", SendMessageOptions.DontRequireReceiver);

		// カウント対象のプレイヤースキルオブジェクトを削除
		if(ReactTargetPlayerSkillStartObj != null)
		{
			// The player skill object that triggered the counter is destroyed once the whole
			// counter chain has finished.
			GameObject.Destroy(ReactTargetPlayerSkillStartObj);
		}
	}


	/// <summary>
	/// ウェーブの作成開始
	/// </summary>
	public void CreateWave()
	{
		// Wave-level state is reset here, and building is queued through
		// DRMultiThreadUtility.AddAction, which starts InitializeWave as a coroutine.
		// IsCreatedWave stays false until that coroutine sets it.
		BattleScheduleWaitTime = 0.0f;
		UsedBattleScheduleMasterIDs = new List<long> ();
		IsReadyCoopSkill = false;
		SpeedUpSkillAddValue = 0.0f;
		IsAddHelper = false;
		IsHelperWave = false;
		IsCheckOrderMove = false;
		IsCreatedWave = false;
		// The coroutine is started inside the queued action, so the wave is not built within this
		// call.
		DRMultiThreadUtility.AddAction (() => {
			StartCoroutine(InitializeWave ());
		}, true);
	}

	/// <summary>
	/// 現在のウェーブを作り直す用のメソッド
	/// </summary>
	public void ReCreateWave()
	{
		BattleScheduleWaitTime = 0.0f;
		// IsReCreatingWave stays true until InitializeSameWave has replaced the wave.
		IsReCreatingWave = true;
		UsedBattleScheduleMasterIDs = new List<long> ();
		IsReadyCoopSkill = false;
		SpeedUpSkillAddValue = 0.0f;
		IsAddHelper = false;
		IsHelperWave = false;
		// Setting this false makes the closing StartMove place enemies at next-wave start
		// positions instead of replaying the entry walk.
		IsStartMove = false;
		IsCheckOrderMove = false;
		IsCreatedWave = false;
		
		DRMultiThreadUtility.AddAction (() => {
			StartCoroutine(InitializeSameWave ());
		}, true);
	}

	/// <summary>
	/// 次ウェーブに行くときに行う「ウェーブ開始前の次ウェーブデータ設定」の準備を行うメソッド
	/// （次ウェーブデータ設定実行時のメソッドはDRPhaseMainBattlesの中に居る）
	/// </summary>
	public void NextWaveReady(bool isWait=false, float move=0.0f)
	{
		// The enemy root is moved to Z 26.25, and IsStartMove is cleared so StartMove uses
		// next-wave start positions.
		Vector3 tPos = RefEnemysParentTrans.localPosition;
		tPos.z = 26.25f;
		RefEnemysParentTrans.localPosition = tPos;
		IsStartMove = false;
	}
	
	public void CheckWaveMove(bool isForceCheck=false)
	{
		// A forced call refreshes the schedule-time shortcut and the edge enemies at once, then
		// reorders movement.
		if(isForceCheck)
		{
			CheckBattleScheduleTime();
			CheckWaveEndEnemy ();
			// If no edges could be found, for example with no lesser enemy and no reinforcement,
			// the method returns without reordering and leaves any pending flag set.
			if(RightEndCtrl == null || LeftEndCtrl == null || DownEndCtrl == null || UpEndCtrl == null)
			{
				return;
			}
			WaveMoveCtrl.ReOderMove ();
			IsCheckOrderMove = false;
		}
		else
		{
			// A non-forced call only marks the recompute, and LateUpdate performs it.
			IsCheckOrderMove = true;
		}
	}
	/// <summary>
	/// ヘルパーウェーブを作成するメソッド
	/// </summary>
	public void CreateHelperWave()
	{
		// State is reset as in CreateWave, plus the helper flags, and collision registration is
		// cleared before InitializeHelperWave registers the new enemies.
		BattleScheduleWaitTime = 0.0f;
		IsCreateHelper = true;
		IsStartMove = true;
		UsedBattleScheduleMasterIDs = new List<long> ();
		IsReadyCoopSkill = false;
		IsAddHelper = false;
		IsHelperWave = true;
		IsCheckOrderMove = false;
		IsCreatedWave = false;
		SpeedUpSkillAddValue = 0.0f;

		// Collision is reset before the coroutine is queued, so the new helpers are added to a
		// fresh collision set.
		DRCollisionManager.Inst.Reset ();
		DRMultiThreadUtility.AddAction (() => {
			StartCoroutine(InitializeHelperWave ());
		}, true);
	}

	/// <summary>
	///中ボス援軍出現処理
	/// </summary>
	public void CreateBossHelper()
	{
		// Wave lists and counters are not reset. AddBossHelper adds enemies into the existing
		// current wave.
		IsCreateHelper = true;
		IsStartMove = true;
		IsCheckOrderMove = false;
		IsCreatedWave = false;
		
		DRMultiThreadUtility.AddAction (() => {
			StartCoroutine(AddBossHelper());
		}, true);
	}

	/// <summary>
	/// 配置位置ごとの死亡フラグを設定するメソッド
	/// </summary>
	public void SetIsDead(int n, bool isDead)
	{
		// An index outside the current slot list is ignored.
		if(n < 0 || n >= IsDeadWaveEnemyList.Count)
		{
			return;
		}

		IsDeadWaveEnemyList[n] = isDead;
	}

	/// <summary>
	/// 敵の親オブジェクトをaddPos分だけZ方向に動かす
	/// </summary>
	public void EnemyParentMove(float addPos)
	{
		Vector3 tempPos = RefEnemysParentTrans.localPosition;
		tempPos.z += addPos;
		// The Z position is clamped at 0. For example, at Z 5 with addPos -8 the root stops at 0,
		// not -3.
		if(tempPos.z < 0.0f)
		{
			tempPos.z = 0.0f;
		}
		RefEnemysParentTrans.localPosition = tempPos;
	}

	/// <summary>
	///  <para>新しいウェーブの移動完了メソッド</para>
	///  移動完了後のゲームバトル開始の初期化処理
	///</summary>
	public void NewWaveMoveEnd()
	{
        // The root returns to the origin and only the first DRLesserEnemyCtrl in the list receives
        // OnBattleStartMoveFinished.
        RefEnemysParentTrans.localPosition = Vector3.zero;
        // カウント計算を始める敵オブジェクトを決定できる状態になったので計算
        foreach (EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
        {
            DRLesserEnemyCtrl Lesser = Info.Ctrl as DRLesserEnemyCtrl;
            if(Lesser == null)
            {
                continue;
            }

            Lesser.OnBattleStartMoveFinished();
            break;
        }
    }

    /// <summary>
    /// Same as NewWaveMoveEnd, except the enemy root position is left unchanged.
    /// </summary>
    public void NewWaveMoveEndBoss()
    {
        // カウント計算を始める敵オブジェクトを決定できる状態になったので計算
        foreach (EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
        {
            DRLesserEnemyCtrl Lesser = Info.Ctrl as DRLesserEnemyCtrl;
            if(Lesser == null)
            {
                continue;
            }

            Lesser.OnBattleStartMoveFinished();
            break;
        }
    }

    /// <summary>
    /// イベントウェーブかどうかの判定メソッド（trueがイベントウェーブ、falseが通常ウェーブ）
    /// </summary>
    public bool IsEventWave()
    {
        // Every wave type other than Legion counts as an event wave.
        if(DRPhaseManager.Inst.NowWaveData.Type != EWaveType.Legion)
        {
            return true;
        }
        return false;
    }

    public void MoveEventWaveEnemies()
    {
        // Each lesser enemy is placed 30 units along Z beyond its start-move origin.
        Vector3 moveDiff = new Vector3(0.0f, 0.0f, 30.0f);

        foreach (EnemyCtrlInfo Info in WaveInfo.AppearedLesserInfos)
        {
            DRLesserEnemyCtrl Lesser = Info.Ctrl as DRLesserEnemyCtrl;
            if (Lesser != null)
            {
                Lesser.MyTransform.localPosition = Lesser.StartMoveFrom + moveDiff;
            }
        }
    }

	/// <summary>
	/// デッドライン押し返しの移動コマンドを設定する
	/// </summary>
	public void SetDeadLineMoveCmd(float slideValue)
	{
		// The cast result is used without a null check, so the DeadLineBack command pushed on a
		// lesser enemy must be a DREnemyCmdDeadLineBack.
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			(info.Ctrl.PushCmd (DRConstant.EnemyCmdType.DeadLineBack) as DREnemyCmdDeadLineBack).DoMovePosition (slideValue);
		}

		if (WaveInfo.IsAppearedSupportEnemy) {
			DREnemyCmdDeadLineBack cmd = WaveInfo.AppearedSupportInfo.Ctrl.PushCmd (DRConstant.EnemyCmdType.DeadLineBack) as DREnemyCmdDeadLineBack;
			if (cmd != null) { 
				cmd.DoMovePosition (slideValue);
			}
		}

		// The servant manager gets the pushback whenever the servant list exists, even if it is
		// empty.
		if(WaveInfo.AppearedServants != null)
		{
			ServantManager.AddDeadlineMove(slideValue);
		}
		if (WaveInfo.AppearedServants.Count > 0) {
			foreach (EnemyCtrlInfo servant in WaveInfo.AppearedServants) {		
				// Among servants, only mole-behaviour ones whose current command is an escape get
				// the pushback. Escaping enemies in EscapeInfos are handled the same way below.
				if(!servant.Ctrl.IsMoleBehavior)
				{
					continue;
				}

				DREnemyCmdEscape cmd = servant.Ctrl.NowCmd as DREnemyCmdEscape;
				if (cmd == null) {
					continue;
				}
				cmd.SetDeadlineMove(slideValue);
			}
		}

		if(WaveInfo.EscapeInfos.Count > 0)
		{
			for(int i = 0; i < WaveInfo.EscapeInfos.Count; i++)
			{
				DREnemyCtrlBase escape = WaveInfo.EscapeInfos[i];
				if(escape == null)
				{
					continue;
				}
				DREnemyCmdEscape cmd = escape.NowCmd as DREnemyCmdEscape;
				if(cmd == null)
				{
					continue;
				}
				cmd.SetDeadlineMove(slideValue);
			}
		}
	}

	/// <summary>
	/// デッドライン押し返しから元の位置に戻すためのPushCmdメソッド
	/// </summary>
	public void SetDefaultPosMoveCmd()
	{
		// Lesser enemies walk back to their default X. If none remain, the reinforcement walks to
		// X 0 instead.
		IsMoveDeadlineDefaultPosX = true;

		if (WaveInfo.AppearedLesserInfos.Count > 0)
		{
			bool isFirst = true;
			foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
			{
				Vector3 toPos = info.Ctrl.MyTransform.localPosition;
				toPos.x = info.Ctrl.DefaultPosX;
				DREnemyCmdWalk cmd = info.Ctrl.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
				// Only the first walker gets the finish callback, so the return-finished handler
				// runs once for the group.
				if(isFirst)
				{
					cmd.DoMovePosition(4.0f,
					                   info.Ctrl.MyTransform.localPosition,
					                   toPos,
					                   info.Ctrl.OnDeadlineReturnToDefaultPosXFinished,
					                   DRConstant.AnimType.Walk,
					                   false,
					                   false);
					isFirst = false;
				}
				else
				{
					cmd.DoMovePosition(4.0f,
					                   info.Ctrl.MyTransform.localPosition,
					                   toPos,
					                   null,
					                   DRConstant.AnimType.Walk,
					                   false,
					                   false);
				}
			}
		}
		else if (WaveInfo.AppearedSupportInfo != null)
		{
			DREnemyCtrlBase Ctrl = WaveInfo.AppearedSupportInfo.Ctrl;

			Vector3 toPos = Ctrl.MyTransform.localPosition;
			// The reinforcement returns to X 0 rather than to a stored default.
			toPos.x = 0.0f;
			DREnemyCmdWalk cmd = Ctrl.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
			cmd.DoMovePosition(4.0f,
			                 Ctrl.MyTransform.localPosition,
			                 toPos,
			                 Ctrl.OnDeadlineReturnToDefaultPosXFinished,
			                 DRConstant.AnimType.Walk,
			                 false,
			                 false);
		}
	}

	/// <summary>
	/// バトル中途再会時の復元処理
	/// </summary>
	public void BattleResume()
	{
		// Restore runs only once: the flag is cleared at the end of the block.
		if(DRBattleResumeManager.IsResumeEnemyHp)
		{
			bool isBossWave = DRPhaseManager.Inst.NowWaveData.Type == EWaveType.Boss;
			DRShieldSkillManager shieldManager = DRShieldSkillManager.Inst;
			DRDefenseDownSkillManager defenseDownManager = DRDefenseDownSkillManager.Inst;
			
			for(int i=0; i<WaveInfo.AppearedLesserInfos.Count; i++)
			{
				DREnemyCtrlBase ctrl = WaveInfo.AppearedLesserInfos[i].Ctrl;
				// key is the formation slot number, used below to flag the slot as dead.
				int key = ctrl.MyNumber;
				
				int index = DRBattleResumeManager.EnemyData.GetIndex(ctrl.MyNumber);
				if(index >= 0)
				{
					ctrl.InstanceData.Hp = DRBattleResumeManager.EnemyData.Hp[index];

					ctrl.ResumeHpPartition();

					ctrl.IsBossHelper = DRBattleResumeManager.EnemyData.IsBossHelper[index];
					
					// 防御スキル
					int shieldIndex = DRBattleResumeManager.EnemyData.GetShieldIndex(ctrl.MyNumber);
					if(shieldIndex >= 0)
					{
						DRBattleResumeManager.EnemyResumeData.EnemyShieldResumeData shieldData = DRBattleResumeManager.EnemyData.EnemyShieldData[shieldIndex];
						shieldManager.ResumeEnemyShieldIcon(ctrl,
															shieldData.Element,
															shieldData.ShieldBaseTime,
															shieldData.ShieldRemainTime,
															shieldData.ShieldReduceRatio);
					}
					
					// 防御低下スキル
					int defenseDownIndex = DRBattleResumeManager.EnemyData.GetDefenseDownIndex(ctrl.MyNumber);
					if(defenseDownIndex >= 0)
					{
						DRBattleResumeManager.EnemyResumeData.EnemyDefenseDownResumeData defenseDownData = DRBattleResumeManager.EnemyData.EnemyDefenseDownData[defenseDownIndex];
						defenseDownManager.Resume(ctrl,
														defenseDownData.DefenseDownBaseTime,
														defenseDownData.DefenseDownRemainTime,
														defenseDownData.DefenseDownRatio);
					}
				}
				else
				{
					// An enemy with no saved data was dead when the battle was suspended. On a
					// boss wave its slot is flagged dead, so boss helpers can fill it.
					if (isBossWave) {
						IsDeadWaveEnemyList[key] = true;
					}

					WaveInfo.RemoveAppearEnemy(ctrl);
					// The index steps back because RemoveAppearEnemy just removed this entry from
					// the list being walked.
					i--;
				}
			}

			if(0 < WaveInfo.ReserveSupports.Count)
			{
				int reserveCount = WaveInfo.ReserveSupports.Count;
				// The saved number of reinforcements still in play is the saved reserve count plus
				// one if one was on the field. Surplus entries are dequeued from the front and
				// trashed. For example, 3 queued with a save of 1 reserve plus an active one
				// leaves 2.
				int activeCount = DRBattleResumeManager.EnemyData.ReserveSupportCount + (DRBattleResumeManager.EnemyData.IsActiveSupport ? 1 : 0);
				if(reserveCount > activeCount)
				{
					for(int i = 0, max = reserveCount - activeCount; i < max; i++)
					{
						EnemyCtrlInfo info = WaveInfo.ReserveSupports.Dequeue();
						info.Ctrl.gameObject.SetActive(false);
						DRUtility.AddBattleTrash(info.Ctrl.gameObject);
					}
				}
			}

			// 再会処理内で対象となる敵のみをリストに入れなおす
			WaveInfo.CounterInfos.Clear();
			// The counter list is rebuilt from the surviving lesser enemies whose ability table
			// has a react skill.
			List<EnemyCtrlInfo> reactorList = WaveInfo.AppearedLesserInfos.FindAll((EnemyCtrlInfo enemy) => 
			                                                                        { return enemy.Ctrl.EnemyUnitData.BattleAbilityTable.HasReactSkill == true; } );
			for(int i = 0; i < reactorList.Count; ++i)
			{
				WaveInfo.SetCounterCtrl(reactorList[i].Ctrl);
			}

			DRBattleResumeManager.IsResumeEnemyHp = false;
		}
	}

	/// <summary>
	/// 中断再開時に発生源である増援敵が存在する場合に生成を行う処理
	/// </summary>
	public void ResumeActiveSupportEnemy()
	{
		// This mirrors StartAppearReinforcementEnemy: the pending count drops by one, the head of
		// the reserve queue appears, and its saved HP is put back.
		ShouldAppearSupportEnemyStack--;
		DRReinforcementEnemyCtrl ctrl = WaveInfo.ReserveSupports.Dequeue().Ctrl as DRReinforcementEnemyCtrl;
		GameObject go = ctrl.gameObject;
		NGUITools.SetActive(go, true);
		ctrl.ShadowSyncPosition.gameObject.SetActive(true);
		WaveInfo.AddAppearEnemy(-1, -1, ctrl);
		WaveInfo.AppearedSupportInfo.Ctrl.InstanceData.Hp = DRBattleResumeManager.EnemyData.ActiveSupportEnemyHp;
		WaveInfo.AppearedSupportInfo.Ctrl.ResumeHpPartition();
		ctrl.StartAppear(false);
		if (DRBattleResumeManager.IsResumeSupportEnemySkill)
		{
			int shieldIndex = DRBattleResumeManager.EnemyData.GetShieldIndex(ctrl.MyNumber);
			if (shieldIndex >= 0)
			{
				DRBattleResumeManager.EnemyResumeData.EnemyShieldResumeData shieldData = DRBattleResumeManager.EnemyData.EnemyShieldData[shieldIndex];
				DRShieldSkillManager.Inst.ResumeEnemyShieldIcon(ctrl,
				                                                shieldData.Element,
				                                                shieldData.ShieldBaseTime,
				                                                shieldData.ShieldRemainTime,
				                                                shieldData.ShieldReduceRatio);
			}

			// 防御低下スキル
			int defenseDownIndex = DRBattleResumeManager.EnemyData.GetDefenseDownIndex(ctrl.MyNumber);
			if (defenseDownIndex >= 0)
			{
				DRBattleResumeManager.EnemyResumeData.EnemyDefenseDownResumeData defenseDownData = DRBattleResumeManager.EnemyData.EnemyDefenseDownData[defenseDownIndex];
				DRDefenseDownSkillManager.Inst.Resume(ctrl,
				                                      defenseDownData.DefenseDownBaseTime,
				                                      defenseDownData.DefenseDownRemainTime,
				                                      defenseDownData.DefenseDownRatio);
			}
			DRBattleResumeManager.IsResumeSupportEnemySkill = false;
		}
		
	}

	/// <summary>
	/// 再会時にスキルを使用中だった場合のスキル動作を行う処理
	/// </summary>
	public void ResumeSkill()
	{
		if(DRBattleResumeManager.IsResumeEnemyCoopSkill)
		{
			// 親を先に
			for(int i=0; i<WaveInfo.AppearedLesserInfos.Count; i++)
			{
				// The coop parent resumes its skill first, and the loop stops at the first match.
				int key = WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber;
				if(DRBattleResumeManager.EnemyData.IsCoopParent(key))
				{
					WaveInfo.AppearedLesserInfos[i].Ctrl.ResumeSkill();
					break;
				}
			}
			// メンバー以外
			for(int i=0; i<WaveInfo.AppearedLesserInfos.Count; i++)
			{
				// This second pass resumes every enemy that is neither the coop parent nor a coop
				// member. Members are not resumed by either pass.
				int key = WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber;

				if(DRBattleResumeManager.EnemyData.IsCoopParent(key))
				{
					continue;
				}
				if(DRBattleResumeManager.EnemyData.IsCoopMember(key))
				{
					continue;
				}

				WaveInfo.AppearedLesserInfos[i].Ctrl.ResumeSkill();
			}

			DRBattleResumeManager.IsResumeEnemyCoopSkill = false;
		}
		else
		{
			for(int i=0; i<WaveInfo.AppearedLesserInfos.Count; i++)
			{
				WaveInfo.AppearedLesserInfos[i].Ctrl.ResumeSkill();
			}
		}

		DRBattleResumeManager.IsResumeEnemySkill = false;
	}

	/// <summary>
	/// 戦闘時の技発動間隔中に発動する処理
	/// </summary>
	public void BattleSchedule()
	{
		// Nothing happens if the wave has no schedule list or no lesser rows.
		List<DRDataBattleSchedule> scheduleList = DRPhaseManager.Inst.NowWaveData.BattleScheduleList;
		if (scheduleList == null)
		{
			return;
		}

		// RowCount excludes the reinforcement row, so a wave holding only a reinforcement also
		// returns here.
		if (WaveInfo.RowCount <= 0)
		{
			return;
		}
			
		int IntervalCount = 0;
		int Counter = 0;
		bool IsRetry = false;

#region バトルスケジュール
		// 技を撃つ敵が決定されるまでやり直し
		while (IntervalCount <= 0)
		{
			// The loop repeats until at least one enemy accepts a skill (IntervalCount > 0) or the
			// attempt cap is reached.
			Counter++;
			if (Counter >= maxScheduleChecks)
			{
				break;
			}

			// 全スケジュールを使い切った後の処理
			if (scheduleList.Count <= UsedBattleScheduleMasterIDs.Count)
			{
				// Once every schedule has been used, the used list is cleared once and drawing
				// starts again. A second exhaustion in the same call ends the method.
				if (IsRetry == true)
				{
					return;
				}

				// 使用済み情報をクリアしてやり直す
				UsedBattleScheduleMasterIDs.Clear();
				IsRetry = true;
			}

			// 未使用のスケジュールをリストに入れる
			List<DRDataBattleSchedule> RestList = new List<DRDataBattleSchedule>();
			foreach (DRDataBattleSchedule Schedule in scheduleList)
			{
				// Only schedules whose ID is not in the used list yet are candidates. One is then
				// drawn at random and marked used, even if no enemy ends up taking it.
				if (UsedBattleScheduleMasterIDs.Find((v) => { return v == Schedule.ID; }) != Schedule.ID)
				{
					RestList.Add(Schedule);
				}
			}

			// その中から乱数を使って発動するスケジュールを決める
			int ScheduleIndex = UnityEngine.Random.Range(0, RestList.Count);
			DRDataBattleSchedule TakeSchedule = RestList[ScheduleIndex];
			UsedBattleScheduleMasterIDs.Add(TakeSchedule.ID);


			int ScheduleCount = scheduleList.Count;
			if (0 < ScheduleCount)
			{
				foreach (DRDataBattleScheduleEntry EntryData in TakeSchedule.EntryList)
				{
					int NumberToShootUnits = EntryData.UnitCount;
					int TargetNumber = EntryData.RowNumber;

					// 発動するユニットがいないスケジュールの場合は終了
					if (NumberToShootUnits == 0)
					{
						// An entry with a unit count of 0 ends the whole schedule run, including
						// any later entries.
						return;
					}
					
					// 中ボスだけ選出スケジュール
					if (TargetNumber == 0)
					{
						// Row number 0 selects bosses only, and it is skipped when no boss remains
						// or no boss is ready to use a skill.
						if (WaveInfo.IsSurviveBoss == false)
						{
							continue;
						}

						// 技使用チェック
						List<DREnemyCtrlBase> ChargedEnemyList = new List<DREnemyCtrlBase>();
						foreach (DREnemyCtrlBase Boss in WaveInfo.BossInfos)
						{
							if (Boss.IsCanBattleSchedule)
							{
								ChargedEnemyList.Add(Boss);
							}
						}
						if (ChargedEnemyList.Count <= 0)
						{
							continue;
						}

						// 優先ユニットが指定されている場合、先にその敵に技を指示する
						if (EntryData.PriorityUnit != null)
						{
							// The priority unit is tried first, and it is removed from the draw
							// whether it accepted or not, so it cannot be picked twice.
							List<DREnemyCtrlBase> PriorityCtrlList = new List<DREnemyCtrlBase>();
							DREnemyCtrlBase PriorityCtrl = ChargedEnemyList.Find((v) =>
							{
								return (v.EnemyUnitData == EntryData.PriorityUnit);
							});
							if (PriorityCtrl != null)
							{
								PriorityCtrlList.Add(PriorityCtrl);
							}
							
							foreach (DREnemyCtrlBase ctrl in PriorityCtrlList)
							{
								if (ctrl.SetBattleAbility() == true)
								{
									IntervalCount++;
									NumberToShootUnits--;
									if (NumberToShootUnits <= 0)
									{
										break;
									}
								}

								ChargedEnemyList.Remove(ctrl);		// 同じ敵が重複して選ばれるのを防ぐ
							}

							if (NumberToShootUnits <= 0)
							{
								continue;
							}
						}

						// 残りの敵のインデックスを抽選用リストに積む
						List<int> TakeElementRest = new List<int>();
						for (int i = 0; i < ChargedEnemyList.Count; i++)
						{
							TakeElementRest.Add(i);
						}

						// The number of draws is the smaller of ready enemies and units still
						// needed. A failed SetBattleAbility still uses up a draw. For example, 5
						// ready and 2 needed gives at most 2 draws, and if one fails only 1 skill
						// is assigned.
						int RestOfEnemyCount = ChargedEnemyList.Count > NumberToShootUnits ? NumberToShootUnits : ChargedEnemyList.Count;
						if (RestOfEnemyCount <= 0)
						{
							continue;
						}

						for (int i = 0; i < RestOfEnemyCount; i++)
						{
							// Draws are made without replacement: the drawn index is removed from
							// the pool after each attempt.
							int nextTSEntry = UnityEngine.Random.Range(0, TakeElementRest.Count);
							if (ChargedEnemyList[TakeElementRest[nextTSEntry]].SetBattleAbility() == true) {
								IntervalCount++;
								NumberToShootUnits--;
								if (NumberToShootUnits <= 0){
									break;
								}
							}
							TakeElementRest.RemoveAt(nextTSEntry);
						}
					}
					else if (TargetNumber == 99)
					{
						// コープ技が実行中または実行予約がある
						if (IsReadyCoopSkill)
						{
							// Row number 99 selects a coop skill user. It is skipped while a coop
							// skill is already reserved or running.
							continue;
						}

						// コープ技を撃てる敵のみを抽選対象にする
						List<DREnemyCtrlBase > ChargedEnemyList = new List<DREnemyCtrlBase >();
						foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
						{
							if (info.Ctrl.IsCanBattleSchedule && info.Ctrl.IsCoopBattleAbility)
							{
								ChargedEnemyList.Add(info.Ctrl);
							}
						}
						if (ChargedEnemyList.Count <= 0)
						{
							continue;
						}

						List<int> TakeElementRest = new List<int>();
						for (int i = 0; i < ChargedEnemyList.Count; i++)
						{
							TakeElementRest.Add(i);
						}
						
						// Exactly one ready coop-capable lesser enemy is drawn at random.
						int RowEnemy = UnityEngine.Random.Range(0, TakeElementRest.Count);
						if (ChargedEnemyList[TakeElementRest[RowEnemy]].SetCoopSkillBattleAbility () == true) {
							IntervalCount++;
							NumberToShootUnits--;
							if (NumberToShootUnits <= 0){
								// This break leaves the loop over the schedule's entries, so once
								// the coop pick fills the entry's count, no later entries of this
								// schedule are processed.
								break;
							}
						}
					}
					else
					{
						// 指定行が現在の行数を超える場合は最終行に補正
						int RowMaxCount = WaveInfo.RowCount;
						// A requested row past the current row count is clamped to the last row.
						// For example, row 4 in a wave with 2 rows becomes row 2.
						if (RowMaxCount < TargetNumber)
						{
							TargetNumber = RowMaxCount;
						}
						// 対象行の敵のうち技行動可能な敵のリストを作る
						List<EnemyCtrlInfo> EnemyList = WaveInfo.GetRowInfos(TargetNumber, true);
						// GetRowInfos may return a later row than the one requested, if the
						// requested row holds only special-action enemies.
						if (EnemyList == null)
						{
							continue;
						}
						List<DREnemyCtrlBase> ChargedEnemyList = new List<DREnemyCtrlBase>();
						foreach (EnemyCtrlInfo info in EnemyList)
						{
							if (info.Ctrl.IsCanBattleSchedule)
							{
								ChargedEnemyList.Add(info.Ctrl);
							}
						}
						if (ChargedEnemyList.Count <= 0)
						{
							continue;
						}

						// 必要数がリストの数以上であればリストの全員に技を起動させる
						if (ChargedEnemyList.Count <= NumberToShootUnits)
						{
							// When ready enemies are no more than the units needed, every one of
							// them is tried, and NumberToShootUnits is left unchanged.
							foreach (DREnemyCtrlBase ctrl in ChargedEnemyList)
							{
								if (ctrl.SetBattleAbility() == true)
								{
									IntervalCount++;
								}
							}
						}
						// 必要数がリストの数より少ない場合は抽選で指定する
						else
						{
							// 優先ユニットが指定されている場合、先にその敵に技を指示する
							if (EntryData.PriorityUnit != null)
							{
								List<DREnemyCtrlBase> PriorityCtrlList = new List<DREnemyCtrlBase>();
								DREnemyCtrlBase PriorityCtrl = ChargedEnemyList.Find((v) =>
								                                                     {
									return (v.EnemyUnitData == EntryData.PriorityUnit);
								});
								if (PriorityCtrl != null)
								{
									PriorityCtrlList.Add(PriorityCtrl);
								}
								
								foreach (DREnemyCtrlBase ctrl in PriorityCtrlList)
								{
									if (ctrl.SetBattleAbility() == true)
									{
										IntervalCount++;
										NumberToShootUnits--;
										if (NumberToShootUnits <= 0)
										{
											break;
										}
									}
									
									ChargedEnemyList.Remove(ctrl);		// 同じ敵が重複して選ばれるのを防ぐ
								}

								if (NumberToShootUnits <= 0)
								{
									continue;
								}
							}

							// 残りの敵のインデックスを抽選用リストに積む
							List<int> TakeElementRest = new List<int>();
							for (int i = 0; i < ChargedEnemyList.Count; i++)
							{
								TakeElementRest.Add(i);
							}
							
							// The priority and draw logic here is the same as in the boss branch,
							// applied to the ready enemies of the chosen row.
							int RestOfEnemyCount = ChargedEnemyList.Count > NumberToShootUnits ? NumberToShootUnits : ChargedEnemyList.Count;
							if (RestOfEnemyCount <= 0)
							{
								continue;
							}

							for (int i = 0; i < RestOfEnemyCount; i++)
							{
								int nextTSEntry = UnityEngine.Random.Range(0, TakeElementRest.Count);
								if (ChargedEnemyList[TakeElementRest[nextTSEntry]].SetBattleAbility() == true) {
									IntervalCount++;
									NumberToShootUnits--;
									if (NumberToShootUnits <= 0){
										break;
									}
								}
								TakeElementRest.RemoveAt(nextTSEntry);
							}
						}
					}
				}
			}
		}
#endregion
	}

	/// <summary>
	/// 死亡によって「やりなおす」または「つづける」選択肢でウェーブを再開する際に
	/// 敵のバトル関連データを開始直前の状態に戻すメソッド
	/// </summary>
	public void ContinueReset()
	{
		// Lesser enemies and servants have their skills reset. The reinforcement and servants fire
		// their break-time shots. Then the curtain is stopped and the fever and barrier state is
		// cleared.
		for(int i = 0; i < WaveInfo.AppearedLesserInfos.Count; i++)
		{
			WaveInfo.AppearedLesserInfos[i].Ctrl.SkillReset();
		}
		
		if(WaveInfo.AppearedSupportInfo != null)
		{
			WaveInfo.AppearedSupportInfo.Ctrl.ProcShotWhenBreak();
		}
		
		for(int i = 0; i < WaveInfo.AppearedServants.Count; i++)
		{
			WaveInfo.AppearedServants[i].Ctrl.ProcShotWhenBreak();
			WaveInfo.AppearedServants[i].Ctrl.SkillReset();
		}

		if(BlackCurtainEffectComp != null)
		{
			BlackCurtainEffectComp.Stop ();
		}

		// FeverSkillEnd also resets the speed bonus, defers a movement recompute and resets faces.
		FeverSkillEnd();
		DREnemyBarrierManager.Inst.AllReset();
	}

	/// <summary>
	/// ウェーブの初期化処理
	/// </summary>
	/// <returns></returns>
	protected IEnumerator InitializeWave()
	{
		// When the tournament index is 0 or more, the wave that was built earlier is activated.
		// Otherwise every wave of the route is built once into the staging parent.
		IsCreatedWave = false;       
		DRPhaseManager phase = DRPhaseManager.Inst;

		// 作成済みのウェーブを有効化
		if (phase.NowTournament >= 0)
		{
			// Servants are only enabled for boss waves. OnNextWaveStarted disables them again.
			if(phase.NowWaveData.Type == DRData.EWaveType.Boss &&
			   ServantManager.enabled == false)
			{
				ServantManager.enabled = true;
			}

			ShouldAppearSupportEnemyStack = 0;

			// SetWaveActive moves the prebuilt enemies under the live parent, shows them and
			// registers their collisions.
			WaveInfo.SetWaveActive ();
				
			// ウェーブ開始時にブロードキャスト
			DRBattleUtility.Inst.BroadcastMessageForControllers("OnCreatedWave", SendMessageOptions.DontRequireReceiver);

			yield return 0;
			
		    // 中断再開による敵のウェーブスケジュール状態復帰処理
		    if (DRBattleResumeManager.IsResumeCreateHelperWave)
		    {
				IsAddHelper = true;
		        DRBattleResumeManager.IsResumeCreateHelperWave = false;            
		    }
		    
		    if (DRBattleResumeManager.IsResumeBattleSchedule)
		    {
		        // Schedules that were already drawn are restored into the used list, so the battle
		        // schedule does not repeat them after a resume.
		        for(int i = 0; i < DRBattleResumeManager.WaveData.BattleScheduleLotArray.Length; i++)
		        {
		            UsedBattleScheduleMasterIDs.Add(DRBattleResumeManager.WaveData.BattleScheduleLotArray[i]);
		        }
		
		        // The saved schedule timer is restored only for resume types other than WaveStart
		        // and Continue, so those two start with a fresh interval.
		        if (DRBattleResumeManager.BattleResumeType != DRConstant.BattleResumeType.WaveStart
		            && DRBattleResumeManager.BattleResumeType != DRConstant.BattleResumeType.Continue)
		        {
		            BattleScheduleWaitTime = DRBattleResumeManager.WaveData.WaitBattleScheduleTime;
		        }               

		        DRBattleResumeManager.IsResumeBattleSchedule = false;            
		    }

			if (DRBattleResumeManager.IsResumeEnemyBlackCurtainSkill)
			{
				DRDataActiveSkillActionEnemy skill = DRDataManager.Instance.SkillManager.GetEnemyActiveSkillAction(DRBattleResumeManager.EnemyData.EnemyBlackCurtainData.SkillID);
				EnemyCtrlInfo info = WaveInfo.AppearedLesserInfos.Find((EnemyCtrlInfo x) => { return (x.Ctrl.MyNumber == DRBattleResumeManager.EnemyData.EnemyBlackCurtainData.MyNumber); });
				DREnemyCtrlBase enemy = info != null ? info.Ctrl : null; 
				if (skill != null && enemy != null)
				{
					Inst.CreateBlackCurtainSkillEffect(skill, enemy);
					Inst.BlackCurtainEffectComp.Resume(DRBattleResumeManager.EnemyData.EnemyBlackCurtainData.SkillActTime);
				}
				DRBattleResumeManager.IsResumeEnemyBlackCurtainSkill = false;
			}

			// On non-Legion waves resumed during the intro, enemies jump to the intro's end
			// position instead of walking in.
			if(phase.NowWaveData.Type != EWaveType.Legion)
			{
				if (DRBattleResumeManager.IsResumeIntroductionEnemy)
				{
					DRBattleUtility.Inst.BroadcastMessageForControllers("OnStartEnemyMoved", SendMessageOptions.DontRequireReceiver);
					MoveEventWaveEnemies();
					NewWaveMoveEndBoss();
				}
				else
				{
					StartMove();
				}
			}
			else
			{
				// A resumed Legion wave with only an active reinforcement left skips StartMove and
				// only broadcasts that enemies have moved.
				if(DRBattleResumeManager.IsResumeActiveSupportEnemy && 0 >= WaveInfo.AppearedLesserInfos.Count)
				{
					DRBattleUtility.Inst.BroadcastMessageForControllers("OnStartEnemyMoved", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					StartMove();
				}
			}

			yield return 0;

			// The wave counts as created one frame after movement starts. Boss waves keep their
			// BGM unchanged here.
			IsCreatedWave = true;

			if(phase.NowWaveData.Type != EWaveType.Boss)
			{
				SysGame.Sound.PlayBGM(phase.NowWaveData.BGMID);
			}

			yield break;
		}

		// The first route wave decides whether servants are enabled before any wave is built.
		if(phase.UseWaveRouteData.WaveList[0].Type == EWaveType.Boss && ServantManager.enabled == false)
		{
			ServantManager.enabled = true;
		}


		// 全ウェーブを作成
		for(int waveIndex=0; waveIndex<phase.UseWaveRouteData.WaveList.Count; waveIndex++)
		{
			DREnemyBattleInfo[] WaveEnemys = null;
			// On a resume into a helper wave, the wave at the saved index is built from its helper
			// formation instead, and the flag is consumed.
			if(DRBattleResumeManager.IsResumeHelperWave && waveIndex == DRBattleResumeManager.WaveData.NowTournament)  // ヘルパー復元
			{
				DRDataWaveBasic basic = phase.UseWaveRouteData.WaveList[waveIndex] as DRDataWaveBasic;
				WaveEnemys = basic.UseHelperWave.Formation.EnemyPositionBattleInfoArray;
				DRBattleResumeManager.IsResumeHelperWave = false;
			}
			else
			{
				WaveEnemys = phase.UseWaveRouteData.WaveList[waveIndex].Formation.EnemyPositionBattleInfoArray;
			}
			
			// 今回作ったウェーブ用の構造体
			EnemyWaveInfo TmpWaveInfo = new EnemyWaveInfo();
            // A dead flag is added for every formation slot, including empty ones, so flag index
            // equals slot index.
            List<bool> TmpIsDeadWaveEnemyList = new List<bool>(WaveEnemys.Length);
			
			// 増援敵に対する設定
			ShouldAppearSupportEnemyStack = 0;
			
			int HeightCount = 0;
			int WidthCount = 0;
			
			int InstantiateCount = 0;
			for(int i=0; i<WaveEnemys.Length; i++)
			{
				if(WaveEnemys[i] == null)
				{
                    TmpIsDeadWaveEnemyList.Add(false);
					continue;
				}
				
				++InstantiateCount;
				
				// Slot i maps to row i / WaveColumnCount and column i % WaveColumnCount, so slots
				// fill the grid row by row.
				HeightCount = i / DRConstant.WaveColumnCount;
				WidthCount = i % DRConstant.WaveColumnCount;

				// New enemies go under the staging parent until SetWaveActive moves them under the
				// live parent.
				GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefTempEnemyParentTrans);
				DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
				Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
				Ctrl.MyNumber = i;
				// Saved Z replaces the start-move target. After a game over the saved X also
				// overrides both start and target, so the enemy does not slide sideways.
				if(DRBattleResumeManager.IsResumeEnemyPosition && waveIndex == DRBattleResumeManager.WaveData.NowTournament)
				{
					int index = DRBattleResumeManager.EnemyData.GetIndex(Ctrl.MyNumber);
					if(index >= 0)
					{
						Vector3 tPos = Ctrl.StartMoveTo;
						tPos.z = DRBattleResumeManager.EnemyData.PosZ[index];
						Ctrl.StartMoveTo = tPos;
						if(DRBattleResumeManager.IsResumeGameOver)
						{
							tPos.x = DRBattleResumeManager.EnemyData.PosX[index];
							Vector3 fPos = Ctrl.StartMoveFrom;
							fPos.x = tPos.x;
							Ctrl.StartMoveFrom = fPos;
							Ctrl.StartMoveTo = tPos;
						}
					}
				}
				TmpWaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);
                TmpIsDeadWaveEnemyList.Add(false);

				// One frame is yielded after every 101 instantiations. The counter reaches 101,
				// passes the test, and starts again from 0.
				if(100 < InstantiateCount)
				{
					InstantiateCount = 0;
					yield return 0;
				}
			}
			
			List<DREnemyBattleInfo> SupportEnemys = phase.UseWaveRouteData.WaveList[waveIndex].Formation.SupportBattleInfoList;
			if(SupportEnemys != null && 0 < SupportEnemys.Count)
			{
				foreach(DREnemyBattleInfo SupportEnemy in SupportEnemys)
				{					
					GameObject EnemyObj = DRUtility.Instantiate(RefPrefReinforcementEnemysObj, RefTempEnemyParentTrans);
					DRReinforcementEnemyCtrl Ctrl = EnemyObj.GetComponent<DRReinforcementEnemyCtrl>();
					Ctrl.Init(SupportEnemy, this, -1, -1);
					Ctrl.MyNumber = -1;
					// Reinforcements are queued with number -1. Each one that triggers fever
					// raises the pending count, which is reset for every wave built.
					TmpWaveInfo.EnqueueReserveSupportEnemy(Ctrl);
					if(SupportEnemy.TriggersFever)
					{
						ShouldAppearSupportEnemyStack++;
					}
				}
			}           
			// The WaveInfo and IsDeadWaveEnemyList setters append, so each pass adds the next
			// wave's entries in order.
			WaveInfo = TmpWaveInfo;
            IsDeadWaveEnemyList = TmpIsDeadWaveEnemyList;
		}
				
		IsCreatedWave = true;	
		DRBattleResumeManager.IsResumeEnemyPosition = false;

        // The coroutine ends only after every asset counted as loading has finished.
        while (LoadCount != LoadedCount)
		{
			yield return 0;
		}
    }
	
	/// <summary>
	/// 同じウェーブを作りなおす場合の初期化処理
	/// </summary>
	/// <returns></returns>
	protected IEnumerator InitializeSameWave()
	{
		// The current wave's enemies are destroyed first. The wave is then rebuilt from its
		// formation and swapped into the same index.
		IsCreatedWave = false;
		
		// 今まで作った敵を破棄
		WaveInfo.DestroyAllEnemy ();
		
		DRPhaseManager phase = DRPhaseManager.Inst;

		int nowWaveNum = phase.NowTournament;
		// Unlike InitializeWave, no resume positions or helper formation are applied here.
		DREnemyBattleInfo[] WaveEnemys = phase.UseWaveRouteData.WaveList[nowWaveNum].Formation.EnemyPositionBattleInfoArray;
		EnemyWaveInfo TmpWaveInfo = new EnemyWaveInfo();
		List<bool> TmpIsDeadWaveEnemyList = new List<bool>(WaveEnemys.Length);
		
		// 増援敵に対する設定
		ShouldAppearSupportEnemyStack = 0;
		
		int HeightCount = 0;
		int WidthCount = 0;
		
		int InstantiateCount = 0;
		for(int i=0; i<WaveEnemys.Length; i++)
		{
			if(WaveEnemys[i] == null)
			{
				TmpIsDeadWaveEnemyList.Add(false);
				continue;
			}
			
			++InstantiateCount;
			
			HeightCount = i / DRConstant.WaveColumnCount;
			WidthCount = i % DRConstant.WaveColumnCount;
			
			GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefTempEnemyParentTrans);
			DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
			
			Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
			Ctrl.MyNumber = i;
			TmpWaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);
			TmpIsDeadWaveEnemyList.Add(false);
			
			if(100 < InstantiateCount)
			{
				InstantiateCount = 0;
				yield return 0;
			}
		}
		
		List<DREnemyBattleInfo> SupportEnemys = phase.UseWaveRouteData.WaveList[nowWaveNum].Formation.SupportBattleInfoList;
		if(SupportEnemys != null && 0 < SupportEnemys.Count)
		{
			foreach(DREnemyBattleInfo SupportEnemy in SupportEnemys)
			{					
				GameObject EnemyObj = DRUtility.Instantiate(RefPrefReinforcementEnemysObj, RefTempEnemyParentTrans);
				DRReinforcementEnemyCtrl Ctrl = EnemyObj.GetComponent<DRReinforcementEnemyCtrl>();
				Ctrl.Init(SupportEnemy, this, -1, -1);
				TmpWaveInfo.EnqueueReserveSupportEnemy(Ctrl);
				if(SupportEnemy.TriggersFever)
				{
					ShouldAppearSupportEnemyStack++;
				}
			}
		}

        // The wave is swapped in only after loading completes, so WaveInfo keeps returning the
        // old, destroyed wave until then.
        while (LoadCount != LoadedCount)
        {
            yield return 0;
        }

		// 作った敵をウェーブ情報に入れる
		WaveInfoList.RemoveAt(nowWaveNum);
        // The entry is removed and reinserted at the same index, keeping WaveInfoList and
        // IsDeadWaveEnemyListList aligned.
        WaveInfoList.Insert(nowWaveNum, TmpWaveInfo);
        IsDeadWaveEnemyListList.RemoveAt(nowWaveNum);
        IsDeadWaveEnemyListList.Insert(nowWaveNum, TmpIsDeadWaveEnemyList);
		WaveInfo.SetWaveActive();

		IsCreatedWave = true;
		IsReCreatingWave = false;
		
		// IsStartMove was cleared by ReCreateWave, so this places enemies at next-wave start
		// positions.
		StartMove();
	}

	/// <summary>
	///  援軍ウェーブの初期化処理
	/// </summary>
	/// <returns></returns>
	protected IEnumerator InitializeHelperWave()
	{
		// Enemy time is frozen and the active slider hidden while helpers are built, and both are
		// restored once the helpers are placed.
		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 0.0f);
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);

		IsCreatedWave = false;

		DRPhaseManager phase = DRPhaseManager.Inst;

		DRDataWaveBasic basic = phase.NowWaveData as DRDataWaveBasic;
		DREnemyBattleInfo[] WaveEnemys = basic.UseHelperWave.Formation.EnemyPositionBattleInfoArray;
		
		// 増援敵に対する設定
		ShouldAppearSupportEnemyStack = 0;
		
		int HeightCount = 0;
		int WidthCount = 0;
		
		int InstantiateCount = 0;

		List<DREnemyCtrlBase> loadEnemyList = new List<DREnemyCtrlBase>();

		for(int i=0; i<WaveEnemys.Length; i++)
		{
			if(WaveEnemys[i] == null)
			{
				continue;
			}
			
			++InstantiateCount;
			
			// Row and column come from dividing the slot index by 10. For example, slot 23 gives
			// row 2, column 3.
			HeightCount = i / 10;
			WidthCount = i % 10;
			
			// Helpers go straight under the live parent and are added to the current wave, not a
			// new one.
			GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefEnemysParentTrans);
			DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
			
			Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
			Ctrl.MyNumber = i;
			loadEnemyList.Add(Ctrl);
			WaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);
			
			if(100 < InstantiateCount)
			{
				InstantiateCount = 0;
				yield return 0;
			}
		}

		List<DREnemyBattleInfo> SupportEnemys = phase.NowWaveData.Formation.SupportBattleInfoList;
		if(SupportEnemys != null && 0 < SupportEnemys.Count)
		{
			foreach(DREnemyBattleInfo SupportEnemy in SupportEnemys)
			{
				GameObject EnemyObj = DRUtility.Instantiate(RefPrefReinforcementEnemysObj, RefEnemysParentTrans);
				DRReinforcementEnemyCtrl Ctrl = EnemyObj.GetComponent<DRReinforcementEnemyCtrl>();
				Ctrl.Init(SupportEnemy, this, -1, -1);
				WaveInfo.EnqueueReserveSupportEnemy(Ctrl);
				if(SupportEnemy.TriggersFever)
				{
					ShouldAppearSupportEnemyStack++;
				}
			}
		}

		// Helpers are shown, set up for the wave and registered for collision only after loading
		// has finished.
		while (LoadCount != LoadedCount) {
			yield return 0;
		}

		// Each helper is activated, gets its shadow, runs wave-start setup and is added to
		// collision, in that order.
		for (int i = 0; i < loadEnemyList.Count; i++) {
			NGUITools.SetActive(loadEnemyList[i].gameObject, true);
			loadEnemyList[i].ShadowSyncPosition.gameObject.SetActive(true);
			loadEnemyList[i].WaveStartSetting ();
			DRCollisionManager.Inst.AddEnemyCharacter(loadEnemyList[i]);
		}

        IsCreatedWave = true;
		
		// 援軍出現時にブロードキャスト
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnCreatedHelper", SendMessageOptions.DontRequireReceiver);
		
		// The move controller is re-initialised for the grown wave and a recompute is deferred to
		// LateUpdate.
		WaveMoveCtrl.Init();
		CheckWaveMove();
		
		IsCreateHelper = false;

		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);

        // 援軍出現エフェクト
        GameObject HelperAppearObj =  DRUtility.Instantiate(RefHelperAppearPf, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform);
		SysGame.Sound.PlaySE("SE_Btl_UI_Helper");
		Destroy(HelperAppearObj, 2.5f);

		StartMove();
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
    }
	
    /// <summary>
    /// 中ボス助っ人を呼び出す処理
    /// </summary>
    /// <returns></returns>
    protected IEnumerator AddBossHelper()
	{
		// The sequence is: 1.5 seconds wait, appear effect, 1 more second, then enemy time is
		// frozen while helpers are built.
		IsCreatedWave = false;

        yield return new WaitForSeconds(1.5f);

		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);

        // 援軍エフェクト
        GameObject HelperAppearObj = DRUtility.Instantiate(RefHelperAppearPf, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform);
		SysGame.Sound.PlaySE("SE_Btl_UI_Helper");
		Destroy(HelperAppearObj, 2.5f);

        yield return new WaitForSeconds(1.0f);
		// Enemy time stays frozen until every helper has loaded.
		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 0.0f);

		DRPhaseManager Phase = DRPhaseManager.Inst;
        DREnemyBattleInfo[] WaveEnemys = Phase.NowWaveData.Formation.EnemyPositionBattleInfoArray;

        int HeightCount = 0;
        int WidthCount = 0;

        DRDataWaveBoss BossWave = Phase.NowWaveData as DRDataWaveBoss;
		// The fill count comes from the boss wave data, and is 0 for any other wave type.
		int InstantiateCount = BossWave != null ? BossWave.FillUpEnemyCount : 0;

		// 設置可能な敵の置き場を求める
		List<int> InPlace = new List<int> (IsDeadWaveEnemyList.Count);
        // Free slots are the formation slots whose dead flag is set.
        for (int i = 0; i < IsDeadWaveEnemyList.Count; i++)
        {
            if (IsDeadWaveEnemyList[i])
            {
                InPlace.Add(i);
            }
        }

		// With no free slot, time, the created flag and the slider are restored and no helper is
		// added.
		if (InPlace.Count == 0)
		{
		    DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);
		    IsCreatedWave = true;
		    DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
		    yield break;
		}

        // 置くことのできる場所が出現する数より多い場合
		if (InPlace.Count > InstantiateCount)
		{
			// Shuffling each position with a random index and then removing from the front keeps a
			// random subset of free slots. For example, 5 free slots with a fill count of 2
			// shuffles, then drops the first 3.
			for (int i = 0; i < InPlace.Count; ++i)
			{
				int idx = 0;
				idx = UnityEngine.Random.Range(0, InPlace.Count);
				int tmp = InPlace[i];
				InPlace[i] = InPlace[idx];
				InPlace[idx] = tmp;
			}

			// When free slots are no more than the fill count, every free slot is filled.
			InPlace.RemoveRange(0, InPlace.Count - InstantiateCount);
		}

        List<DREnemyCtrlBase> loadEnemyList = new List<DREnemyCtrlBase>();

        for (int i = 0; i < WaveEnemys.Length; ++i)
        {
            if (WaveEnemys[i] == null)
            {
                continue;
            }

            // Only formation slots picked above are filled, and boss entries are never refilled.
            if (InPlace.IndexOf(i) < 0)
            {
                continue;
            }

            if (WaveEnemys[i].IsBoss)
            {
                continue;
            }
            HeightCount = i / 10;
            WidthCount = i % 10;

            GameObject EnemyObj = DRUtility.Instantiate(RefPrefLesserEnemysObj, RefEnemysParentTrans);

            DRLesserEnemyCtrl Ctrl = EnemyObj.GetComponent<DRLesserEnemyCtrl>();
            Ctrl.Init(WaveEnemys[i], this, HeightCount, WidthCount);
            Ctrl.MyNumber = i;
			Ctrl.IsBossHelper = true;
			Ctrl.IsBossHelperMove = true;
			loadEnemyList.Add(Ctrl);
            WaveInfo.AddAppearEnemy(HeightCount, WidthCount, Ctrl);
			// The slot is marked occupied again, so IsBossHelperPlace and later calls will not
			// reuse it.
			IsDeadWaveEnemyList[i] = false;

			if(100 < InstantiateCount)
			{
				InstantiateCount = 0;
				yield return 0;
			}
		}

		while (LoadCount != LoadedCount) {
			yield return 0;
		}

		DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);

		for (int i = 0; i < loadEnemyList.Count; i++) {
			NGUITools.SetActive(loadEnemyList[i].gameObject, true);
			loadEnemyList[i].WaveStartSetting ();
			DRCollisionManager.Inst.AddEnemyCharacter(loadEnemyList[i]);
		}

		IsCreatedWave = true;

		// Only helpers flagged IsBossHelperMove are walked in, and StartBossHelperMove clears that
		// flag.
		StartBossHelperMove ();

		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
    }

	/// <summary>
	/// Finds the enemies at each edge of the wave's footprint by comparing position plus or minus
	/// the scaled collision size. When no lesser enemy remains, all four edges become the
	/// reinforcement, or null.
	/// </summary>
	protected void CheckWaveEndEnemy()
	{
		if (0 >= WaveInfo.AppearedLesserInfos.Count)
		{
			if (WaveInfo.AppearedSupportInfo != null)
			{
				// A single reinforcement fills all four edges.
				RightEndCtrl = LeftEndCtrl = DownEndCtrl = UpEndCtrl = WaveInfo.AppearedSupportInfo.Ctrl;
			}
			else
			{
				RightEndCtrl = LeftEndCtrl = DownEndCtrl = UpEndCtrl = null;
			}

			return;
		}

		// All four edges start at the first lesser enemy and are replaced by any enemy whose
		// collision edge lies further out.
		RightEndCtrl = LeftEndCtrl = DownEndCtrl = UpEndCtrl = WaveInfo.AppearedLesserInfos[0].Ctrl;
		foreach (EnemyCtrlInfo info in WaveInfo.AppearedLesserInfos)
		{
			Vector3 InfoPos = info.Ctrl.MyTransform.localPosition;
			Vector2 CollisionSize = DRUtility.SizeToScaleVector2(info.Ctrl.EnemyUnitData.Size);
			
			// X位置のコリジョンの判定
			float XPosMaximum = LeftEndCtrl.MyTransform.localPosition.x -  DRUtility.SizeToScaleVector2(LeftEndCtrl.EnemyUnitData.Size).x;
			// For example, if the current left edge enemy sits at X 2 with half-width 1, its edge
			// is 1. An enemy at X 0 with half-width 0.5 has an edge of -0.5 and becomes the new
			// left edge.
			float XPosCheck = InfoPos.x -  CollisionSize.x;
			if (XPosCheck < XPosMaximum)
			{
				LeftEndCtrl = info.Ctrl;
			}
			XPosMaximum = RightEndCtrl.MyTransform.localPosition.x + DRUtility.SizeToScaleVector2(RightEndCtrl.EnemyUnitData.Size).x;
			XPosCheck = InfoPos.x + CollisionSize.x;
			if (XPosMaximum < XPosCheck)
			{
				RightEndCtrl = info.Ctrl;
			}
			
			// Z位置のコリジョンの判定
			float ZPosMaximum = DownEndCtrl.MyTransform.localPosition.z - DRUtility.SizeToScaleVector2(DownEndCtrl.EnemyUnitData.Size).y;
			// Z uses the Y component of the scaled size, so depth comes from the size's second
			// value.
			float ZPosCheck = InfoPos.z - CollisionSize.y;
			if (ZPosCheck < ZPosMaximum)
			{
				DownEndCtrl = info.Ctrl;
			}
			ZPosMaximum = UpEndCtrl.MyTransform.localPosition.z + DRUtility.SizeToScaleVector2(UpEndCtrl.EnemyUnitData.Size).y;
			ZPosCheck = InfoPos.z + CollisionSize.y;
			if (ZPosMaximum < ZPosCheck)
			{
				UpEndCtrl = info.Ctrl;
			}
		}
	}

	// 増援敵を出現させられるかどうかを判定するメソッド
	protected bool CheckCanAppearReinforcementEnemy()
	{
		// 増援敵出現数が0以下ならfalse
		if (ShouldAppearSupportEnemyStack <= 0) { return false; }

		// Only one reinforcement can be on the field at a time.
		if(WaveInfo.IsAppearedSupportEnemy) { return false; }

		return true;
	}

	/// <summary>
	/// 増援敵の出現処理
	/// </summary>
	protected void StartAppearReinforcementEnemy()
	{
		// With an empty reserve the pending count is left as it is, so Update calls this again
		// every frame.
		if(0 >= WaveInfo.ReserveSupports.Count)
		{
			return;
		}

		// The pending count drops before the queued reinforcement is taken out.
		--ShouldAppearSupportEnemyStack;
		DRReinforcementEnemyCtrl AppearEnemy = WaveInfo.ReserveSupports.Dequeue().Ctrl as DRReinforcementEnemyCtrl;
		// Semicircle movers start at their first control point. All other types start at the
		// shared initial position.
		if(AppearEnemy.Type == DRConstant.ReinforcementEnemyState.MoveSemicircle)
		{
			AppearEnemy.MyTransform.localPosition = AppearEnemy.ControlPointList[0];
		}
		else
		{
			AppearEnemy.MyTransform.localPosition = DRConstant.ReinforcementEnemyInitPos;
		}
		NGUITools.SetActive(AppearEnemy.gameObject, true);
		AppearEnemy.ShadowSyncPosition.gameObject.SetActive(true);
		WaveInfo.AddAppearEnemy(-1, -1, AppearEnemy);
		AppearEnemy.StartAppear(false);
	}

	private void CheckBattleScheduleTime()
	{
		// While any enemy is waiting on a skill, the normal interval is used. Once none are, the
		// interval is cut to 1 second, and the timer resets only on that switch.
		bool containsWaiting = WaveInfo.IsWaitSkillEnemy;

		if(containsWaiting)
		{
			IsCutBattleScheduleTime = false;
		}
		else
		{
			// The guard makes the reset happen once per switch, not on every forced recompute.
			if(!IsCutBattleScheduleTime)
			{
				BattleScheduleWaitTime = 0f;
				IsCutBattleScheduleTime = true;
			}
		}
	}

	private void CreateDelayDropItem()
	{
		if(DelayDropItemList.Count == 0)
		{
			return;
		}

		// At most 4 drops spawn per call. For example, 10 pending drops spawn as 4, 4 and 2 over
		// three active frames.
		int createCount = (4 < DelayDropItemList.Count) ? 4 : DelayDropItemList.Count;
		DRObjectRecycleManager rcm = DRObjectRecycleManager.Inst;
		Transform parentTrans = DRBattleUtility.Inst.RefItemParentTrans;
		for(int i=0; i<createCount; i++)
		{
			DRRecycleItem newItem = rcm.GetItemObject();
			newItem.MyTransform.parent = parentTrans;
			newItem.InitSettingItem(DelayDropItemList[i].ctrl, DelayDropItemList[i].master);
			DelayDropItemList[i].ctrl = null;
			DelayDropItemList[i].master = null;
		}

		// The entries already used are removed from the front, after their references were cleared
		// above.
		DelayDropItemList.RemoveRange(0, createCount);
	}
	
	/// <summary>
	/// 単体デバッグ用ウェーブをセットするメソッド
	/// </summary>
	public void DebugCreateWave(string id)
	{
	}
	/// <summary>
	/// 死に後デバッグ用の処理
	/// </summary>
	public void DebugKillAllEnemys()
	{
	}


/// <summary>
/// Pairs an enemy controller with its formation row and column. Reinforcements use -1 for both.
/// </summary>
public class EnemyCtrlInfo
{
    public int                  Row;            
    public int                  Column;         
    public DREnemyCtrlBase      Ctrl;           
    public EnemyCtrlInfo(int row, int column, DREnemyCtrlBase ctrl)
    {
        this.Row = row;
        this.Column = column;
        this.Ctrl = ctrl;
    }
}

/// <summary>
/// Keeps the enemy lists of one wave. Lesser enemies are also grouped by row for the battle
/// schedule, with rows ordered by descending Row value, and the reinforcement row kept last and
/// excluded from RowCount.
/// </summary>
public class EnemyWaveInfo
{
    /// 増援キャラ計算用リスト
    protected List<EnemyCtrlInfo>   AppearedSupportInfosForCalc;   
    /// 計算用リスト
    protected List<List<EnemyCtrlInfo>> AppearedInfosForCalc;      

    public EnemyWaveInfo()
    {
        // Every list starts empty. AppearedSupportInfosForCalc stays null until the first
        // reinforcement appears.
        AppearedInfosForCalc    = new List<List<DREnemyManager.EnemyCtrlInfo>>();
        AppearedLesserInfos     = new List<EnemyCtrlInfo>();
        AppearedInfos           = new List<EnemyCtrlInfo>();
        ReserveSupports         = new Queue<EnemyCtrlInfo>();
        AppearedServants        = new List<EnemyCtrlInfo>();
        BossInfos               = new List<DREnemyCtrlBase>();
        DeadInfos               = new List<DREnemyCtrlBase>();
        EscapeInfos             = new List<DREnemyCtrlBase>();
        CounterInfos            = new List<DREnemyCtrlBase>();
    }

    /// <summary>
    /// 増援キャラのキュー（先詰まりキュー）
    /// </summary>
    public Queue<EnemyCtrlInfo>         ReserveSupports { get; protected set; }

    /// <summary>
    /// 現在出現している支援キャラ情報 
    /// </summary>
    public EnemyCtrlInfo                AppearedSupportInfo { get; protected set; }

    /// <summary>
    /// 雑魚敵出現リスト
    /// </summary>
    public List<EnemyCtrlInfo>          AppearedLesserInfos { get; protected set; }

    /// <summary>
    /// 出現したキャラクター
    /// </summary>
    public List<EnemyCtrlInfo>          AppearedInfos { get; protected set; }

    /// <summary>
    /// サーヴァントリスト
    /// </summary>
    public List<EnemyCtrlInfo>          AppearedServants { get; protected set; }

    /// <summary>
    /// ボス情報
    /// </summary>
    public List<DREnemyCtrlBase>        BossInfos { get; protected set; }

    /// <summary>
    /// 死亡情報
    /// </summary>
    public List<DREnemyCtrlBase>        DeadInfos { get; protected set; }

    /// <summary>
    /// 逃走状態の敵情報
    /// </summary>
    public List<DREnemyCtrlBase>        EscapeInfos { get; protected set; }

    /// <summary>
    /// カウンターコントロール可能な敵情報
    /// </summary>
    public List<DREnemyCtrlBase>        CounterInfos { get; protected set; }

    /// <summary>
    /// ボスが残っているかどうか
    /// </summary>
    public bool                         IsSurviveBoss
    {
        // Only bosses registered through SetBossCtrl and not yet removed count.
        get { return BossInfos != null && 0 < BossInfos.Count; }
    }

    public float                        HelperCallBasePositionZ { get; private set; }
    
    public float                        AddHelperSlideValue
    {
        get 
        {
            // The boss whose start-move target Z is largest is chosen, starting from -10, and its
            // distance from that target is returned. For example, targets at Z 4 and 7 with the
            // second boss now at Z 12 give 5.
            float nearestPosZ = -10.0f;
            int nearestIndex = 0;
            for (int i = 0; i < BossInfos.Count; ++i)
            {
                float posZ = (BossInfos[i] as DRLesserEnemyCtrl).StartMoveTo.z;
                if (nearestPosZ < posZ)
                {
                    nearestPosZ = posZ;
                    nearestIndex = i;
                }
            }
            // This indexes BossInfos directly, so it needs at least one boss in the list.
            return BossInfos[nearestIndex].MyTransform.localPosition.z - nearestPosZ;
        }
    }

	/// <summary>
	/// 補充を行うボスがいるかどうか
	/// </summary>
	public bool                         IsFillUpEnemy
	{
		get
		{
			// True as soon as any boss is flagged to fill up.
			for (int i = 0; i < BossInfos.Count; i++)
			{
				if (BossInfos[i].IsFillUp)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// 行列以外の局地データも含めた敵キャラクター出現数
	/// </summary>
	public int                          AppearedCount
	{
		get { return AppearedInfos.Count; }
	}

	/// <summary>
	/// 支援型キャラクターが出現しているかどうか
	/// </summary>
	public bool                         IsAppearedSupportEnemy
	{
		get { return AppearedSupportInfo != null; }
	}

	public int                          RowCount
	{
		// The reinforcement row does not count. For example, three lesser rows plus the
		// reinforcement row gives 3, and the reinforcement row still counts after it empties.
		get { return AppearedInfosForCalc.Count - (AppearedSupportInfosForCalc != null ? 1 : 0); }
	}

	/// <summary>
	/// 敵キャラクター中に待機状態のキャラクターが含まれるかどうか
	/// </summary>
	public bool                         IsWaitSkillEnemy
	{
		get
		{
			// True if any appeared enemy is waiting on a skill. The reinforcement is checked again
			// on its own below.
			for (int i=0; i<AppearedInfos.Count; i++)
			{
				if (AppearedInfos[i].Ctrl.IsWaitSkill)
				{
					return true;
				}
			}
			if (AppearedSupportInfo != null && AppearedSupportInfo.Ctrl.IsWaitSkill)
			{
				return true;
			}

			return false;
		}
	}

    /// <summary>
    /// 出現済み敵キャラクター座標情報の追加
    /// </summary>
    public void AddAppearEnemy(int row, int column, DREnemyCtrlBase ctrl)
    {
        // Every enemy goes into AppearedInfos, and it is then sorted into either the reinforcement
        // group or a lesser row.
        EnemyCtrlInfo info = new EnemyCtrlInfo(row, column, ctrl);
      
        AppearedInfos.Add(info);
                
        // Reinforcements share one group list, which is created and added to the row groups on
        // first use.
        if (ctrl as DRReinforcementEnemyCtrl != null)
        {
            // Append CallSupport
            if (AppearedSupportInfosForCalc != null)
            {
                // A later reinforcement joins the existing group, and it becomes the new
                // AppearedSupportInfo.
                AppearedSupportInfosForCalc.Add(info);
            }
            else
            {
                List<EnemyCtrlInfo> list = new List<EnemyCtrlInfo>();
                list.Add(info);
                AppearedInfosForCalc.Add(list);
                AppearedSupportInfosForCalc = list;
            }
            AppearedSupportInfo = info;
        }
        else
        {
            // Rows stay sorted by descending Row: an enemy joins the matching row, or a new row is
            // inserted before the first row with a smaller Row. Empty groups are skipped.
            bool IsInsert = false;
            for (int i = 0; i < AppearedInfosForCalc.Count; i++)
            {
                if (AppearedInfosForCalc[i].Count <= 0)
                {
                    continue;
                }

                // For example, with row groups for Rows 3 and 0, an enemy with Row 2 gets a new
                // group inserted between them.
                if (AppearedInfosForCalc[i][0].Row == row)
                {
                    AppearedInfosForCalc[i].Add(info);
                    IsInsert = true;
                    break;
                }
                else if (AppearedInfosForCalc[i][0].Row < row)
                {
                    // The reinforcement group has Row -1, so any new lesser row lands before it,
                    // which keeps the reinforcement group last.
                    List<EnemyCtrlInfo> list = new List<EnemyCtrlInfo>();
                    list.Add(info);
                    AppearedInfosForCalc.Insert(i, list);
                    IsInsert = true;
                    break;
                }
            }

            // If no smaller row was found, the new row group goes at the end.
            if (!IsInsert)
            {
                List<EnemyCtrlInfo> list = new List<EnemyCtrlInfo>();
                list.Add(info);
                AppearedInfosForCalc.Add(list);
            }
                
            AppearedLesserInfos.Add(info);
        }
    }

    /// <summary>
    /// 登録されている敵キャラクター情報の削除
    /// </summary>
    public void RemoveAppearEnemy(DREnemyCtrlBase ctrl)
    {
        // The enemy is removed from the boss and counter lists and from AppearedInfos. Entries
        // that are not found are ignored.
        if (ctrl.IsBoss)
        {
            BossInfos.Remove(ctrl);
        }
        EnemyCtrlInfo info = AppearedInfos.Find((v) => { return v.Ctrl == ctrl; });
        DREnemyCtrlBase Counter = CounterInfos.Find((v) => { return v == ctrl; });

        AppearedInfos.Remove(info);
        CounterInfos.Remove(Counter);
                
        // A lesser enemy also leaves its row group, and an emptied row is dropped so row numbers
        // shift down.
        if (ctrl as DRLesserEnemyCtrl != null)
        {
            AppearedLesserInfos.Remove(info);

            foreach (List<EnemyCtrlInfo> list in AppearedInfosForCalc)
            {
                if (list.Remove(info))
                {
                    if (list.Count == 0)
                    {
                        // The loop stops right after changing the collection it walks.
                        AppearedInfosForCalc.Remove(list);
                    }
                    break;
                }
            }
        }
        else
        {
            // Append CallSupport
            AppearedSupportInfosForCalc.Remove(info);
            // Any other kind of enemy is treated as a reinforcement, and the current pointer is
            // cleared only if it was this one.
            if (AppearedSupportInfo == info)
            {
                AppearedSupportInfo = null;
            }
        }
    }

    /// <summary>
    /// 増援キャラクターを先詰まりキューに挿入する
    /// </summary>
    public void EnqueueReserveSupportEnemy(DRReinforcementEnemyCtrl ctrl)
    {
        // Reinforcements wait in FIFO order and come out through Dequeue when they appear.
        ReserveSupports.Enqueue(new EnemyCtrlInfo(-1, -1, ctrl));
    }

    /// <summary>
    /// 敵配置上の行のキャラクターリストの取得
    /// </summary>
    public List<EnemyCtrlInfo> GetRowInfos(int row, bool isInBattleSchedule=false)
    {
        // row:  について 1以上
        int calcRow = row - 1;
        // Row numbers start at 1, and 1 is the first group, the one with the largest Row value.
        // Row 0 or below returns null.
        if (calcRow < 0) { return null; }
			
		if(isInBattleSchedule)
		{
			// In schedule mode the search starts at the requested row and moves on to later rows
			// until a row with a non-special-action enemy is found, or the reinforcement row is
			// reached.
			for(int i=calcRow, max=RowCount; i<max; ++i)
			{
				// The search stops at the reinforcement group.
				if(AppearedInfosForCalc[i] == AppearedSupportInfosForCalc)
				{
					break;
				}

				for(int j=0; j<AppearedInfosForCalc[i].Count; j++)
				{
					// スペシャルアクション可のみ駄目、スキルカウンターは抽選対象
					if(!AppearedInfosForCalc[i][j].Ctrl.IsSpecialActionEnemy)
					{						
						// The whole row is returned even if some of its enemies are special-action
						// enemies, and the caller filters them again by IsCanBattleSchedule.
						return AppearedInfosForCalc[i];
					}
				}
			}
		}
		else
		{
	        // Outside the schedule, only the exact row is returned, and never the reinforcement
	        // group.
	        if (calcRow < RowCount && AppearedInfosForCalc[calcRow] != AppearedSupportInfosForCalc)
	        {
	            return AppearedInfosForCalc[calcRow];
	        }
		}

        return null;
    }

    public void RemoveServantEnemy(DREnemyCtrlBase ctrl)
    {
        // Only the first servant with this controller is removed.
        foreach (EnemyCtrlInfo info in AppearedServants)
        {
            if (info.Ctrl != ctrl)
            {
                continue;
            }

            AppearedServants.Remove(info);
            break;
        }
    }

    /// <summary>
    /// ウェーブの各行を親オブジェクトにぶら下げる
    /// </summary>
    public void SetWaveActive()
    {
        BossInfos.Clear();

        // When the resume flag to cancel forced skills is set, counter registrations are kept and
        // wave-start setup is skipped. The flag is cleared after this one use.
        if (!DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill)
        {
            CounterInfos.Clear();
        }
                
        Transform Parent = DREnemyManager.Inst.RefEnemysParentTrans;

        DRCollisionManager Collision = DRCollisionManager.Inst;
        Collision.Reset();

        foreach (EnemyCtrlInfo info in AppearedLesserInfos)
        {
            // Enemies move from the staging parent to the live enemy parent and are registered for
            // collision after the reset above.
            info.Ctrl.MyTransform.parent = Parent;
            NGUITools.SetActive(info.Ctrl.gameObject, true);

            info.Ctrl.ShadowSyncPosition.gameObject.SetActive(true);
            Collision.AddEnemyCharacter(info.Ctrl);

            // The empty branch keeps enemies resumed mid-skill from running wave-start setup.
            if (DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill)
            {                
                // WaveStartSetting()を呼んではいけない
            }
            else
            {
                info.Ctrl.WaveStartSetting();
            }
        }

        if (DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill)
        {
            DRBattleResumeManager.IsResumeCancelEnemyForceSetSkill = false;
        }

        // Reserve reinforcements are reparented and registered for collision, but stay hidden
        // until StartAppearReinforcementEnemy shows them.
        foreach (EnemyCtrlInfo info in ReserveSupports.ToArray())
        {
            info.Ctrl.MyTransform.parent = Parent;
			Collision.AddEnemyCharacter(info.Ctrl);
        }
    }

    public void SetBossCtrl(DREnemyCtrlBase boss)
    {   
        BossInfos.Add(boss);
    }

    /// <summary>
    /// These lists are filled only by outside callers, and SetWaveActive clears them.
    /// </summary>
    public void SetCounterCtrl(DREnemyCtrlBase ctrl)
    {
        CounterInfos.Add(ctrl);
    }

    public void DestroyAllEnemy()
    {
		// Appeared, reserve, servant and escaping enemies are all destroyed, but the lists
		// themselves are not cleared.
		foreach (EnemyCtrlInfo info in AppearedInfos)
		{
			if (info.Ctrl.gameObject == null)
			{
                continue;
            }
            GameObject.Destroy(info.Ctrl.gameObject);
        }

		foreach (EnemyCtrlInfo info in ReserveSupports)
		{
			if (info.Ctrl.gameObject == null)
			{
                continue;
            }
            GameObject.Destroy(info.Ctrl.gameObject);
        }

		foreach (EnemyCtrlInfo info in AppearedServants)
		{
			if (info.Ctrl.gameObject == null)
			{
                continue;
            }
            GameObject.Destroy(info.Ctrl.gameObject);
        }

        foreach(DREnemyCtrlBase escapeCtrl in EscapeInfos)
        {
            if(escapeCtrl == null)
            {
                continue;
            }

            GameObject.Destroy(escapeCtrl.gameObject);
        }
    }


}

/// <summary>
/// One queued skill use: the enemies that perform it, the skill name and a motion number read by
/// SkillUserPlayAnim.
/// </summary>
public class NewSkillData
{
    public List<DREnemyCtrlBase>        User;
    public string                       SkillName;
    public int                          MotionType;

 public NewSkillData()
    {
    }

}

/// <summary>
/// A drop waiting to spawn. CreateDelayDropItem clears both references once the item has been
/// created.
/// </summary>
public class DelayDropItemData
{
    public DREnemyCtrlBase ctrl;
    public DRData.DRDataDrop master;
    public DelayDropItemData(DREnemyCtrlBase ctrl, DRData.DRDataDrop master)
    {
        this.ctrl = ctrl;
        this.master = master;
    }
}

/// <summary>
/// カウンタースキルを発動しアニメを再生する敵に関するクラス
/// </summary>
public class SkillCounterEnemyData
{
    /// <summary>
    /// One queued counter: the enemy that reacts, its react skill data and a target player
    /// controller. StartCounterSkill reads ctrl and counterData.
    /// </summary>
    public DREnemyCtrlBase              ctrl;
    public DRData.DRDataEnemyReactSkill counterData;
    public DRPlayerCtrl                   targetUser;
}
}
