/*
 * Runs the player side of a battle: it owns the shared party HP pool, the reward counters,
 * leader-skill buffs, the shield and reinforce-attack tables, the shot-time gauge UI and a small
 * state machine whose states are switched by the OnXxxStarted phase handlers. OnStartScene resets
 * the per-battle state, builds the state list and starts InitLeaderSkill. That coroutine waits
 * until every DRPlayerCtrl has unit data and loaded assets, then computes the party HP. Update
 * drives the state machine only in the Active, Wait and Result phases, and LateUpdate moves the
 * Type2 shot gauge. Controllers, input handlers and phase controllers reach it through the static
 * Inst to set the active unit, apply damage, resume a saved battle or open skill windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DRData;

/// <summary>
/// Singleton-style manager: Inst is set in OnStartScene, and the rest of the code, including the
/// nested state classes, reaches it through Inst or through the owner passed to each state.
/// </summary>
public class DRPlayerManager : DRCharacterManager
{
	/// <summary>
	/// Party controllers in slot order. OnStartScene writes each index into NowSortOrder, and
	/// BattleResume reads the resume arrays by the same index, so this order has to match the saved
	/// data.
	/// </summary>
	public DRPlayerCtrl[] RefPlayerCtrls;
	/// <summary>
	/// One health bar for the whole party. Its Value is written after every HP change in
	/// TakeDamage, Continue, BattleResume and InitLeaderSkill.
	/// </summary>
	public DRUIInfoBar RefUIInfoBarHealth;

	/// <summary>
	/// At scene end, children under the 2D parent are destroyed, while those under the 3D parent
	/// are only deactivated.
	/// </summary>
	public GameObject RefSkill2DParent;
	public GameObject RefSkill3DParent;

	public GameObject RefPrefPlayerSkill;
	/// <summary>
	/// Written by the RefMoney setter, so money has to be changed through that property for the
	/// label to stay current.
	/// </summary>
	public UILabel RefMoneyLabel;

	/// <summary>
	/// Shows the sum of unit, equipment and item counts. Each of the three count setters refreshes
	/// it.
	/// </summary>
	public UILabel RefUnitAndEquipItemLabel;

	//追加のシュートによる演出消去のカーテン
	public GameObject RefBlackOutCurtainObj;

	//ユニットコマンドボタン
	public DRUIBattleUnitCommandCtrl RefCommandButtonCtrl;

	//アクティブ時の順番待ちハイライトエフェクト時の位置へ移動。TweenPositionでやる想定
	public TweenAlphaCC2 RefHighlightTween;

	//Playerのダメージ
	public DRPlayerDamageLabel RefPlayerDamageLabel;

	public DRPlayerFaceIconCtrl RefPlayerFaceIconCtrl;
	public DRUIActiveSliderCtrl RefActiveSliderCtrl;
	public DRPlayerLevelLabelCtrl RefPlayerLevelLabelCtrl;

	// シュートゲージタイプ１
	public UISlider		RefShotTimeGaugeType1;
	/// <summary>
	/// Turned on while the active unit's ActiveTimeGauge is 0.3 or less; the Type2 object below
	/// follows the same rule.
	/// </summary>
	public GameObject	RefShotTimeGaugeWarningObjType1;

	// シュートゲージタイプ２
	public UISlider		RefShotTimeGaugeType2;
	public GameObject	RefShotTimeGaugeWarningObjType2;

	/// <summary>
	/// Shown and played by PlayChangeUnitSpriteMove, then hidden again by
	/// OnFinishedChangeUnitSpriteMove.
	/// </summary>
	public TweenPosition RefChangePlayerSpriteTween;

	/// <summary>
	/// Chooses which shot gauge widget is used. Type2 is moved to the active unit's screen x every
	/// LateUpdate, while Type1 stays where it is placed.
	/// </summary>
	public enum ShotTimerType
	{
		Type1,
		Type2,
	}

	//インスタンス
	public static DRPlayerManager Inst
	{
		get;
		protected set;
	}

	/// <summary>
	/// Created once by InitializeStateMachine, with Inst as its owner.
	/// </summary>
	private DRStateMachine<DRPlayerManager>			StateMachine;
	/// <summary>
	/// Indexed by (int)DRConstant.PlayerStateType in every ChangeState call, so the Add order in
	/// InitializeStateMachine has to follow that enum's order.
	/// </summary>
	private List<DRState<DRPlayerManager>>			StateList;

	//アクティブPlayer
	private DRPlayerCtrl _activePlayerCtrl;
	/// <summary>
	/// The setter copies the old value into ActivePlayerCtrlPrev on every assignment, including
	/// null. Assigning the same unit twice therefore leaves Prev equal to the current unit.
	/// </summary>
	public DRPlayerCtrl ActivePlayerCtrl
	{
		get
		{
			return _activePlayerCtrl;
		}
		set
		{
			ActivePlayerCtrlPrev = _activePlayerCtrl;
			_activePlayerCtrl = value;
		}
	}
	/// <summary>
	/// Read by OnFinishedAttackByAttackPhase as a fallback once the Wait state has cleared
	/// ActivePlayerCtrl.
	/// </summary>
	public DRPlayerCtrl ActivePlayerCtrlPrev {get; protected set;}

	//コンテニューフェイズ用カウンタリセット対象
	public DRPlayerCtrl ResetWaitCounterCtrl { get; protected set; }

	/// <summary>
	/// While set, Update waits until the item parent has no children. It then sends every unit back
	/// to its prescribed line, shows the blackout curtain and clears this flag, so the return
	/// happens once per set.
	/// </summary>
	public bool IsCanMoveForGetItem { get; set; }

	/// <summary>
	/// Backing field for RefMoney; writing it directly skips the label update.
	/// </summary>
	protected int Money;

	//フェバー時アタックライン用情報
	public DRPlayerCtrl[] FeverMoveTrackPlayer { get; protected set; }			//フェバー時の移動先リスト

	//ダメージラベル
	public UITweener[] DamageLabelTweens { get; protected set; }

	//Activeのパッシブ効果ゲージ回復を止める
	public bool PauseActiveTime { get; set; }
	//フェバー中のProceedTime取得値を置き換える
	public bool IsFeverModeTakeOver { get; set; }

	//プレイヤー最大HP
	public int PlayerHP { get; set; }
	/// <summary>
	/// Starts at 1 in OnStartScene and becomes the summed party HP when InitLeaderSkill finishes.
	/// TakeDamage clamps to it, and Continue refills to it.
	/// </summary>
	public int PlayerHPMax { get; protected set; }
	//プレイヤーの移動選択矩形
	public Rect PlayerMoveInputRange01Rect { get; protected set; }

	//フィーバーソウル出現中
	public bool IsFeverSoulInPlay { get; protected set; }

	//フェバー前のシュートカウンタ一時停止中か
	protected bool HaveFever { get; set; }

	/// <summary>
	/// 死亡有無。
	/// </summary>
	protected bool PlayerCanDie = true;
	/// <summary>
	/// When false, TakeDamage floors HP at 1 instead of 0. While tutorials are unfinished the floor
	/// is 1 whatever this holds.
	/// </summary>
	public bool IsPlayerCanDie
	{
		get
		{
			return PlayerCanDie;
		}
		set
		{
			PlayerCanDie = value;
		}
	}

	//アタック準備停止
	private bool InvalidAttack;
	/// <summary>
	/// OnPressedPlayerAttack ignores a press only when this is set and the tutorial is not
	/// finished.
	/// </summary>
	public bool IsInvalidAttack
	{
		get
		{
			return InvalidAttack;
		}
		set
		{
			InvalidAttack = value;
		}
	}

	/// <summary>
	/// Backing fields for the Get*Count properties; their setters also refresh
	/// RefUnitAndEquipItemLabel.
	/// </summary>
	protected int UnitCount;
	protected int EquipCount;
	protected int ItemCount;

	/// <summary>
	/// Restored from the resume data in BattleResume.
	/// </summary>
	protected int ContinueCount;

	protected int PlayerExp;

	/// <summary>
	/// These three lists are created empty in OnStartScene. The Add*Data methods record drops in
	/// GetBattleDrop instead.
	/// </summary>
	public List<DRBattleDropUnitData>	GetUnitDataList				{ get; protected set; }
	public List<DRData.DRDataEquipment>	GetEquipmentDataList		{ get; protected set; }
	public List<DRData.DRDataRewardSet>	GetItemDataList				{ get; protected set; }
	/// <summary>
	/// Collects drops keyed by the dropping enemy's WaveEnemyID. BattleResume replaces it with an
	/// instance rebuilt from resume data.
	/// </summary>
	public DRBattleDropData				GetBattleDrop				{ get; protected set; }

	/// <summary>
	/// Blocks only positive damage in TakeDamage, so negative damage (healing) still applies.
	/// OnFeverSoulSpawned sets it, and OnFeverSoulCaught leaves it unchanged.
	/// </summary>
	public bool IsInvincible{ get; set; }

	protected float RecoverRate;

	/// <summary>
	/// Six slots indexed by element value minus one. The initial -1 means no barrier, and
	/// GetIsShieldAttribute treats any value above 0 as an active barrier.
	/// </summary>
	public float[] ShieldReduceRatio{ get; protected set; }

	//アタックフェイズで選択中の味方ユニットが行動終了したか
	private bool IsAttackUnitSelectEnd;
	/// <summary>
	/// Set by ActivatePlayerUnit and OnPlayerActivePhaseShotChangeStart. Cleared by
	/// FinishActiveAction, LineUp, LineUpForSelection and on entering the Wait state.
	/// </summary>
	public bool GetAttackUnitSelectEndFlag()
	{
		return IsAttackUnitSelectEnd;
	}

	/// <summary>
	/// LineUpForSelection resets this to 0; OnStartScene sets AddSelectableAlphaDir to 1.
	/// </summary>
	public float NowSelectableAlphaRate { get; protected set; }
	public float AddSelectableAlphaDir { get; protected set; }

	/// <summary>
	/// Six slots starting at -1, indexed directly by the caller's idx; GetReinforceAttackRate
	/// returns -1 when the array is null.
	/// </summary>
	public float[] ReinforceAttackRate{ get; protected set; }

	/// <summary>
	/// Filled by InitLeaderSkill from the leader's and the helper's skills.
	/// SetLeaderSkillSingleEffect reads it to compute each unit's buffs.
	/// </summary>
	public List<DRLeaderSkillBase> LeaderSkillList { get; protected set; }
	/// <summary>
	/// リーダースキルの初期化が終わっているか
	/// </summary>
	public bool IsInitLeaderSkill { get; protected set; }
	/// <summary>
	/// 初期化が終わっているか。
	/// </summary>
	public bool IsEndInitializeSetting
	{
		get
		{
			// Returns false at the first controller missing new unit data, a loaded model or a
			// loaded summon prefab. An empty array counts as finished.
			for(int i = 0; i < RefPlayerCtrls.Length; ++i)
			{
				if(!RefPlayerCtrls[i].IsSetNewUnitData)
				{
					return false;
				}

				if(!RefPlayerCtrls[i].IsLoadedModel)
				{
					return false;
				}

				if(!RefPlayerCtrls[i].IsLoadedSummonPrefab)
				{
					return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// 主人公死亡状態か
	/// </summary>
	public bool IsDying { get { return PlayerHP <= 0;} }

	/// <summary>
	/// ゴールド操作
	/// </summary>
	public int RefMoney
	{
		get
		{
			return Money;
		}
		// Assigns the field, then prints it, so the label always matches the last value set
		// through here.
		set
		{
			Money = value;
			RefMoneyLabel.text = Money.ToString();
		}
	}

	/// <summary>
	/// 経験値／リザルト用演出変数
	/// </summary>
	public int RefPlayerExp
	{
		get
		{
			return PlayerExp;
		}
		set
		{
			PlayerExp = value;
		}
	}

	/// <summary>
	/// バトル獲得アイテム等数量。ユニット
	/// </summary>
	public int GetUnitCount
	{
		get
		{
			return UnitCount;
		}
		set
		{
			UnitCount = value;
			// The label shows the three-way total rather than this count. The same holds for the
			// equipment and item setters.
			RefUnitAndEquipItemLabel.text = GetUnitAndEquipItemCount.ToString();
		}
	}

	/// <summary>
	/// バトル獲得アイテム等数量。装備
	/// </summary>
	public int GetEquipCount
	{
		get
		{
			return EquipCount;
		}
		set
		{
			EquipCount = value;
			RefUnitAndEquipItemLabel.text = GetUnitAndEquipItemCount.ToString();
		}
	}


	/// <summary>
	/// バトル獲得アイテム等数量。アイテム
	/// </summary>
	public int GetItemCount
	{
		get
		{
			return ItemCount;
		}
		set
		{
			ItemCount = value;
			RefUnitAndEquipItemLabel.text = GetUnitAndEquipItemCount.ToString();
		}
	}

	/// <summary>
	/// バトル中コンティニュー回数。
	/// </summary>
	public int GetContinueCount
	{
		get
		{
			return ContinueCount;
		}
		set
		{
			ContinueCount = value;
		}
	}

	/// <summary>
	/// バトル獲得アイテム等数量。総合、トータル表示用
	/// </summary>
	public int GetUnitAndEquipItemCount
	{
		get
		{
			// For example, 2 units, 1 equipment and 3 items display as 6.
			return UnitCount + EquipCount + ItemCount;
		}
	}

	/// <summary>
	/// フィーバーソウルを取得しているか
	/// </summary>
	public bool CatchedFever
	{
		get
		{
			return HaveFever;
		}
		// Setting true ends the active-time phase effects and broadcasts SettingHoming to the
		// dropped items. Setting false only clears the flag, which is how OnFinishScene uses it.
		set
		{
			HaveFever			= value;

			if(value)
			{
				CancelActiveTimePhase();

				// ホーミングアイテムが生きていた場合に死なせる。
				DRBattleUtility.Inst.RefItemParentTrans.gameObject.BroadcastMessage("SettingHoming", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public float SyncTime
	{
		get
		{
			// Returns 0 when no unit is active.
			if(ActivePlayerCtrl == null)
			{
				return 0.0f;
			}

			return ActivePlayerCtrl.SyncTime;
		}
	}

	/// <summary>
	/// Resets all per-battle state and starts leader-skill and HP setup, which finishes over later
	/// frames.
	/// </summary>
	protected override void OnStartScene()
	{
		base.OnStartScene();

		// Has to come before InitializeStateMachine, which hands Inst to the state machine as its
		// owner.
		Inst = this;

		// A placeholder of 1/1 keeps IsDying false until InitLeaderSkill writes the real totals.
		PlayerHP = 1;
		PlayerHPMax = 1;

		IsInitLeaderSkill = false;


		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.QuestStartDemo]);
		InitializeShotGauge();
		IsInvincible	= false;

		// Goes through RefMoney so the money label also shows 0.
		RefMoney		= 0;
		PlayerExp		= 0;

		GetUnitDataList				= new List<DRBattleDropUnitData>();
		GetEquipmentDataList		= new List<DRData.DRDataEquipment>();
		GetItemDataList				= new List<DRData.DRDataRewardSet>();
		GetBattleDrop				= new DRBattleDropData();

		GetUnitCount				= 0;
		GetEquipCount				= 0;
		GetItemCount				= 0;
		GetContinueCount			= 0;

		AddSelectableAlphaDir			= 1.0f;


		// Slot index becomes the sort order. BattleResume uses NowSortOrder to index PowerUpValue.
		for(int i=0; i<RefPlayerCtrls.Length; i++)
		{
			RefPlayerCtrls[i].NowSortOrder = i;
		}

		// One slot per element, -1 meaning unset, matching the (int)ele-1 indexing used by the
		// shield accessors.
		ShieldReduceRatio= new float[]{-1,-1,-1,-1,-1,-1};
		ReinforceAttackRate= new float[]{-1,-1,-1,-1,-1,-1};

		IsFeverModeTakeOver				= false;
		IsAttackUnitSelectEnd			= false;

		ActivePlayerCtrl				= null;
		ActivePlayerCtrlPrev			= null;

		IsFeverSoulInPlay				= false;

		// Runs across frames. IsInitLeaderSkill turns true only when it has finished setting HP.
		StartCoroutine(InitLeaderSkill());
		// Emptied so the first voice draw of this battle refills the pool from the current party.
		MoveWaveVoicePossessionUnitList.Clear();
	}

	/// <summary>
	/// Tears down battle-only state when the scene ends.
	/// </summary>
	protected void OnFinishScene()
	{
		// Set through the property with false, so only the flag changes and no broadcast happens.
		CatchedFever					= false;
		IsInitLeaderSkill				= false;

		// Entering Idle starts the advance move for every unit.
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Idle]);

		foreach(Transform childTransform in RefSkill2DParent.transform)
		{
			Destroy(childTransform.gameObject);
		}

		foreach(Transform childTransform in RefSkill3DParent.transform)
		{
			childTransform.gameObject.SetActive(false);
		}

		DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition			= Vector3.zero;

		// Also stops InitLeaderSkill if it is still waiting.
		StopAllCoroutines();
	}

	protected override void Update()
	{
		base.Update();

		if(Inst == null)
		{
			return;
		}

		// Runs before the phase checks, so the command buttons are hidden in any phase once the
		// show conditions stop holding.
		if(!CanShowUnitCommandButtons() && RefCommandButtonCtrl.IsShowing)
		{
			RefCommandButtonCtrl.Hide();
		}

		//バトルフェイズではない場合、来ることはないはずだが
		//一応リターン
		if(DRPhaseManager.Inst == null)
		{
			return;
		}

		// The state machine and the item-return logic run only in the Active, Wait and Result
		// phases.
		if(!(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active ||
			 DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait ||
			 DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Result))
		{
			return;
		}

		StateMachine.Update();

		// childCount reaching 0 means every dropped item object has gone, so the units can return.
		if(IsCanMoveForGetItem && DRBattleUtility.Inst.RefItemParentTrans.childCount <= 0)
		{
			for(int i = 0; i < RefPlayerCtrls.Length; ++i)
			{
				RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Prescribed);
			}

			SwitchBlackOutCurtain(true);
			IsCanMoveForGetItem		= false;
		}

		// Shield and reinforce-attack timers count down only in the Active phase, and not while
		// PauseActiveTime is set.
		if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active && !PauseActiveTime)
		{
			DRShieldSkillManager.Inst.UpdatePlayerShieldTime();
			DRReinforceAttackManager.Inst.UpdatePlayerReinforceAttackTime();
		}
	}

	/// <summary>
	/// Runs after Update, so the Type2 gauge is placed at the unit's position after this frame's
	/// movement.
	/// </summary>
	private void LateUpdate()
	{
		LateUpdateShotTimeActiveGauge();
	}

	/// <summary>
	/// フィーバーソウル出た時の処理
	/// </summary>
	public void OnFeverSoulSpawned()
	{
		// Turns off shooting for the current unit. IsFeverSoulInPlay also stops ActivatePlayerUnit
		// from restarting the shot gauge until the soul is caught.
		if(null != ActivePlayerCtrl)
		{
			ActivePlayerCtrl.SetCanUseShot(false);
		}

		//すべてのシュートを停止させる（無敵解除されるまでは解除しない）
		IsFeverSoulInPlay = true;
		//Activeションゲージ表示をオフにする
		RefActiveSliderCtrl.Show(false);
		
		//無敵にする
		IsInvincible = true;
	}

	/// <summary>
	/// フィーバーソウルが壊された時の処理
	/// </summary>
	public void OnFeverSoulCaught()
	{
		//シュート再開（無敵解除されたので）
		IsFeverSoulInPlay = false;
		//Activeションゲージ表示をオンにする
		RefActiveSliderCtrl.Show(true);
	}

	/// <summary>
	/// Each phase handler only selects the matching StateList entry; the per-phase work is in the
	/// nested states' Enter, Update and Exit. This one also resets every unit's face to Default.
	/// </summary>
	protected void OnQuestStartDemoStarted()
	{
		Inst.SetFaceAll(DRConstant.FacialAnimType.Default);
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.QuestStartDemo]);
	}

	protected void OnBattleStartStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.BattleStart]);
	}

	protected void OnInitialWaveStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.InitialWave]);
	}

	protected void OnStandbyStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Standby]);
	}

	protected void OnWaitStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Wait]);
	}

	protected void OnActiveStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Active]);
	}

	protected void OnFeverModeStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.FeverMode]);
	}

	protected void OnDeadlineStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Deadline]);
	}

	protected void OnIntervalStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Interval]);
	}

	protected void OnNextWaveStarted()
	{
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.NextWave]);
	}

	/// <summary>
	/// Idle's Enter starts the same advance move as BattleStart.
	/// </summary>
	public void GoToIdle()
	{
		//主人公本体が呼び出すチュートリアルを待つためのもの
		StateMachine.ChangeState(StateList[(int)DRConstant.PlayerStateType.Idle]);
	}

	/// <summary>
	/// ポーズからの復帰
	/// </summary>
	public void OnPlayerTimeResumed()
	{
		// Re-shows the command buttons, without delay, only when there is no drag input, a unit is
		// active and active time is not paused.
		if(!DRUtility.IsPlayerInputting() && ActivePlayerCtrl != null && !PauseActiveTime)
		{
			RefCommandButtonCtrl.Show(ActivePlayerCtrl, false);
		}
	}

	public void OnPlayerSkillMenuCancelClosed()
	{
		// Re-shows the buttons for the current active unit only during the Active phase.
		if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
		{
			RefCommandButtonCtrl.Show(ActivePlayerCtrl, false);
		}
	}

	/// <summary>
	/// 設定によるスキルゲージ処理の方法変更
	/// </summary>
	/// <param name="type"></param>
	public void OnChangeSkillGaugeOption(DRPlayerSkillGuage.GaugeType type)
	{
		// Controllers without a skill gauge are skipped.
		foreach(DRPlayerCtrl playerCtrl in RefPlayerCtrls)
		{
			DRPlayerSkillGuage skillGauge = playerCtrl.PlayerSkillGuage;
			if(skillGauge != null)
			{
				skillGauge.OnChangeSkillGaugeOption(type);
			}
		}
	}

	/// <summary>
	/// Recomputes all twelve leader-skill factors for one unit from LeaderSkillList and stores them
	/// on the controller. InitLeaderSkill calls it after filling the list and just before reading
	/// BuffPartyHp and BuffLeaderHp.
	/// </summary>
	private void SetLeaderSkillSingleEffect(DRPlayerCtrl ctrl)
	{
		DRLeaderSkillSingleEffect effect	= ctrl.ReceivedLeaderSkillEffect;
		DRDataPlayerUnitInstance unitData	= ctrl.UnitData;

		effect.BuffPartyAttack				= DRLeaderSkillUtility.CalculateFactorAttack(unitData, LeaderSkillList);
		effect.BuffPartyRecover				= DRLeaderSkillUtility.CalculateFactorRecover(unitData, LeaderSkillList);
		effect.BuffPartyHp					= DRLeaderSkillUtility.CalculateFactorHP(unitData, LeaderSkillList);
		effect.BuffLeaderAttack				= DRLeaderSkillUtility.CalculateFactorAttackForLeader(unitData, LeaderSkillList);
		effect.BuffLeaderRecover			= DRLeaderSkillUtility.CalculateFactorRecoverForLeader(unitData, LeaderSkillList);
		effect.BuffLeaderHp					= DRLeaderSkillUtility.CalculateFactorHPForLeader(unitData, LeaderSkillList);
		effect.SkillGaugeCharge				= DRLeaderSkillUtility.CalculateGaugeCharge(unitData, LeaderSkillList);
		effect.SkillRequireReduction		= DRLeaderSkillUtility.CalculateSkillGaugeExtension(unitData, LeaderSkillList);
		effect.SkillSuperRiseProbability	= DRLeaderSkillUtility.CalculateRiseProbability(unitData, LeaderSkillList);
		effect.SkillDamageIncrease			= DRLeaderSkillUtility.CalculateIncreaseAttackSkillDamage(unitData, LeaderSkillList);
		effect.GainSpByHeartResource		= DRLeaderSkillUtility.CalculateSkillResourceGain(unitData, LeaderSkillList);
		effect.WaitTimeReduction			= DRLeaderSkillUtility.CalculateWaitReduction(unitData, LeaderSkillList);

		ctrl.ReceivedLeaderSkillEffect = effect;
	}

	//otherPlayerCtrl移動の強制出し引込み

	/// <summary>
	/// イベントでの濡に移動させ出し)するか元に戻す(引き込み)かを指定
	/// </summary>
	/// <param name="isOut"></param>
	/// <param name="skillUser"></param>
	public void MoveOtherUnit(bool isOut , DRPlayerCtrl skillUser)
	{
		// Null slots and the skill user are skipped. Every other unit goes to line -9 when isOut
		// is true and back to its prescribed line otherwise.
		for (int i=0; i<RefPlayerCtrls.Length; ++i)
		{
			if (RefPlayerCtrls[i] == null)
			{
				continue;
			}

			if (RefPlayerCtrls[i] == skillUser)
			{
				continue;
			}

			if (isOut)
			{
				RefPlayerCtrls[i].GoToTargetLine(-9.0f, null, false);
			}
			else
			{
				RefPlayerCtrls[i].GoToPrescribedLine();
			}
		}
	}
	//こっこまで>otherPlayerCtrl移動

	/// <summary>
	/// ダメージ labelを出す
	/// </summary>
	/// <param name="damage"></param>
	protected void StartDamageLabelAction( int damage )
	{
		// Receives the damage after TakeDamage has clamped it.
		RefPlayerDamageLabel.SetDamage( damage );
	}

	public void UnitDead()
	{
		// Calls Dead on every controller; TakeDamage calls this once HP reaches 0.
		for(int i=0; i<RefPlayerCtrls.Length; i++)
		{
			RefPlayerCtrls[i].Dead();
		}
	}

	//リーダースキルの初期化
	protected IEnumerator InitLeaderSkill()
	{
		// A fresh list on each run, so skills from an earlier run are never carried over.
		LeaderSkillList		= new List<DRLeaderSkillBase>();

		//編成データを取得する前に処理が始まってしまう場合があるため、そこだけ完了した時点でループを抜ける
		while(true)
		{
			// Waits a frame at a time until every controller has unit data.
			bool Loaded = true;
			foreach(DRPlayerCtrl Ctrl in RefPlayerCtrls)
			{
				if(Ctrl.UnitData == null)
				{
					Loaded = false;
					break;
				}
			}

			if(Loaded)
			{
				break;
			}

			yield return 0;
		}

		// The main leader comes from user data and the helper from the temporary selection; either
		// may be null, and each is handled only when present.
		DRDataPlayerUnitInstance LeaderUnit		= DRDataManager.Instance.UserManager.Player.LeaderUnit;
		DRDataPlayerUnitInstance LeaderUnitHelper = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;

		DRLeaderSkillBase LeaderSkill	= null;

		// Main party plus helper, passed to every skill constructor as the set of units the skill
		// can affect.
		List<DRDataPlayerUnitInstance>  allUnits = new List<DRDataPlayerUnitInstance>();
		allUnits.AddRange(DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList);
		allUnits.Add(LeaderUnitHelper);

		// 通常リーダー
		if(LeaderUnit != null)
		{
			// For the main leader, conditions are matched against the party without the leader
			// (compared by ID) plus the helper.
			List<DRDataPlayerUnitInstance> unitList = new List<DRDataPlayerUnitInstance>();

			foreach(DRDataPlayerUnitInstance unit in DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList)
			{
				if(unit.ID != LeaderUnit.ID)
				{
					unitList.Add(unit);
				}
			}
			// ヘルパーキャラをリーダーとして扱う。
			unitList.Add( LeaderUnitHelper );

			foreach(DRDataLeaderSkill dataLeaderSkill in LeaderUnit.LeaderSkills)
			{
				// Skills whose conditions cannot all be matched are skipped; the rest are built
				// and kept when SetLeaderSkill returns one.
				if(IsMetLeaderSkillCondition(unitList, dataLeaderSkill.Conditions) == false)
				{
					continue;
				}

				LeaderSkill	= SetLeaderSkill(LeaderUnit, allUnits, dataLeaderSkill);
				if(LeaderSkill != null)
				{
					LeaderSkillList.Add(LeaderSkill);
				}
			}
		}
		// ヘルパー
		if(LeaderUnitHelper != null)
		{
			// For the helper, conditions are matched against the whole main party, leader
			// included, but not the helper itself.
			List<DRDataPlayerUnitInstance> unitList = new List<DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList);

			foreach(DRDataLeaderSkill dataLeaderSkill in LeaderUnitHelper.LeaderSkills)
			{
				if(IsMetLeaderSkillCondition(unitList, dataLeaderSkill.Conditions) == false)
				{
					continue;
				}

				LeaderSkill	= SetLeaderSkill(LeaderUnitHelper, allUnits, dataLeaderSkill);
				if(LeaderSkill != null)
				{
					LeaderSkillList.Add(LeaderSkill);
				}
			}
		}


		while(true)
		{
			// Waits until every unit's model and summon prefab have loaded as well.
			if(IsEndInitializeSetting)
			{
				break;
			}

			yield return 0;
		}

		//HPの設定をここで行う。


		while(true)
		{
			// Rebuilds the party HP total from zero on each pass. If the first controller has no
			// unit data the loop breaks at once, isNullData stays true and the whole pass is
			// retried next frame.
			bool isNullData = true;
			PlayerHP = 0;
			PlayerHPMax = 0;

			foreach( DRPlayerCtrl ctrl in RefPlayerCtrls )
			{
				// NULLのデータがある場●処理中止。
				if(ctrl.UnitData == null)
				{
					break;
				}

				isNullData = false;

				SetLeaderSkillSingleEffect(ctrl);
				int dataHp					= ctrl.UnitData.HP;
				float supportCorrection		= 1.0f + ctrl.SupportSkillCtrl.UnitCorrectionSumRatio;
				float leaderSkillBuffParty	= ctrl.ReceivedLeaderSkillEffect.BuffPartyHp;
				float leaderSkillBuffLeader	= ctrl.ReceivedLeaderSkillEffect.BuffLeaderHp;
				// The support ratio and party buff multiply, with truncation to int after each
				// step, and the leader buff is added last. Example: HP 1000, ratio 0.15 gives
				// 1150; party buff 1.2 gives 1380; leader buff 20 gives 1400.
				int unitHp					= (int)(((int)(dataHp * supportCorrection) * leaderSkillBuffParty) + leaderSkillBuffLeader);

				PlayerHP += unitHp;
			}

			if(isNullData)
			{
				yield return 0;
				continue;
			}
			else
			{
				break;
			}
		}

		// Max and current HP both become the summed total, and the bar's trail is synced and reset
		// to it.
		RefUIInfoBarHealth.ValueMax = PlayerHPMax = PlayerHP;
		RefUIInfoBarHealth.Value = PlayerHP;
		RefUIInfoBarHealth.SyncTrail(false);
		RefUIInfoBarHealth.Reset();

		// Set only after HP is final, so callers can wait on it before reading PlayerHP.
		IsInitLeaderSkill = true;

		yield break;
	}

	/// <summary>
	/// 条件を満たしているかどうか
	/// </summary>
	/// <param name="unitList"></param>
	/// <param name="conditionList"></param>
	private bool IsMetLeaderSkillCondition(List<DRDataPlayerUnitInstance> unitList, List<DRDataLeaderSkillCondition> conditionList)
	{
		// Null or empty conditions always pass. Otherwise the search starts with no units used, at
		// the first condition.
		if(conditionList == null || conditionList.Count == 0)
		{
			return true;
		}

		int unitUseFlags		= 0;
		int conditionIndex		= 0;

		return IsMetOneLeaderSkillCondition(unitList, unitUseFlags, conditionList, conditionIndex);
	}

	/// <summary>
	/// Backtracking search that gives each condition a distinct unit. Used units are marked in an
	/// int bitmask where unit i of n has flag 1 &lt;&lt; (n-i-1); for example, with 5 units, unit 0
	/// is 16 and unit 4 is 1. It returns true once every condition has a unit.
	/// </summary>
	private bool IsMetOneLeaderSkillCondition(List<DRDataPlayerUnitInstance> unitList, int unitUseFlags, List<DRDataLeaderSkillCondition> conditionList, int conditionIndex)
	{
		if(conditionIndex >= conditionList.Count)
		{
			return true;
		}

		int unitCount		= unitList.Count;
		for(int unitIndex = 0; unitIndex < unitCount; ++unitIndex)
		{
			int unitFlag	= 1 << (unitCount - unitIndex - 1);
			if((unitFlag & unitUseFlags) == unitFlag)
			{
				continue;
			}

			// For example, with conditions [A, B], unit X meeting both and Y only A: X is tried
			// for A, B then fails on Y, so the search backs up, gives A to Y and B to X, and
			// returns true.
			if(conditionList[conditionIndex].IsMetCondition(unitList[unitIndex]) == false)
			{
				continue;
			}

			int nextUnitFlags = unitUseFlags | unitFlag;
			if(IsMetOneLeaderSkillCondition(unitList, nextUnitFlags, conditionList, conditionIndex + 1))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Maps the skill type to its class. Null inputs or a type with no case return null, which both
	/// callers skip.
	/// </summary>
	private DRLeaderSkillBase SetLeaderSkill(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
	{
		DRLeaderSkillBase LeaderSkill	= null;

		if(leaderUnit != null && skillData != null)
		{
			switch(skillData.Type)
			{
			case ELeaderSkillType.BuffParty:
				LeaderSkill			= new DRLeaderSkillBuffParty(leaderUnit, allUnits, skillData);
				break;
			// ダメージ軽減
			case ELeaderSkillType.DamageReduction:
				LeaderSkill			= new DRLeaderSkillDamageReduction(leaderUnit, allUnits, skillData);
				break;
			case ELeaderSkillType.SkillGaugeExtension:
				LeaderSkill			= new DRLeaderSkillSkillGaugeExtension(leaderUnit, allUnits, skillData);
				break;
			case ELeaderSkillType.SkillGaugeCharge:
				LeaderSkill			= new DRLeaderSkillSkillGaugeCharge(leaderUnit, allUnits, skillData);
				break;
			case ELeaderSkillType.WaitReduction:
				LeaderSkill			= new DRLeaderSkillWaitReduction(leaderUnit, allUnits, skillData);
				break;
			// 回復→スキルポイント 100→1
			case ELeaderSkillType.SkillGaugeChargeFromRecover:
				LeaderSkill			= new DRLeaderSkillSkillResourceGain(leaderUnit, allUnits, skillData);
				break;
			// スキルからのHP回復。
			case ELeaderSkillType.RecoverFromSkillResouce:
				LeaderSkill			= new DRLeaderSkillHPResourceGain(leaderUnit, allUnits, skillData);
				break;
			// 気力UP成功率UP
			case ELeaderSkillType.SuperRiseProbability:
				LeaderSkill			= new DRLeaderSkillSuperRiseProbability(leaderUnit, allUnits, skillData);
				break;
			case ELeaderSkillType.BuffLeader:
				LeaderSkill			= new DRLeaderSkillBuffLeader(leaderUnit, allUnits, skillData);
				break;
			case ELeaderSkillType.IncreaseAttackSkillDamage:
				LeaderSkill			= new DRLeaderSkillIncreaseAttackSkillDamage(leaderUnit, allUnits, skillData);
				break;
			}
		}
		return LeaderSkill;
	}

	public void PlayChangeUnitSpriteMove()
	{
		// Activates, rewinds and plays the tween forward, then lowers looping sound effects;
		// ActivatePlayerUnit unmutes with the same 0.25.
		NGUITools.SetActive(RefChangePlayerSpriteTween.gameObject, true);
		RefChangePlayerSpriteTween.enabled = true;
		RefChangePlayerSpriteTween.ResetToBeginning();
		RefChangePlayerSpriteTween.Play(true);

		//音を小さくする
		SysGame.Sound.MuteLoopSE(0.25f);
	}
	
	public void OnFinishedChangeUnitSpriteMove()
	{
		NGUITools.SetActive(RefChangePlayerSpriteTween.gameObject, false);
	}

	/// <summary>
	/// Pool for drawing voice units without replacement. GetMoveWaveVoiceTargetUnitData removes
	/// each pick.
	/// </summary>
	private List<DRData.DRDataPlayerUnitInstance> MoveWaveVoicePossessionUnitList = new List<DRData.DRDataPlayerUnitInstance>();

	//移動ボイス、抽選
	private void MoveWaveVoiceLot()
	{
		// Refills only when the pool is empty, so every unit is picked once before any repeats.
		if(MoveWaveVoicePossessionUnitList.Count > 0)
		{
			return;
		}

		MoveWaveVoicePossessionUnitList.Clear();
		for(int i=0; i<RefPlayerCtrls.Length; i++)
		{
			MoveWaveVoicePossessionUnitList.Add(RefPlayerCtrls[i].UnitData);
		}
	}

	public DRData.DRDataPlayerUnitInstance GetMoveWaveVoiceTargetUnitData()
	{
		DRData.DRDataPlayerUnitInstance retPlayerUnit = null;
		MoveWaveVoiceLot();

		if(MoveWaveVoicePossessionUnitList.Count > 0)
		{
			// Random.Range with ints excludes the upper bound. For example, with 3 units left, idx
			// is 0, 1 or 2.
			int idx = UnityEngine.Random.Range(0, MoveWaveVoicePossessionUnitList.Count);
			retPlayerUnit = MoveWaveVoicePossessionUnitList[idx];

			MoveWaveVoicePossessionUnitList.RemoveAt(idx);
		}

		// Null only when the party is empty.
		return retPlayerUnit;
	}

	/// <summary>
	/// ダメージを受ける
	/// </summary>
	/// <param name="damage">Damage.</param>
	public bool TakeDamage( UnityEngine.Object causeObj,
							int damage,
							bool moveState = true,
							DRConstant.AnimType damageAnimType = DRConstant.AnimType.SkillInfluenceDamage,
							bool isPopupDamage = true,
							DRConstant.DamageSoundType damageSoundType = DRConstant.DamageSoundType.DefaultDamage
						)
	{
		// Clamps to ±MaxPlayerDamageValue. Negative damage heals.
		if( damage > DRConstant.MaxPlayerDamageValue )
		{
			damage = DRConstant.MaxPlayerDamageValue;
		}
		else if( damage < -DRConstant.MaxPlayerDamageValue )
		{
			damage = -DRConstant.MaxPlayerDamageValue;
		}

		// Returning here skips the popup, logs and sounds, and reports no death.
		if(IsInvincible && damage>0 )
		{
			// 倒されない
			return false;
		}

		// Floor is 0 when the party can die and 1 otherwise.
		int minHp = IsPlayerCanDie ? 0 : 1;
		//チュートリアル中は仕様により死なない
		if(!DRTutorialUtility.IsEndAllTutorial())
		{
			minHp = 1;
		}
		// Example: HP 500, max 1000, damage -700 gives 1200, clamped to 1000. Damage 800 with
		// floor 1 leaves 1, so the party survives.
		PlayerHP = Mathf.Clamp(PlayerHP - damage, minHp, PlayerHPMax);
		RefUIInfoBarHealth.Value = PlayerHP;

		if(isPopupDamage)
		{
			StartDamageLabelAction(damage);
		}

		// Damage is logged per wave and enemy grid position only when the cause is an enemy
		// controller.
		DREnemyCtrlBase enemyCtrlBase = causeObj as DREnemyCtrlBase;
		if(enemyCtrlBase != null)
		{
			DRTemporaryGameData.DRActionLogData.AddEnemySumDamage(
				DRPhaseManager.Inst.NowWaveData.ID,
				enemyCtrlBase.GridPos,
				damage);

			DRTemporaryGameData.DRActionLogData.AddPlayerDamage(
				DRPhaseManager.Inst.NowWaveData.ID,
				damage);
		}

		if(0 < damage)
		{
			switch(damageSoundType)
			{
				case DRConstant.DamageSoundType.DefaultDamage:
					SysGame.Sound.PlaySE("SE_Btl_Ply_Damage", gameObject);
					break;

				case DRConstant.DamageSoundType.VenomDamage:
					SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Hit_Poison", gameObject);
					break;
			}

			//無継続で最後の一撃、死んだほうが見やすい
			if(0 < PlayerHP && damageAnimType != DRConstant.AnimType.None)
			{
				for(int i=0; i<Inst.RefPlayerCtrls.Length; i++)
				{
					RefPlayerCtrls[i].AnimCtrl.PlayHighPriorityAnim(damageAnimType, true);
					RefPlayerCtrls[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.5f);
				}
			}
		}

		if(0<damage)
		{
			DRBattleUtility.Inst.SpecialClearConditionManager.Damage();
		}


		// With moveState false the caller handles the death; otherwise shots are cleared, the
		// continue phase starts and every unit dies. Returns true only in this case.
		if(moveState && PlayerHP <= 0)
		{
			DRBattleUtility.Inst.ClearAllShots();
			DRPhaseManager.Inst.StartContinuePhase();
			UnitDead();

			return true;
		}

		return false;
	}

	/// <summary>
	/// 属性バリア展開状態か
	/// </summary>
	/// <param name="ele"></param>
	/// <returns></returns>
	public bool GetIsShieldAttribute(DRData.EElement ele)
	{
		// Element values are shifted down by one to index the six-slot array; BattleResume maps
		// slot i back with (EElement)(i+1).
		return (ShieldReduceRatio == null) ? false : ShieldReduceRatio[(int)ele-1]>0.0f;
	}
	
	/// <summary>
	/// 属性バリア展開状態を設定
	/// </summary>
	/// <param name="ele"></param>
	/// <param name="ratio"></param>
	public void SetShield(DRData.EElement ele, float ratio)
	{
		if(ShieldReduceRatio == null)
		{
			return;
		}
		// A ratio of 0 or less makes GetIsShieldAttribute report no barrier for this element.
		ShieldReduceRatio[(int)ele-1] = ratio;
	}
	
	/// <summary>
	/// 属性バリア展開状態を取得
	/// </summary>
	/// <param name="ele"></param>
	/// <returns></returns>
	public float GetShieldReduceRatio(DRData.EElement ele)
	{
		return (ShieldReduceRatio == null) ? 0 : ShieldReduceRatio[(int)ele-1];
	}

	public float GetReinforceAttackRate(int idx)
	{
		// idx is used as given, with no offset.
		return (ReinforceAttackRate == null) ? -1 : ReinforceAttackRate[idx];
	}

	public void SetReinforceAttackRate(int idx, float rate)
	{
		if(ReinforceAttackRate == null)
		{
			return;
		}
		ReinforceAttackRate[idx] = rate;
	}

	/// <summary>
	/// アタックフェイズやスキル選択で出るUI類表示
	/// </summary>
	/// <param name="show"></param>
	public void ShowUnitSelectionUI(bool show)
	{
		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			// Toggles each unit's selection marker, then the shared highlight tween.
			ctrl.RefActSelect.Enabled	= show;
		}

		PlayHighlightTween(show);
	}

	public void PlayHighlightTween(bool show, bool isLoop = true)
	{
		// Showing rewinds and replays the highlight, either looping or once.
		if(show)
		{
			RefHighlightTween.enabled		= true;
			RefHighlightTween.ResetToBeginning();
			if(isLoop)
			{
				RefHighlightTween.style		= UITweener.Style.Loop;
			}
			else
			{
				RefHighlightTween.style		= UITweener.Style.Once;
			}
			RefHighlightTween.Play(true);
		}
		else if(!show)
		{
			// Hiding sets alpha to 0 before disabling, so the highlight does not stay at its last
			// faded value.
			RefHighlightTween.alpha			= 0.0f;
			RefHighlightTween.enabled		= false;
		}
	}

	/// <summary>
	/// 暗転カーテン表示
	/// </summary>
	/// <param name="enable"></param>
	public void SwitchBlackOutCurtain(bool enable)
	{
		RefBlackOutCurtainObj.SetActive(enable);
	}

	public void DoActiveAction( GameObject playerObj )
	{
		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			// The unit is found by its player object. It becomes active, and the rest go to the
			// back line with the selectable effect shown.
			if(ctrl.RefPlayerObj == playerObj)
			{
				ctrl.DragMoveByWaitPhase();
				ctrl.ActivePhaseActivePlayerStartInit();
				ActivePlayerCtrl = ctrl;

				// A combo shot starts only when the combo has not yet fired and the unit's current
				// command is an active-phase attack.
				if(!DRHitComboManager.Inst.IsFired)
				{
					DRPlayerActivePhaseAttackCmd attackCmd	= ctrl.NowCmd as DRPlayerActivePhaseAttackCmd;
					if(attackCmd != null)
					{
						attackCmd.StartComboShot(DRHitComboManager.Inst.KeepFireType);
					}
				}

			}
			else
			{
				ctrl.ActivePhaseNonActivePlayerStartInit();
				ctrl.ReturnToBasePos(DRConstant.UnitMoveLineType.Back);
				ctrl.SetDispSelectableEffect(true);
			}
		}

		RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.ActivePhase);
		RefActiveSliderCtrl.Show(true);
	}

	public void FinishActiveAction()
	{
		// Every unit moves to the front line and fades its face icon back in when it arrives.
		IsAttackUnitSelectEnd			= false;

		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			ctrl.MoveToFrontline("FadeInFaceIconColor");
		}

		RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.WaitPhase);
	}

	//アクティブフェイズ開始直前になる
	public void LineUpForSelection()
	{
		// Prepares the line-up before the active phase.
		IsAttackUnitSelectEnd			= false;
		NowSelectableAlphaRate			= 0.0f;


		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			ctrl.IsFirstShotEnd = false;
			ctrl.IsShotChange = false;


			DRConstant.UnitMoveLineType moveType = DRConstant.UnitMoveLineType.Prescribed;

			moveType = DRConstant.UnitMoveLineType.Back;

			// Units still recovering active time have their icon faded out and no selectable
			// effect.
			if(ctrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Progress)
			{
				ctrl.FadeOutFaceIconColor();
				ctrl.SetDispSelectableEffect(false);
			}
			else
			{
				ctrl.SetDispSelectableEffect(true);
			}
			ctrl.ReturnToBasePos(moveType);

		}

		bool isRecovering = false;
		float proceedTime = float.MaxValue;
		DRPlayerCtrl recoveredEarly = null;

		// If any unit's recovery state is Stop, no unit is made selectable here. Otherwise the
		// unit with the shortest remaining recovery time is.
		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			if(ctrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop)
			{
				isRecovering = true;
				break;
			}
			else
			{
				DRDataGunSet gunSet = ctrl.UnitData.GunSetWithEquipmentData;
				float normalWaitTime = gunSet.NormalAttackCooldownTime * ctrl.ReceivedLeaderSkillEffect.WaitTimeReduction;
				// Remaining time is (1 - gauge) × cooldown × wait reduction. Example: cooldown 4,
				// reduction 0.5, gauge 0.75 gives 0.5; cooldown 3, reduction 1, gauge 0.5 gives
				// 1.5, so the first unit wins.
				float recoverTime = (1.0f - ctrl.ActiveTimeGauge) * normalWaitTime;
				// The strict comparison means a tie keeps the earlier slot.
				if(recoverTime < proceedTime)
				{
					proceedTime = recoverTime;
					recoveredEarly = ctrl;
				}
			}
		}

		if(!isRecovering)
		{
			recoveredEarly.MakeSelectable();
		}

		ShowUnitSelectionUI(true);
		ActivePhaseShowFade(true);
		DRBattleItemManager.Inst.ShowBattleItemUI(true);
	}

	public void LineUp()
	{
		IsAttackUnitSelectEnd			= false;

		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			ctrl.IsFirstShotEnd = false;
			ctrl.IsShotChange = false;

			// Face icons fade in only in Technical quests while no helper has been added.
			if(DRPhaseManager.Inst.QuestData.RoutineType == EQuestRoutineType.Technical &&
				!DREnemyManager.Inst.IsAddHelper)
			{
				ctrl.FadeInFaceIconColor();
			}
			ctrl.ReturnToBasePos( DRConstant.UnitMoveLineType.Back );
		}

		Inst.RefActiveSliderCtrl.Show(false);
	}

	public void ActivePhaseShowFade(bool show)
	{
		// Does nothing unless the current phase controller is a DRActivePhaseCtrl.
		DRActivePhaseCtrl phaseCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
		if(phaseCtrl != null)
		{
			phaseCtrl.ShowFade(show);
		}
	}

	/// <summary>
	/// スキルトリガーでNextActivePlayerのところが変わった場合、対応するユニットを持ってくる
	/// </summary>
	public void SkillTriggerUnitActivePlayer( DRPlayerCtrl ctrl)
	{
		ActivePlayerCtrl = ctrl;
	}

	public void SetFeverMoveTrackPlayer( DRPlayerCtrl trackTarget )
	{
		// The target goes first and the rest follow in slot order. Example: slots A, B, C, D with
		// head C give [C, A, B, D]. Every unit then starts its fever attack move.
		FeverMoveTrackPlayer		= new DRPlayerCtrl[RefPlayerCtrls.Length];
		FeverMoveTrackPlayer[0]	= trackTarget;
		int cnt					= 1;

		for(int i=0; i<RefPlayerCtrls.Length; i++)
		{
			if(trackTarget == RefPlayerCtrls[i])
			{
				RefPlayerCtrls[i].IsFeverMoveHeadUnit	= true;
			}
			else
			{
				RefPlayerCtrls[i].IsFeverMoveHeadUnit = false;
				FeverMoveTrackPlayer[cnt]				= RefPlayerCtrls[i];
				cnt++;
			}

			RefPlayerCtrls[i].FeverAttackMove();
		}
	}

	//ユニットコマンドを使用可能なら表示
	public void ShowUnitCommandButtons(bool show, bool delay = false)
	{
		// Showing needs the request and CanShowUnitCommandButtons to agree. Anything else hides
		// the buttons.
		if(show && CanShowUnitCommandButtons())
		{
			RefCommandButtonCtrl.Show(ActivePlayerCtrl, delay);
		}
		else
		{
			RefCommandButtonCtrl.Hide();
		}
	}

	public bool CanShowUnitCommandButtons()
	{
		// True only when a unit is active and can shoot, player-unit time is running and active
		// time is not paused.
		return ActivePlayerCtrl != null && ActivePlayerCtrl.GetCanUseShot() && DRTime.GetTimeScale(DRTime.Group.PlayerUnit) > 0.0f && !PauseActiveTime;
	}

	//現ユニットの攻撃終了
	public void EndCurrentUnitAttack()
	{
		// Expects an active unit and a DRActivePhaseCtrl as the current phase controller. It marks
		// the first shot done, checks for shot end, hides the slider and asks the phase to pick
		// the next unit.
		ActivePlayerCtrl.IsFirstShotEnd = true;
		ActivePlayerCtrl.IsShotChange = false;
		ActivePlayerCtrl.CheckShotEnd();
		RefActiveSliderCtrl.Show(false);

		DRActivePhaseCtrl ctrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
		ctrl.ActivePlayerSelect();
	}

	public void OpenPlayerSkillWindow(DRPlayerCtrl playerCtrl)
	{
		if(playerCtrl == null)
		{
			return;
		}

		// シュートゲージ編
		if(ActivePlayerCtrl == null)
		{
			StartShotTimeActiveGaugeWhenActivatePlayerUnit();
			_shotTimeGaugeSlider.gameObject.SetActive(false);
		}

		playerCtrl.PlayerSkillWindowOpen();	
	}

	public void OpenBattleItemSkillWindow(DRPlayerCtrl playerCtrl, DRBattleItemCtrl battleItemCtrl)
	{
		if(playerCtrl == null)
		{
			return;
		}

		// シュートゲージ編
		if(ActivePlayerCtrl == null)
		{
			StartShotTimeActiveGaugeWhenActivatePlayerUnit();
			_shotTimeGaugeSlider.gameObject.SetActive(false);
		}

		playerCtrl.BattleItemSkillWindowOpen(battleItemCtrl);
	}

	public void AddGetUnitData(DRBattleDropUnitData dropUnitData, DREnemyCtrlBase Owner)
	{
		// Drops are keyed by the enemy's WaveEnemyID; the same holds for the equipment and item
		// overloads.
		GetBattleDrop.AddGetBattleDrop(dropUnitData, Owner.EnemyBattleInfo.WaveEnemyID);
	}

	public void AddGetEquipmentData(DRData.DRDataEquipment dropEquipData, DREnemyCtrlBase Owner)
	{
		GetBattleDrop.AddGetBattleDrop(dropEquipData, Owner.EnemyBattleInfo.WaveEnemyID);
	}

	public void AddGetItemData(DRData.DRDataRewardSet rewardSet, DREnemyCtrlBase Owner)
	{
		GetBattleDrop.AddGetBattleDrop(rewardSet, Owner.EnemyBattleInfo.WaveEnemyID);
	}

	/// <summary>
	/// 選択メッセージ
	/// </summary>
	/// <param name="playerObj">Player object.</param>
	protected void WaitPhaseOnPlayerTexPress( GameObject playerObj )
	{
		// The pressed unit becomes active and the others go to the back line before the player
		// attack phase starts.
		foreach( DRPlayerCtrl ctrl in RefPlayerCtrls )
		{
			if(ctrl.RefPlayerObj == playerObj)
			{
				ctrl.DragMoveByWaitPhase();
				ctrl.ActivePhaseActivePlayerStartInit();
				ActivePlayerCtrl = ctrl;
			}
			else
			{
				ctrl.ActivePhaseNonActivePlayerStartInit();
				ctrl.MoveToBackline();
			}
		}

		DRPhaseManager.Inst.StartPlayerAttack();
	}

	protected void WaitPhaseOnPlayerTexRelease( GameObject playerObj )
	{
		// Releasing the press returns every unit to the front line.
		FinishActiveAction();
	}

	/// <summary>
	/// 選択が終わり、移動予定
	/// </summary>
	/// <param name="playerObj"></param>
	protected void WaitPhaseOnPlayerActivePhaseStart( GameObject playerObj )
	{
		// Makes the unit active, then broadcasts OnPressedWaitAttackButton to the controllers.
		DoActiveAction( playerObj );
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnPressedWaitAttackButton", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 通常アタック停止場合、とりあえず直立。ダメージ食らうと直立
	/// </summary>
	/// <param name="playerObj"></param>
	public void OnPressedPlayerAttack( GameObject playerObj )
	{
		// Presses are ignored only while the tutorial is unfinished and attacks are marked
		// invalid.
		if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial && IsInvalidAttack)
		{
			return;
		}
		SysGame.Sound.PlaySE("SE_Btl_Button_Unit");

		DRPlayerCtrl targetCtrl = playerObj.GetComponent<DRPlayerCtrl>();
		ActivePlayerCtrl = targetCtrl;

		DRPhaseManager.Inst.StartPlayerAttack();
	}

	public void OnPressedPlayerSkill( GameObject playerObj )
	{
		//必要ゲージ数を超えていなければスキル発動メニューを開けない
		DRPlayerCtrl ctrl = playerObj.GetComponent<DRPlayerCtrl>();
		// Does nothing while the unit's SP is below the requirement. Otherwise the fade is hidden
		// and skill selection starts.
		if( ctrl.NowSPValue < ctrl.UseSkillGaugeRequired )
		{
			return;
		}

		SysGame.Sound.PlaySE("SE_Btl_Button_Skill");

		ActivePhaseShowFade( false );
		DRPhaseManager.Inst.StartSkillSelect( ctrl );
	}
	/// <summary>
	/// ActiveTimeが回復して順番待ちフレームの中に入ったときに行う処理
	/// </summary>
	/// <param name="playerObj"></param>
	public void ActivatePlayerUnit( GameObject playerObj )
	{
		SysGame.Sound.UnMuteLoopSE(0.25f);

		IsAttackUnitSelectEnd = true;
		// This sets ActivePlayerCtrl, which the code below reads through Inst.ActivePlayerCtrl, so
		// it has to run first.
		WaitPhaseOnPlayerActivePhaseStart( playerObj );
		playerObj.GetComponent<DRPlayerCtrl>().FadeInFaceIconColor();

		// The shot gauge, shooting and active time restart only while enemies remain and no fever
		// soul is out.
		if(!DREnemyManager.Inst.AreAllEnemiesDead && !Inst.IsFeverSoulInPlay)
		{
			StartShotTimeActiveGaugeWhenActivatePlayerUnit();
			Inst.ActivePlayerCtrl.SetCanUseShot(true);
			PauseActiveTime = false;

			//ユニットの操作中でなければ
			if(!DRUtility.IsPlayerInputting())
			{
				ShowUnitCommandButtons(true, false);
			}
		}
	}

	/// <summary>
	/// アクティブフェイズ中のシュート変更
	/// </summary>
	/// <param name="playerObj"></param>
	public void OnPlayerActivePhaseShotChangeStart( GameObject playerObj )
	{
		IsAttackUnitSelectEnd = true;

		// The old active unit is told first. The next call then replaces ActivePlayerCtrl, leaving
		// the old unit in ActivePlayerCtrlPrev.
		DRPlayerCtrl activeCtrl = Inst.ActivePlayerCtrl;
		activeCtrl.OnPlayerActivePhaseShotChangeStart(playerObj);

		WaitPhaseOnPlayerActivePhaseStart(playerObj);
	}

	/// <summary>
	/// コンティニューしたい時に来る
	/// </summary>
	public void Continue()
	{
		// Trail sync is turned on before HP is refilled to max.
		RefUIInfoBarHealth.SyncTrail(true);
		RefUIInfoBarHealth.Value		= PlayerHP	= PlayerHPMax;

		for(int i=0; i<RefPlayerCtrls.Length; i++)
		{
			// Every unit's active gauge is reset and its shadow shown again.
			RefPlayerCtrls[i].ResetActiveGauge(false);
			NGUITools.SetActive(RefPlayerCtrls[i].RefShadowObj, true);
		}

		RefCommandButtonCtrl.Hide();
	}

	/// <summary>
	/// 全ユニットの表情を指定。off切替とか
	/// </summary>
	/// <param name="type"></param>
	public void SetFaceAll(DRConstant.FacialAnimType type)
	{
		// Plays the same facial animation on every unit.
		for(int i=0; i<RefPlayerCtrls.Length; ++i)
		{
			RefPlayerCtrls[i].FacialAnimCtrl.PlayAnim(type);
		}
	}

	/// <summary>
	/// コンティニューリザルトから戻ってきて、SceneBattleシーン開始直前に呼ばれ、
	/// BattleResumeManagerのデータを反映（上記のメッセージを出す処理より後に処理される）
	/// </summary>
	public void BattleResume()
	{
		// Restores HP and gauges from saved battle data.
		RefUIInfoBarHealth.Value = PlayerHP = DRBattleResumeManager.PlayerData.Hp;
		RefUIInfoBarHealth.SyncTrail(true);

		//ActiveGaugeの復帰
		if(DRBattleResumeManager.IsResumePlayerActiveGauge)
		{
			// Active gauges come back only for Technical quests or Deadline or WaitPhase resumes.
			// The flag is left set here and consumed when the Standby state exits.
			if(DRPhaseManager.Inst.QuestData.RoutineType == DRData.EQuestRoutineType.Technical ||
			   DRBattleResumeManager.BattleResumeType == DRConstant.BattleResumeType.Deadline ||
			   DRBattleResumeManager.BattleResumeType == DRConstant.BattleResumeType.WaitPhase	// アタック終了後からのレジュームも含む
			   )
			{
				for(int i=0; i<RefPlayerCtrls.Length; i++)
				{
					RefPlayerCtrls[i].ResumeActiveGauge(
						DRBattleResumeManager.PlayerData.ActiveGaugeArray[i],
						DRBattleResumeManager.PlayerData.IsActiveFlagArray[i]
					);
				}
			}
		}

		//SkillGaugeの復帰
		if(DRBattleResumeManager.IsResumePlayerSkillGauge)
		{
			for(int i=0 ; i<RefPlayerCtrls.Length ; i++)
			{
				RefPlayerCtrls[i].NowSPValue = DRBattleResumeManager.PlayerData.SkillGaugeArray[i];
			}

			// Cleared so the skill gauge resume is applied once.
			DRBattleResumeManager.IsResumePlayerSkillGauge = false;
		}

		if(DRBattleResumeManager.IsResumePlayerSkill)
		{
			// Six slots. Shields are restored by element (i+1); power-ups by unit slot i, with
			// PowerUpValue read at that unit's NowSortOrder.
			for(int i=0 ; i<6 ; i++)
			{
				if( DRBattleResumeManager.PlayerData.ShieldRemainTime[i] > 0.0f )
				{
					DRShieldSkillManager.Inst.ResumePlayerShieldIcon(
						(EElement)(i+1),
						DRBattleResumeManager.PlayerData.ShieldBaseTime[i],
						DRBattleResumeManager.PlayerData.ShieldRemainTime[i],
						DRBattleResumeManager.PlayerData.ShieldReduceRatio[i]
					);
				}

				if( DRBattleResumeManager.PlayerData.PowerUpRemainTime[i] > 0.0f )
				{
					DRReinforceAttackManager.Inst.Resume(
						RefPlayerCtrls[i].UnitData.Element,
						RefPlayerCtrls[i].NowSortOrder,
						DRBattleResumeManager.PlayerData.PowerUpValue[RefPlayerCtrls[i].NowSortOrder],
						DRBattleResumeManager.PlayerData.PowerUpBaseTime[i],
						DRBattleResumeManager.PlayerData.IsPowerUpWeakness[i],
						DRBattleResumeManager.PlayerData.PowerUpRemainTime[i]
					);
				}
			}

			DRBattleResumeManager.IsResumePlayerSkill = false;
		}

		RefMoney = DRBattleResumeManager.GetItemData.GoldCount;

		GetUnitCount		= DRBattleResumeManager.GetItemData.UnitCount;
		GetEquipCount		= DRBattleResumeManager.GetItemData.EquipCount;
		GetItemCount		= DRBattleResumeManager.GetItemData.ItemCount;

		DRBattleDropData dropData = new DRBattleDropData();
		DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;

		// Drops are rebuilt in their original pickup order. Each pass takes at most one unit, one
		// equipment and one item whose GetSortIdx equals the running sortIdx, and the loop stops
		// at the first sortIdx no list holds.
		int sortIdx = 0;
		int unitIdx = 0;
		int equipIdx = 0;
		int itemIdx = 0;
		bool IsLoop = true;
		// Example: units at sort 0 and 2, equipment at 1, item at 3. Pass 1 takes unit 0 and the
		// equipment; pass 2 takes unit 2 and the item; pass 3 finds nothing and ends.
		while(IsLoop)
		{
			bool foundDrop = false;

			if(GetUnitCount > 0 && unitIdx < DRBattleResumeManager.GetItemData.UnitDropData.Count && DRBattleResumeManager.GetItemData.UnitDropData[unitIdx].GetSortIdx == sortIdx)
			{
				DRBattleDropUnitData unitData	= new DRBattleDropUnitData();
				unitData.UnitData				= unitManager.GetPlayerUnitBase(DRBattleResumeManager.GetItemData.UnitDropData[unitIdx].ID);
				unitData.IsDoping				= DRBattleResumeManager.GetItemData.UnitDropData[unitIdx].IsDoping;
				dropData.AddGetBattleDrop(unitData, DRBattleResumeManager.GetItemData.UnitDropData[unitIdx].DropEnemyID);

				++unitIdx;
				++sortIdx;
				foundDrop = true;
			}

			if(GetEquipCount > 0 && equipIdx < DRBattleResumeManager.GetItemData.EquipDropData.Count && DRBattleResumeManager.GetItemData.EquipDropData[equipIdx].GetSortIdx == sortIdx)
			{
				long equipID = DRBattleResumeManager.GetItemData.EquipDropData[equipIdx].ID;
				// アイテム獲得なので、オリジナルのデータを参照して大丈夫
				DRDataEquipment equip = DRDataManager.Instance.EquipmentManager.GetEquipment(equipID, false);
				dropData.AddGetBattleDrop(equip, DRBattleResumeManager.GetItemData.EquipDropData[equipIdx].DropEnemyID);

				++equipIdx;
				++sortIdx;
				foundDrop = true;
			}

			if(GetItemCount > 0 && itemIdx < DRBattleResumeManager.GetItemData.ItemDropData.Count && DRBattleResumeManager.GetItemData.ItemDropData[itemIdx].GetSortIdx == sortIdx)
			{
				long itemID = DRBattleResumeManager.GetItemData.ItemDropData[itemIdx].ID;
				// アイテム獲得なので、オリジナルのデータを参照して大丈夫
				DRDataRewardSet rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(itemID);
				dropData.AddGetBattleDrop(rewardSet, DRBattleResumeManager.GetItemData.ItemDropData[itemIdx].DropEnemyID);

				++itemIdx;
				++sortIdx;
				foundDrop = true;
			}

			if(!foundDrop)
			{
				IsLoop = false;
			}
		}

		GetBattleDrop							= dropData;

		RefPlayerExp							= DRBattleResumeManager.PlayerData.Exp;
		GetContinueCount 						= DRBattleResumeManager.PlayerData.ContinueCount;

		// The stopwatch and combo state are restored last.
		DRBattleStopwatchManager.Inst.ResetElapsedTicks(DRBattleResumeManager.PlayerData.ElapsedTicks);
		DRHitComboManager.Inst.Resume();
	}

	/// <summary>
	/// 始終続貝トアを押した結果、スキルゲージが溜まる（サーバー通信無し）
	/// </summary>
	public void SpecialContinueRecoverySkillGauge()
	{
		// Adds the fixed economy amount to every unit's SP, unless the quest forbids special
		// continues.
		if(DRPhaseManager.Inst.QuestData.IsSpecialContinueImpossible)
		{
			return;
		}

		for(int i=0; i<Inst.RefPlayerCtrls.Length; i++)
		{
			Inst.RefPlayerCtrls[i].NowSPValue += DRDataManager.Instance.EconomyManager.SpecialContinueRecoverSkillGauge;
		}
	}

	/// <summary>
	/// シュートゲージ編
	/// </summary>
	private UISlider _shotTimeGaugeSlider;
	private GameObject _shotTimeGaugeWarningObj;
	/// <summary>
	/// Static, so the last type survives scene reloads. InitializeShotGauge re-reads the saved
	/// preference each scene anyway.
	/// </summary>
	private static ShotTimerType	_shotActiveTimerType		= ShotTimerType.Type1;

	private void InitializeShotGauge()
	{
		// A stored TrueString selects Type1 and any other stored string Type2, hiding the other
		// widget. A missing key stores TrueString and uses Type1.
		if(DRPlayerPrefs.HasKey(DRCommonUIUtility.ShotTimerTypeSaveKey))
		{
			if(DRPlayerPrefs.GetString(DRCommonUIUtility.ShotTimerTypeSaveKey)
				== Boolean.TrueString)
			{
				_shotActiveTimerType = ShotTimerType.Type1;
				_shotTimeGaugeSlider = RefShotTimeGaugeType1;
				_shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType1;
				RefShotTimeGaugeType2.gameObject.SetActive(false);
			}
			else
			{
				_shotActiveTimerType = ShotTimerType.Type2;
				_shotTimeGaugeSlider = RefShotTimeGaugeType2;
				_shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType2;
				RefShotTimeGaugeType1.gameObject.SetActive(false);
			}
		}
		else
		{
			DRPlayerPrefs.SetString(DRCommonUIUtility.ShotTimerTypeSaveKey, Boolean.TrueString);
			_shotActiveTimerType = ShotTimerType.Type1;
			_shotTimeGaugeSlider = RefShotTimeGaugeType1;
			_shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType1;
		}
	}

	public void ChangeShotTimerActiveGauge(ShotTimerType type)
	{
		// A request for the type already in use does nothing.
		if(_shotActiveTimerType != type)
		{
			// While a gauge is visible, the widgets are swapped and the new one takes the current
			// value and warning state. This path expects an active unit.
			if(_shotTimeGaugeSlider.gameObject.activeSelf)
			{
				RefShotTimeGaugeType1.gameObject.SetActive(type == ShotTimerType.Type1);
				RefShotTimeGaugeType2.gameObject.SetActive(type == ShotTimerType.Type2);

				_shotTimeGaugeSlider.value = _activePlayerCtrl.ActiveTimeGauge;

				if(type == ShotTimerType.Type1)
				{
					_shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType1;	
				}
				else
				{
					_shotTimeGaugeWarningObj = RefShotTimeGaugeWarningObjType2;	
				}

				if(_activePlayerCtrl.ActiveTimeGauge <= 0.3f)
				{
					_shotTimeGaugeWarningObj.SetActive(true);
				}
				else
				{
					_shotTimeGaugeWarningObj.SetActive(false);
				}
			}

			// The slider reference always moves to the new type, so the next gauge start uses it.
			if(type == ShotTimerType.Type1)
			{
				_shotTimeGaugeSlider = RefShotTimeGaugeType1;
			}
			else
			{
				_shotTimeGaugeSlider = RefShotTimeGaugeType2;
			}

			_shotActiveTimerType = type;
		}
	}

	private void StartShotTimeActiveGaugeWhenActivatePlayerUnit()
	{
		// Shows the selected widget, hides the other one and starts with the warning off.
		_shotTimeGaugeSlider.gameObject.SetActive(true);

		if(_shotActiveTimerType == ShotTimerType.Type1)
		{
			RefShotTimeGaugeType2.gameObject.SetActive(false);
		}
		else
		{
			RefShotTimeGaugeType1.gameObject.SetActive(false);
		}

		_shotTimeGaugeWarningObj.SetActive(false);
	}

	private void UpdateShotTimeActiveGauge()
	{
		// Called each frame by the Active state's Update; does nothing without an active unit.
		if(null == _activePlayerCtrl)
		{
			return;
		}

		_shotTimeGaugeSlider.value = _activePlayerCtrl.ActiveTimeGauge;

		// The warning is toggled only when it changes. At exactly 0.3 it is shown.
		if(_activePlayerCtrl.ActiveTimeGauge <= 0.3f)
		{
			if(!_shotTimeGaugeWarningObj.activeSelf)
			{
				_shotTimeGaugeWarningObj.SetActive(true);
			}
		}
		else
		{
			if(_shotTimeGaugeWarningObj.activeSelf)
			{
				_shotTimeGaugeWarningObj.SetActive(false);
			}
		}
	}

	private void LateUpdateShotTimeActiveGauge()
	{
		if(null == _activePlayerCtrl)
		{
			return;
		}

		// Only Type2 follows the unit.
		if(_shotActiveTimerType == ShotTimerType.Type2)
		{
			LateUpdateShotTimeActiveGaugeMove();
		}
	}
	
	private void LateUpdateShotTimeActiveGaugeMove()
	{
		Vector3 posToScreen = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, _activePlayerCtrl.MyTransform.position);
		// Takes the unit's screen x and pins y at -225.
		_shotTimeGaugeSlider.transform.localPosition = new Vector3(posToScreen.x, -225.0f, 0.0f);
	}

	/// <summary>
	/// アクティブフェイズ終了時の処理
	/// </summary>
	public void ProcFinishedActivePhase()
	{
		if(ActivePlayerCtrl == null)
		{
			return;
		}

		// Ends the active phase for the current unit only.
		ActivePlayerCtrl.ActivePhaseActivePlayerEnd();
	}

	protected void CancelActiveTimePhase()
	{
		// Removes active-phase effects, then broadcasts OnFinishedAttackByAttackPhase. Setting
		// CatchedFever to true calls this.
		DRUtility.DestroyActivePhaseEffect();
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnFinishedAttackByAttackPhase", SendMessageOptions.DontRequireReceiver);
	}

	protected void OnFinishedAttackByAttackPhase()
	{
		// Falls back to the previous unit because the Wait state clears ActivePlayerCtrl.
		DRPlayerCtrl ctrl = ActivePlayerCtrl ?? ActivePlayerCtrlPrev;
		if(ctrl != null)
		{
			ctrl.SetRenderVertexAlpha(1.0f);
			ctrl.SetCanUseShot(false);
		}
	}

	public void OnFinishedBattleStartPlayersAdvMove()
	{
		// Finds the battle-start phase controller under CtrlsObj and reports that the players
		// finished moving.
		DRBattleStartPhaseCtrl phaseCtrl = CtrlsObj.GetComponentInChildren<DRBattleStartPhaseCtrl>();
		phaseCtrl.OnFinishedPlayerMove();
	}

	public void OnStartBattleStartPlayersAdvMove()
	{
		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			// Each unit reports its own arrival through its callback.
			ctrl.AdvMoveStartPoint(10.0f, ctrl.OnFinishedBattleStartPlayersAdvMove);
		}
	}

	/// <summary>
	/// デッドラインによるダメージ
	/// </summary>
	/// <param name="deadlineDamage"></param>
	public void OnDeadlineDamageStart(int deadlineDamage)
	{
		SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_DeadLine");

		// moveState is false so no continue-phase move starts here, and the popup is suppressed.
		// If the party died, each lesser enemy that has appeared gets a PlayerKill command.
		if(TakeDamage(null, deadlineDamage, false, DRConstant.AnimType.SkillInfluenceDamage, false) || PlayerHP <= 0)
		{
			foreach(DREnemyManager.EnemyCtrlInfo enemyInfo in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
			{
				enemyInfo.Ctrl.PushCmd(DRConstant.EnemyCmdType.PlayerKill);
			}
		}

		if(Inst.PlayerHP <= 0)
		{
			// Death by deadline and the game-over wave are logged only when HP reached 0.
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byDeadLine);
			DRTemporaryGameData.DRActionLogData.SetGameOverWave(DRPhaseManager.Inst.UseWaveRouteData.ID, DRPhaseManager.Inst.NowWaveData.ID);
		}
	}

	public void NextWavePlayersAdvMoveEndPoint()
	{
	}

	public void NextWavePlayersAdvMoveStartPoint()
	{
		// The same advance move as battle start, but with 5.0 instead of 10.0 and no finish
		// callback.
		foreach(DRPlayerCtrl ctrl in RefPlayerCtrls)
		{
			ctrl.AdvMoveStartPoint(5.0f, null);
		}
	}

	#region// ステートマシン

	/// <summary>
	/// ステートマシーン初期化
	/// </summary>
	private void InitializeStateMachine()
	{
		// Builds the states once. The Add order has to match DRConstant.PlayerStateType, because
		// ChangeState calls look states up by that enum's int value.
		if(StateMachine == null)
		{
			StateMachine	= new DRStateMachine<DRPlayerManager>(Inst);
			StateList		= new List<DRState<DRPlayerManager>>();

			StateList.Add(new DRStateQuestStartDemo());
			StateList.Add(new DRStateBattleStart());
			StateList.Add(new DRStateInitialWave());
			StateList.Add(new DRStateStandby());
			StateList.Add(new DRStateWait());
			StateList.Add(new DRStateActive());
			StateList.Add(new DRStateFeverMode());
			StateList.Add(new DRStateDeadline());
			StateList.Add(new DRStateNextWave());
			StateList.Add(new DRStateInterval());
			StateList.Add(new DRStateContinue());
			StateList.Add(new DRStateResult());
			StateList.Add(new DRStatePause());
			StateList.Add(new DRStateIdle());
		}
	}


	private class DRStateIdle : DRState<DRPlayerManager>
	{
		public DRStateIdle() : base((int)DRConstant.PlayerStateType.Idle, DRConstant.CharacterStateType.Idle.ToString())
		{

		}

		/// <summary>
		/// Entering Idle starts the advance move for every unit, as BattleStart does.
		/// </summary>
		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
			//全員ゴールランウエイする
			owner.OnStartBattleStartPlayersAdvMove();
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateActive : DRState<DRPlayerManager>
	{
		public DRStateActive() : base((int)DRConstant.PlayerStateType.Active, "Active")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
			// Enables shooting for the unit already active, then tells every controller the phase
			// began.
			DRPlayerCtrl ctrl		= owner.ActivePlayerCtrl;

			if(ctrl != null)
			{
				ctrl.SetCanUseShot(true);
			}

			foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
			{
				playerCtrl.OnActiveStarted();
			}
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);

			// Keeps the shot gauge in step with the active unit's time each frame.
			owner.UpdateShotTimeActiveGauge();
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
			// Hides the gauge and its warning, clears first-shot flags and stops the active unit's
			// shooting.
			NGUITools.SetActive(owner._shotTimeGaugeSlider.gameObject, false);
			NGUITools.SetActive(owner._shotTimeGaugeWarningObj, false);

			for(int i=0; i<owner.RefPlayerCtrls.Length; i++)
			{
				owner.RefPlayerCtrls[i].IsFirstShotEnd = false;
			}

			if( owner.ActivePlayerCtrl != null )
			{
				owner.ActivePlayerCtrl.SetCanUseShot(false);
				owner.ActivePlayerCtrl.ResetActiveTimeFromChangeShot();
			}

			// Recorded before ProcFinishedActivePhase, so the unit that just acted is the one
			// whose wait counter the continue phase resets.
			owner.ResetWaitCounterCtrl = owner.ActivePlayerCtrl;
			owner.ProcFinishedActivePhase();
		}
	}

	private class DRStateBattleStart : DRState<DRPlayerManager>
	{
		public DRStateBattleStart() : base((int)DRConstant.PlayerStateType.BattleStart, "BattleStart")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
			//全員アドバンスランウエイ部分へ向かう。
			owner.OnStartBattleStartPlayersAdvMove();
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateContinue :  DRState<DRPlayerManager>
	{
		public DRStateContinue() : base((int)DRConstant.PlayerStateType.Continue, "Continue")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);

			// Tells every controller the continue phase started.
			foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
			{
				playerCtrl.OnContinueStarted();
			}
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateDeadline :  DRState<DRPlayerManager>
	{
		public DRStateDeadline() : base((int)DRConstant.PlayerStateType.Deadline, "Deadline")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateFeverMode :  DRState<DRPlayerManager>
	{
		public DRStateFeverMode() : base((int)DRConstant.PlayerStateType.FeverMode, "FeverMode")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);

			// Every unit moves to the foreground line and fades its face icon out, and the fever
			// BGM starts; Exit fades icons back in and stops that BGM.
			for( int i=0; i<DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
			{
				owner.RefPlayerCtrls[i].ReturnToBasePos(DRConstant.UnitMoveLineType.Foreground);
				owner.RefPlayerCtrls[i].FadeOutFaceIconColor();
				owner.RefPlayerCtrls[i].OnFeverModeStarted();
			}

			SysGame.Sound.PlayBGM("BGM_Battle_Fever_Player", 1.0f);
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
			for( int i=0; i<DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
			{
				owner.RefPlayerCtrls[i].FadeInFaceIconColor();
			}

			SysGame.Sound.StopBGM("BGM_Battle_Fever_Player", SysSound.FadeTimeType.Middle);
		}
	}

	private class DRStateInitialWave : DRState<DRPlayerManager>
	{
		public DRStateInitialWave() : base((int)DRConstant.PlayerStateType.InitialWave, "InitialWave")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateInterval :  DRState<DRPlayerManager>
	{
		public DRStateInterval() : base((int)DRConstant.PlayerStateType.Interval, "Interval")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);

			// Forwards the interval start to every controller.
			foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
			{
				playerCtrl.OnIntervalStarted();
			}
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateNextWave :  DRState<DRPlayerManager>
	{
		public DRStateNextWave() : base((int)DRConstant.PlayerStateType.NextWave, "NextWave")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);

			// Forwards the next-wave start to every controller.
			foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
			{
				playerCtrl.OnNextWaveStarted();
			}
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStatePause : DRState<DRPlayerManager>
	{
		public DRStatePause() : base((int)DRConstant.PlayerStateType.Pause, "Pause"){}

		public override void Enter( DRPlayerManager owner )
		{
			base.Enter( owner );
		}

		public override void Update( DRPlayerManager owner )
		{
			base.Update( owner );
		}

		public override void Exit( DRPlayerManager owner )
		{
			base.Exit( owner );
		}
	}

	private class DRStateQuestStartDemo : DRState<DRPlayerManager>
	{
		public DRStateQuestStartDemo() : base((int)DRConstant.PlayerStateType.QuestStartDemo, "QuestStartDemo")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateResult :  DRState<DRPlayerManager>
	{
		public DRStateResult() : base((int)DRConstant.PlayerStateType.Result, "Result")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateStandby : DRState<DRPlayerManager>
	{
		public DRStateStandby() : base((int)DRConstant.PlayerStateType.Standby, "StateStandby")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);
			// Cleared so a continue counter reset from an earlier active phase does not carry
			// over.
			owner.ResetWaitCounterCtrl = null;
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);

			DREnemyManager enemyManager		= DREnemyManager.Inst;
			// On a helper wave the exit does nothing, so units stay where they are and keep their
			// gauges.
			if(enemyManager && enemyManager.IsHelperWave)
			{
				return;
			}

			// Active gauges reset on exit except in Technical quests or when a pending resume
			// restores them. The resume flag is consumed here.
			bool isResetActiveTime		= (DRPhaseManager.Inst.QuestData.RoutineType != EQuestRoutineType.Technical);

			//レジューム
			if(DRBattleResumeManager.IsResumePlayerActiveGauge)
			{
				isResetActiveTime			= false;
				DRBattleResumeManager.IsResumePlayerActiveGauge = false;
			}

			for(int i=0; i<owner.RefPlayerCtrls.Length; i++)
			{
				owner.RefPlayerCtrls[i].GoToPrescribedLine();

				if(!isResetActiveTime)
				{
					continue;
				}

				owner.RefPlayerCtrls[i].ResetActiveGauge();
			}
		}
	}

	private class DRStateWait :  DRState<DRPlayerManager>
	{
		public DRStateWait() : base((int)DRConstant.PlayerStateType.Wait, "Wait")
		{

		}

		public override void Enter(DRPlayerManager owner)
		{
			base.Enter(owner);

			// Clears the active unit; the setter moves the previous one into ActivePlayerCtrlPrev.
			DRPlayerManager.Inst.ActivePlayerCtrl	= null;
			owner.IsAttackUnitSelectEnd				= false;

			foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
			{
				playerCtrl.ReturnToBasePos(DRConstant.UnitMoveLineType.Back);
				playerCtrl.OnWaitStarted();
			}
		}

		public override void Update(DRPlayerManager owner)
		{
			base.Update(owner);

			// Broadcasts OnFinishedWaitAttackPlayerMove only when every unit has a queued command,
			// each front command is idle or belongs to the active unit, and the active unit is in
			// the party. Any unit with an empty queue blocks it.
			bool IsCreateAttackFrameReq	= true;
			bool isCurrCtrlOnFront = false;
			foreach(DRPlayerCtrl playerCtrl in owner.RefPlayerCtrls)
			{
				bool isCurrCtrlActive = DRPlayerManager.Inst.ActivePlayerCtrl == playerCtrl;
				isCurrCtrlOnFront |= isCurrCtrlActive;

				if(0 < playerCtrl.RefCmdList.Count)
				{
					DRCharacterCmdBase currCmd		= playerCtrl.RefCmdList.Peek();
					DRPlayerIdleCmd playerIdleCmd	= currCmd as DRPlayerIdleCmd;

					IsCreateAttackFrameReq			= IsCreateAttackFrameReq &&
													((playerIdleCmd != null) || isCurrCtrlActive);
				}
				else
				{
					IsCreateAttackFrameReq			= false;
				}
			}

			// Checked every frame, so the broadcast repeats for as long as the condition holds.
			if(IsCreateAttackFrameReq && isCurrCtrlOnFront)
			{
				DRBattleUtility.Inst.BroadcastMessageForControllers( "OnFinishedWaitAttackPlayerMove", SendMessageOptions.DontRequireReceiver );
			}
		}

		public override void Exit(DRPlayerManager owner)
		{
			base.Exit(owner);
		}
	}
	#endregion
}
