/*
 * Runs a boss enemy's servant summoning as a per-frame state machine. StartServant stores the
 * servant data and the summoner, picks fall or magic appearance and the mirror flag, and
 * ResetParam arms the counters. Update then steps Ready → Warning → Create → End on the enemy-shot
 * time group: Ready starts the warning coroutine (plus the summon start and loop coroutines for
 * magic), Create spawns one servant per interval through the CreateServant coroutine, and End
 * either re-arms for the next group or finishes and lets the summoner reuse its battle ability.
 * StopServant tears everything down whenever the summoner is gone or dying, and AddDeadlineMove
 * shifts live servants and, through MoveDeadline, the effects.
 */
using UnityEngine;
using DRData;
using static DRConstant;
using System;
using System.Collections;
using System.Collections.Generic;

public class DREnemyServantManager : MonoBehaviour {

	/// <summary>
	/// None means idle; StartServant only begins a sequence from None, and every finished or
	/// stopped sequence returns here.
	/// </summary>
	private enum CreateState {
		None = -1, Ready = 0, Warning, Create, End,
	}

	// 警告エフェクトの現れるまでの時間
	private const float WarningEffectWaitingTime = 2.0f;
	// 警告エフェクトの現れるまでの時間（スキル用）
	private const float WarningEffectWaitingTimeForSkillServant = 0.5f;
	// 警告エフェクトの消える時間
	private const float WarningEffectDestroyTime = 2.5f;
	// 警告エフェクトの消える時間（スキル用）
	private const float WarningEffectDestroyTimeForSkillServant = 0.5f;
	// 召喚開始エフェクトの消える時間
	private const float SummonStartEffectDestroyTime = 3.0f;
	// 召喚終了エフェクトの消える時間
	private const float SummonEndEffectDestroyTime = 1.0f;
	// 召喚終了エフェクトが出た後の待機時間
	private const float SummonEndWaitTime = 0.3f;
	// デッドライン補正のサインカーブ速度
	private const float DeadlineMoveSp = 3.0f;
	// 警告エフェクトのZ位置上限
	private const float DeadlinePositionZ = 15.0f;
	// 生成時のZ位置オフセット
	private const float SummonedInitialPositionZ = 20.0f;

	#region Reference Unity Editor.

	// 敵使い魔の出現予告Effect
	public GameObject RefWarningEffectPf;

	// 召喚魔法開始エフェクト
	public GameObject RefSummonStartEffectPf;

	// 召喚魔法ループエフェクト
	public GameObject RefSummonLoopEffectPf;

	// 着地用煙エフェクト
	public GameObject ReffLandingSmokeEffectPf;

	#endregion Reference Unity Editor.


	// 敵使い魔データ
	private DRDataServant ServantData = null;
	private DREnemyBattleInfo EnemyBattleInfo = null;

	// 使役者
	private DREnemyCtrlBase User = null;

	// 降臨タイプ
	private DREnemyCmdServantMove.ServantAppearType AppearType;

	// 移動方法
	private DREnemyCmdServantMove.ServantMoveType MoveType;

	// 移動速度
	private float MoveSpeed = 0f;

	// 単体出現間隔
	private float SingleAppearInterval = 0f;

	// 団体出現間隔
	private float GroupAppearInterval = 0f;

	// 残り単体出現数
	private int SingleAppearCountRemain = 0;

	// 残り団体出現数
	private int GroupAppearCountRemain = 0;

	//スキル用使い魔登場ポイントの計算用カウンタ
	private int SkillServantIndex = 0;

	//スキル用使い魔登場ポイント
	private Vector3 SkillServantAppearancePoint = Vector3.zero;

	// 出現が反転しているかのフラグ
	private bool IsReverse = false;

	// 移動コマンドのリスト
	private List<DREnemyCmdServantMove> MoveCmd = new List<DREnemyCmdServantMove>(10);

	// 警告エフェクトが消える時間・所持
	private float WarningEffectTime = 0.0f;

	// 警告エフェクトのオブジェクトリスト
	private List<GameObject> WarningEffectObjList = new List<GameObject>(15);

	// Summonエフェクトのオブジェクトリスト
	private List<GameObject> SummonEffectObjList = new List<GameObject>(4);
	
	// 警告エフェクトの生成位置
	private Vector3 InPosition = Vector3.zero;

	// 召喚魔法が終了しているか
	private bool IsSummonEnd = false;

	// 状態
	private CreateState State = CreateState.None;

	// 使い魔のID
	private int ServantMyNumber = 1000;

	// デッドライン越えしているか
	private bool IsDeadline = false;

	// ベース面を押す強さ
	private float SlideValue = 0.0f;

	// 使い魔が生成されたか
	private bool IsCreated = false;

	//生命曲線でたまにデッドラインを越える動きがガクガクするのをなんとかしたいので
	//使い魔全体が移動する際のデッドライン補正にサインカーブを使う
	//サインカーブ用の時間
	private float DeadlineTime = 0.0f;
	//サインカーブ前回のポジション
	private float LastMove = 0.0f;


	/// <summary>
	/// Returns zero while IsStop holds, so every countdown and coroutine wait built on it freezes
	/// during pauses; MoveDeadline uses Time.deltaTime instead.
	/// </summary>
	private float DeltaTime { get { return this.IsStop ? 0f : DRTime.deltaTime[(int)DRTime.Group.EnemyShot]; } }

	//各種ポーズ時には処理を止める
	private bool IsStop { 
		get{
			// Stops when the battle phase is not Active, the player pause flag is set, or any
			// enemy skill time-stop mode is active.
			return DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active || 
				DRPlayerManager.Inst.PauseActiveTime || 
				DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None; 
		}
	}

	#region UnityMethod

	// Use this for initialization
	void Start () {
		this.State = CreateState.None;
		// Replaces the field's list, so commands must not be added before Start runs.
		this.MoveCmd = new List<DREnemyCmdServantMove>(8);

		this.IsDeadline = false;
		this.SlideValue = 0.0f;
		this.DeadlineTime = 0.0f;
		this.LastMove = 0.0f;
	}

	// Update is called once per frame
	void Update () {
		// Runs ahead of the idle and pause checks, so the deadline easing keeps going even when no
		// sequence is active or the game is paused.
		if (this.IsDeadline) MoveDeadline();

		if (this.State == CreateState.None) return;
		if (this.IsStop) return;

		// A summoner lost mid-sequence ends everything at once, including coroutines still loading
		// a servant.
		if (this.User == null || this.User.IsDying) {
			this.StopServant();
			return;
		}

		switch (this.State) {
		case CreateState.None:
			break;
		case CreateState.Ready:
			// On the first group the interval is 0, so the first frame with a positive delta
			// drives it below zero and the warning starts; on later groups it counts down the
			// configured gap.
			if ((this.GroupAppearInterval -= this.DeltaTime) < 0.0f) {
				StartWarningEffectCoroutine();
				if (this.AppearType == DREnemyCmdServantMove.ServantAppearType.Magic) StartSummonEffectCoroutine();
				this.State = CreateState.Warning;
			}
			break;
		case CreateState.Warning:
			// 警告が出たら
			if ((this.WarningEffectTime -= this.DeltaTime) < 0.0f) this.State = CreateState.Create;
			break;
		case CreateState.Create:
			// The first servant of a group spawns on the first Create frame because the interval
			// starts at 0; Create adds EnemyInterval after each spawn.
			this.SingleAppearInterval -= this.DeltaTime;
			if (this.SingleAppearInterval <= 0.0f) Create(this.SkillServantIndex);
			break;
		case CreateState.End:
			// Waits until the last CreateServant coroutine has registered its servant before
			// counting the group as done.
			if (!this.IsCreated) break;
			// Pre-decrement: with 3 groups the check sees 2 and 1 (restart twice) and then 0
			// (finish), so exactly 3 groups run.
			if (--this.GroupAppearCountRemain > 0) {
				// 残りの団体数がある
				ReStartServant();
			} else {
				// 出し切った
				CheckEndBattleAbility();
				this.State = CreateState.None;
			}
			break;
		}

		// 破棄されたオブジェクトの参照を外す
		for (int i = 0; i < this.MoveCmd.Count; i++) {
			if (this.MoveCmd[i] != null) continue;
			// Steps the index back after a removal so the element that slides into this slot is
			// not skipped.
			this.MoveCmd.RemoveAt(i--);
		}

	}

	#endregion UnityMethod

	#region Event

	private void OnFinishScene() {
		StopServant();
		// Servant IDs restart from 1000 after the scene ends.
		this.ServantMyNumber = 1000;
	}

	#endregion Event

	#region Private Method

	private void Create(int skillServantIndex) {

		if (this.State != CreateState.Create) return;

		this.IsCreated = false;

		// The coroutine starts before the count drops, so the servant may finish loading after the
		// state has moved to End, which CreateServant accepts.
		StartCoroutine(CreateServant(skillServantIndex));
		// With 3 enemies per appearance the third call reaches 0 and moves to End; mole servants
		// use a count of 1, so every group is a single servant.
		if (--this.SingleAppearCountRemain <= 0) {
			// 団体数分出し切った
			if (this.AppearType == DREnemyCmdServantMove.ServantAppearType.Magic) this.IsSummonEnd = true;
			this.State = CreateState.End;
			return;
		}
		// 団体数分まだ出していない
		this.SingleAppearInterval += this.ServantData.EnemyInterval;
	}

	/// <summary>出現中止になっていない→続けます</summary>
	private void ReStartServant() {
		if (this.User == null || this.User.IsDying) {
			// 召喚者がいない
			StopServant();
			return;
		}
		// 残りの団体数がある
		// 反転状態を更新
		if (DREnemyManager.Inst.WaveInfo.BossInfos != null)
			UpdateReverseFlag();
		// With true, ResetParam keeps the already decremented group count and waits the configured
		// gap before the next warning.
		ResetParam(true);
	}

	private void ResetParam(bool isReStart) {
		if (this.ServantData == null) {
			this.State = CreateState.None;
			return;
		}

		// Each mole group is one servant at the next appearance point in list order: with 3 points
		// the remaining count goes 3, 2, 1, giving indices 0, 1, 2.
		if (this.ServantData.IsMoleBehavior) {
			this.SingleAppearCountRemain = 1;
			this.SingleAppearInterval = 0.0f;
			this.GroupAppearCountRemain = isReStart ? this.GroupAppearCountRemain : this.ServantData.ServantAppearancePointList.Count;
			this.SkillServantIndex = GetSkillServantIndex(this.GroupAppearCountRemain);
			float appearanceInterval = this.ServantData.ServantAppearancePointList[SkillServantIndex].AppearanceInterval;
			// The first group starts at once; later groups wait the interval stored on the point
			// about to be used.
			this.GroupAppearInterval = isReStart ? appearanceInterval : 0.0f;
			this.SkillServantAppearancePoint = GetSkillServantAppearancePoint(SkillServantIndex);
			this.WarningEffectTime = WarningEffectWaitingTimeForSkillServant;
		} else {
			this.SingleAppearCountRemain = this.ServantData.NumEnemiesPerAppearance;
			this.SingleAppearInterval = isReStart ? this.ServantData.EnemyInterval : 0.0f;
			this.GroupAppearCountRemain = isReStart ? this.GroupAppearCountRemain : this.ServantData.NumAppearances;
			this.GroupAppearInterval = isReStart ? this.ServantData.AppearanceInterval : 0.0f;
			this.WarningEffectTime = WarningEffectWaitingTime;
		}
		// Clears deadline state so a new group's effects and servants start without the previous
		// shift.
		this.IsDeadline = false;
		this.SlideValue = 0.0f;
		this.LastMove = 0.0f;
		this.DeadlineTime = 0.0f;
		if (this.AppearType == DREnemyCmdServantMove.ServantAppearType.Magic) {
			// Only magic appearances have a loop effect that waits on this flag.
			this.IsSummonEnd = false;
		}
		this.State = CreateState.Ready;
	}

	/// <summary>
	/// Called both when all groups are done and from StopServant, and only re-enables the ability
	/// for the two servant-using ability types.
	/// </summary>
	private void CheckEndBattleAbility() {
		if (this.User == null || this.User.IsDying) return;
		
		// 再使用が許可される条件にあれば、召喚者のバトル中アビリティを再使用可能にする 
		if (this.User.UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.ServantOnry
			|| this.User.UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.ShotAndServant) {
			this.User.SetIsCanSetBattleAbility(true);
		}
	}

	private DREnemyBattleInfo GetBattleInfo(DRDataEnemyUnit enemy, int ServantLevel) {
		// Stats come from the enemy at the adjusted level; every other constructor argument is
		// fixed.
		int level = GetCurrentLevel(ServantLevel);
		int hp, atk, def;
		enemy.GetParametersForLevel(level, out hp, out atk, out def);
		return new DREnemyBattleInfo(0, enemy, level, hp, atk, def, null, DREnemyBattleInfo.EDropUnitType.None, false, false, false, false, false, 0, DREnemyBattleInfo.EDropItemType.None, 0);
	}

	private int GetCurrentLevel(int defaultLevel) {
		// Example: default level 5 with a level-up quest adding 3 gives 8; without such a quest it
		// stays 5.
		int result = defaultLevel;

		var quest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		if (quest != null && quest.IsEnemyLevelUp) 
			result += quest.AddLevel;

		return result;
	}

	private Vector3 GetSkillServantAppearancePoint(int servantIndex) {
		Vector3 point = new Vector3(0.0f, 0.0f, 0.0f);

		// When no groups remain there is no point to read, and the zero vector is returned.
		if (this.GroupAppearCountRemain == 0) return point;

		int servantNumber = this.ServantData.ServantAppearancePointList[servantIndex].AppearancePoint;
		// Finds the slot in the pattern's position levels whose value equals the point's
		// AppearancePoint number and converts that slot index to a place position.
		int positionLevel =	Array.FindIndex( this.ServantData.EffectivePattern.PositionEffectiveLevels, element => element == servantNumber );

		// 予定生成位置
		point = DRUtility.GetPlacePosition(positionLevel);

		return point;
	}

	private int GetSkillServantIndex(int groupAppearCountRemain) {
		int servantPointListCount = ServantData.ServantAppearancePointList.Count;

		// Counts up through the list as the remaining count falls, so points are used from first
		// to last.
		return servantPointListCount - groupAppearCountRemain;
	}

	/// <summary>
	/// 使い魔のデッドラインで動きを止める動きをサインカーブを使って調整する
	/// </summary>
	protected void MoveDeadline() {

		// DeadlineTime climbs from 0 to π/2 at 3 rad/s (about 0.52 s), and sin eases the total
		// shift from 0 up to SlideValue.
		if (this.DeadlineTime >= Mathf.PI * 0.5f) return;

		this.DeadlineTime += DeadlineMoveSp * Time.deltaTime;
		if (this.DeadlineTime >= Mathf.PI * 0.5f) {
			this.DeadlineTime = Mathf.PI * 0.5f;
		}
		
		// Moves only the difference from the last eased position: with SlideValue 2,
		// sin(0.3)≈0.2955 gives 0.591, and a LastMove of 0.4 yields a step of 0.191, so all steps
		// add up exactly to SlideValue.
		float moveValue = Mathf.Sin(this.DeadlineTime) * this.SlideValue - this.LastMove;
		this.LastMove += moveValue;
		
		Vector3 move = Vector3.forward * moveValue;

		for (int i = 0; i < this.SummonEffectObjList.Count; i++) {
			if (this.SummonEffectObjList[i] == null) continue;
			this.SummonEffectObjList[i].transform.localPosition += move;
		}

		for (int i = 0; i < this.WarningEffectObjList.Count; i++) {
			if (this.WarningEffectObjList[i] == null) continue;
			this.WarningEffectObjList[i].transform.localPosition += move;
			// Warning effects are held at z 15 or less, while summon effects are not clamped.
			if (this.WarningEffectObjList[i].transform.localPosition.z > DeadlinePositionZ) {
				Vector3 pos = this.WarningEffectObjList[i].transform.localPosition;
				pos.z = DeadlinePositionZ;
				this.WarningEffectObjList[i].transform.localPosition = pos;
			}
		}

	}

	private void StartWarningEffectCoroutine() {
		StartCoroutine(WarningEffect());
	}

	private void StartSummonEffectCoroutine() {
		StartCoroutine(SummonStartEffect());
		StartCoroutine(SummonLoopEffect());
	}

	#region Coroutine

	private IEnumerator CreateServant(int skillServantIndex) {
		DREnemyManager enemyManager = DREnemyManager.Inst;
		GameObject EnemyObj = DRUtility.Instantiate(enemyManager.RefPrefServantEnemysObj, enemyManager.RefEnemysParentTrans);
		DRServantEnemyCtrl Ctrl = EnemyObj.GetComponent<DRServantEnemyCtrl>();
		// Each servant takes the next ID, counting up from 1000.
		Ctrl.MyNumber = this.ServantMyNumber++;

		if (this.ServantData.IsMoleBehavior)
		{
			// Mole servants build battle info for each spawn from the enemy of their own
			// appearance point; the current wave data must be a DRDataWaveBoss or the cast throws.
			this.EnemyBattleInfo = GetBattleInfo(this.ServantData.ServantAppearancePointList[skillServantIndex].Enemy, ((DRDataWaveBoss)DRPhaseManager.Inst.NowWaveData).ServantLevel);
		}
		Ctrl.Init(this.EnemyBattleInfo, enemyManager, this.User.MyNumber, this.ServantData.IsMoleBehavior, this.ServantData.IsUseSkill);

		// モデルがロードされるまで待つ
		while (!Ctrl.IsLoadedModel) yield return 0;
		NGUITools.SetActive(Ctrl.gameObject, true);

		// CreateStateが途中で外部から書き換えられたら中断
		if (this.State != CreateState.Create && this.State != CreateState.End) {
			DRUtility.AddBattleTrash(Ctrl.gameObject);
			yield break;
		}
		
		Ctrl.SetShadowObj(Ctrl.RefModelObject);
		Ctrl.ShadowSyncPosition.gameObject.SetActive(true);

		// The servant starts 20 units forward of where it was instantiated.
		Ctrl.MyTransform.localPosition += Vector3.forward * SummonedInitialPositionZ;

		DREnemyCmdServantMove Cmd = (DREnemyCmdServantMove)Ctrl.PushCmd(EnemyCmdType.ServantMove);
		if (Ctrl.IsMoleBehavior) {
			// The current IsDeadline and SlideValue are passed so servants spawned after a
			// deadline shift start with it; mole servants also get their point, a natural
			// animation and the point's idle time.
			Cmd.SetRouteMove(this.MoveSpeed, AppearType, MoveType, IsReverse, IsDeadline, this.SlideValue, DRConstant.AnimType.Natual, this.SkillServantAppearancePoint, this.ServantData.ServantAppearancePointList[skillServantIndex].NoneActionTime);
		} else {
			Cmd.SetRouteMove(this.MoveSpeed, AppearType, MoveType, IsReverse, IsDeadline, this.SlideValue, DRConstant.AnimType.Run);
		}
		// Registering the command lets later AddDeadlineMove calls reach this servant.
		this.MoveCmd.Add(Cmd);
		
		DREnemyManager.EnemyCtrlInfo Info = new DREnemyManager.EnemyCtrlInfo(0, 0, Ctrl);
		enemyManager.WaveInfo.AppearedServants.Add(Info);
		DRCollisionManager.Inst.AddEnemyCharacter(Ctrl);
		// Releases the End state, which waits on this flag.
		this.IsCreated = true;
	}

	private IEnumerator WarningEffect() {

		float warningEffectDestroyTime = 0.0f;

		if(this.ServantData.IsMoleBehavior) {
			// Mole warnings sit at the appearance point, mirrored in x when reversed; other
			// servants use the start position for their move type.
			this.InPosition = new Vector3(this.IsReverse ? -this.SkillServantAppearancePoint.x : this.SkillServantAppearancePoint.x, this.SkillServantAppearancePoint.y, this.SkillServantAppearancePoint.z);
			warningEffectDestroyTime = WarningEffectDestroyTimeForSkillServant;
		} else {
			// InPosition is shared: StartCoroutine runs WarningEffect up to its first yield before
			// the summon coroutines start in the same frame, so they read the position set here.
			this.InPosition = DREnemyCmdServantMove.GetFromPosition((int)this.MoveType, this.IsReverse);
			warningEffectDestroyTime = WarningEffectDestroyTime;
		}

		GameObject obj = DRUtility.Instantiate(this.RefWarningEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		// Offset by the current slide so a warning created after a deadline shift lines up with
		// shifted servants.
		obj.transform.localPosition = this.InPosition + Vector3.forward * SlideValue;
		obj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		WarningEffectObjList.Add(obj);
		SysGame.Sound.PlaySE("SE_Btl_Servant_Warning",obj);

		float waitTime = 0.0f;
		// 消える時間
		while ((waitTime += this.DeltaTime) < warningEffectDestroyTime) yield return 0;

		if (obj != null) Destroy(obj);

		SysGame.Sound.StopSE("SE_Btl_Servant_Warning", SysSound.FadeTimeType.None);

	}

	private IEnumerator SummonStartEffect() {

		// The position is captured at start, but SlideValue is read only when the effect is
		// created after the wait.
		Vector3 pos = this.InPosition;

		// 出てくるまでの時間
		float waitTime = 0.0f;
		float warningEffectDestroyTime = 0.0f;

		if(this.ServantData.IsMoleBehavior) {
			warningEffectDestroyTime = WarningEffectDestroyTimeForSkillServant;
		} else {
			warningEffectDestroyTime = WarningEffectDestroyTime;
		}

		while ((waitTime += this.DeltaTime) < warningEffectDestroyTime) yield return 0;

		GameObject obj = DRUtility.Instantiate(this.RefSummonStartEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		obj.transform.localPosition = pos + Vector3.forward * this.SlideValue;
		obj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		this.SummonEffectObjList.Add(obj);
		SysGame.Sound.PlaySE("SE_Btl_Servant_Summon",obj);

		// 消える時間
		waitTime = 0.0f;
		while ((waitTime += this.DeltaTime) < SummonStartEffectDestroyTime) yield return 0;

		if (obj != null) Destroy(obj);

	}

	private IEnumerator SummonLoopEffect() {

		Vector3 pos = this.InPosition;

		// 出てくるまでの時間
		float waitTime = 0.0f;
		float warningEffectDestroyTime = 0.0f;

		if(this.ServantData.IsMoleBehavior) {
			warningEffectDestroyTime = WarningEffectDestroyTimeForSkillServant;
		} else {
			warningEffectDestroyTime = WarningEffectDestroyTime;
		}

		while ((waitTime += this.DeltaTime) < warningEffectDestroyTime) yield return 0;

		GameObject obj = DRUtility.Instantiate(this.RefSummonLoopEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
		obj.transform.localPosition = pos + Vector3.forward * this.SlideValue;
		obj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		this.SummonEffectObjList.Add(obj);

		// 召喚が終了するまで出し続ける
		while (!this.IsSummonEnd) { yield return 0; }

		// ESクリアの時間
		waitTime = 0.0f;
		while ((waitTime += this.DeltaTime) < SummonEndWaitTime) yield return 0;

		if (obj != null) Destroy(obj);

	}

	#endregion Coroutine

	#endregion Private Method

	#region Public Method

	/// <summary>使い魔を使用</summary>
	public void StartServant(DRDataServant servantData, DREnemyCtrlBase userEnemy) {
		// A call while a sequence is running is ignored, as is a call with a null servant or
		// summoner.
		if (this.State != CreateState.None) return;

		if (servantData == null || userEnemy == null) return;

		this.ServantData = servantData;
		this.User = userEnemy;

		if (!this.ServantData.IsMoleBehavior) {
			// Non-mole servants share one battle info computed here for every spawn.
			this.EnemyBattleInfo = GetBattleInfo(servantData.Enemy, ((DRDataWaveBoss)DRPhaseManager.Inst.NowWaveData).ServantLevel);
		}

		this.MoveType = (DREnemyCmdServantMove.ServantMoveType)servantData.Behavior;
		// Mole (spawn) movement, Behavior 1, is always summoned by magic, whatever the enemy class.
		if (this.ServantData.IsMoleBehavior) {
			this.AppearType = DREnemyCmdServantMove.ServantAppearType.Magic;
		} else {
			// 降臨クラス
			switch (servantData.Enemy.Class) {
			case EClass.Knight:
			case EClass.Samurai:
			case EClass.Ninja:
			case EClass.Beast:
			case EClass.Dragon:
			case EClass.Angel:
				// 剣、侍、忍者、獣、竜、天使が飛行で落ちてくる
				this.AppearType = DREnemyCmdServantMove.ServantAppearType.Fall;
				break;
			default:
				// それ以外がマジックで召喚されてくる
				this.AppearType = DREnemyCmdServantMove.ServantAppearType.Magic;
				break;
			}
		}

		// Falls back to speed 10 when the enemy has no speed value.
		this.MoveSpeed = ServantData.Enemy.Speed.HasValue ? ServantData.Enemy.Speed.Value : 10.0f;

		UpdateReverseFlag();
		// Ends in the Ready state, so Update begins the first group on the next unpaused frame.
		ResetParam(false);
	}

	/// <summary>使い魔停止</summary>
	public void StopServant() {
		// バトル中アビリティの再使用チェック
		CheckEndBattleAbility();

		for (int i = 0; i < this.WarningEffectObjList.Count; i++) {
			if (this.WarningEffectObjList[i] != null) Destroy(this.WarningEffectObjList[i]);
		}
		this.WarningEffectObjList.Clear();

		for (int i = 0; i < this.SummonEffectObjList.Count; i++) {
			if (this.SummonEffectObjList[i] != null) Destroy(this.SummonEffectObjList[i]);
		}
		this.SummonEffectObjList.Clear();

		this.User = null;
		this.ServantData = null;
		this.EnemyBattleInfo = null;
		this.SingleAppearCountRemain = 0;
		this.GroupAppearCountRemain = 0;
		this.IsDeadline = false;
		this.SlideValue = 0.0f;
		this.LastMove = 0.0f;
		this.DeadlineTime = 0.0f;
		// Set true so no loop-effect wait can stay blocked.
		this.IsSummonEnd = true;
		this.IsCreated = false;
		this.State = CreateState.None;

		// Halts the warning, summon and servant-creation coroutines started by this component.
		StopAllCoroutines();
	}

	/// <summary>デッドライン越えした使い魔の移動に追加</summary>
	public void AddDeadlineMove(float slideValue) {
		// With no live move commands nothing happens, including no effect shift.
		if (this.MoveCmd == null || this.MoveCmd.Count == 0) return;

		for (int i = 0; i < this.MoveCmd.Count; i++) {
			if (this.MoveCmd[i] == null) continue;
			this.MoveCmd[i].SetDeadlineMove(slideValue);
		}
		
		this.IsDeadline = true;
		this.SlideValue = slideValue;
		// Restarting the sine time and LastMove makes MoveDeadline ease the effects by the whole
		// new slideValue from where they stand.
		this.DeadlineTime = 0.0f;
		this.LastMove = 0.0f;

	}

	/// <summary>特定のEnemyが召喚者か判定</summary>
	public bool IsServantUser(DREnemyCtrlBase enemy) {
		if (this.State == CreateState.None)	return false;
		if (this.User == null || this.User.IsDying || enemy == null) return false;
		// Summoners are matched by MyNumber, not by object reference.
		return this.User.MyNumber == enemy.MyNumber;
	}

	//ムービーや天使の召喚中で、強制的に停止ブロックだった場合、PosZが少しづれる事があるので、
	//反転フラグを再度設定し直して、停止しないように作り直し
	private void UpdateReverseFlag() {
		if(ServantData.IsMoleBehavior) {
			var leftServantRange = -1.8333334f;
			var rightServantRange = -leftServantRange;
			// For mole servants, a summoner inside this range around x = 0 follows the wave's
			// direction (reversed when moving right); outside it, the side of the summoner
			// decides.
			if (leftServantRange < User.CollisionPosition.x && User.CollisionPosition.x < rightServantRange) {
				this.IsReverse = DREnemyManager.Inst.WaveMoveCtrl.CurrentState == EnemyWaveMoveState.MoveRight;
			} else {
				this.IsReverse = User.MyTransform.localPosition.x > 0;
			}
		} else {
			// Servants are mirrored when the summoner stands right of center.
			this.IsReverse = User.MyTransform.localPosition.x > 0;
		}
	}

	#endregion Public Method
	
}
