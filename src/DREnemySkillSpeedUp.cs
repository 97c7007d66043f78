/*
 * Runs the enemy speed-up skill as a timed state machine. DREnemySkillStart calls Setting and then
 * Initialize; Initialize picks the appeared lesser enemies as targets, plays the user's animation
 * and voice, and sets a 0.5 s wait. Update adds DeltaTime to ActTime and moves through the states,
 * resetting ActTime at each step. When the start wait ends it plays the send effect and waits 1.0
 * s. Take then shows the receive effects and adds to the manager's SpeedUpSkillAddValue, unless
 * the phase is Deadline or Continue. After a final 1.5 s (static) or 0.7 s wait, it calls Finish.
 */
using System.Collections.Generic;
using static SysGame;
using UnityEngine;

/// <summary>
/// 敵のスキル「速度上昇」.
/// </summary>
public class DREnemySkillSpeedUp : DREnemySkillBase
{
	/// <summary>
	/// Update moves from StartAnim to EffectWaitToAddSpeed with State += 1, so these two must stay
	/// consecutive. SkillEnd takes the base class's value, which is the value Take writes.
	/// </summary>
	private enum STATE {
		StartAnim = 0,
		EffectWaitToAddSpeed,
		SkillEnd = SkillEndState,
	}

	// Properties...........................................................................

	/// <summary>
	/// 速度上昇スキルのデータ.
	/// </summary>
	public DRData.DRDataActiveSkillActionEnemySpeedUp SkillSpeedUpData { get; protected set; }

	// Functions........................................................................

	/// <summary>
	/// Update.
	/// </summary>
	private void Update()
	{
		// While another static skill runs, this skill is frozen: ActTime does not advance and no
		// state changes.
		if (this.IsOtherStaticSkill) {
			return;
		}

		// The base class's end check can cut the skill short at any state, before any timing is
		// done.
		if (this.CheckSkillEnd()) {
			this.Finish();
			return;
		}

		// Every wait compares this accumulated time with WaitTime. Each transition resets it to 0,
		// so each wait is measured from the start of its own state.
		this.ActTime += this.DeltaTime;
	
		switch (this.State) {
		case (int)STATE.StartAnim:
			if (this.ActTime >= this.WaitTime) {

				// 隙を与えるは専用のスキル系のアニメーションを再生しないため.
				if (this.SkillUser.SkillStart.IsFever) {
					this.SkillUser.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual);
				}

				this.CreateSendEffect();
				this.SetWaitTime(WaitType.InReceiveEffect);
				this.ActTime = 0.0f;
				// State goes from StartAnim (0) to EffectWaitToAddSpeed (1).
				this.State += 1;
			}
			break;
		
		case (int)STATE.EffectWaitToAddSpeed:
			if (this.ActTime >= this.WaitTime) {
				// Take resets ActTime and jumps to SkillEnd, so it runs only once even though this
				// case is checked every frame.
				this.Take();
			}
			break;
		
		case (int)STATE.SkillEnd:
			if (this.ActTime >= this.WaitTime) {
				this.Finish();
			}
			break;
		}
	}

	/// <summary>
	/// ターゲットを選定.
	/// </summary>
	private void SelectTarget()
	{
		// ターゲットリスト作成.
		this.TargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager enemyMan = DREnemyManager.Inst;

		// The list is rebuilt on each call, so targets are fixed when Initialize runs. Enemies
		// that appear later are not affected by the receive effects.
		foreach (DREnemyManager.EnemyCtrlInfo lesserInfo in enemyMan.WaveInfo.AppearedLesserInfos) {
			this.TargetList.Add(lesserInfo.Ctrl);
		}
	}

	/// <summary>
	/// アニメーション再生.
	/// </summary>
	private void PlayAnimation()
	{
		// スキル使用者アニメーション再生.
		DRConstant.AnimType nextAnimType = DRConstant.AnimType.SkillActionSupport;
		this.PlaySkillUserAnim(nextAnimType);

		// スキル使用ボイス
		Sound.PlayVoiceEnemy(
			"VO_Enm_Skill",
			this.SkillUser.RefModelObject,
			this.SkillUser.EnemyUnitData,
			this.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder
		);

		if (this.SkillUser.SkillStart.IsFever) {
			// 表情固定.
			this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
				DRConstant.FacialAnimType.Angry,
				DRFacialAnimationCtrl.MostPriorityRank.High,
				this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length + 1.0f
			);			
		}

		if (this.SkillUser.IsCoopParent) {
			this.PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
		}
	}

	/// <summary>
	/// 送る側のエフェクト処理（送るエフェクトはオブジェクトに付随させない){
	/// </summary>
	private void CreateSendEffect()
	{
		// 送るエフェクト生成. カウンター状態ならエネミースキル生成のときに生成済みのため、生成しない.
		DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
		if (this.SkillUser.IsUseCounterSkill) {
			// In the counter case the effect gets a null time group instead of EnemyUnit.
			timeGroup = null;
		}

		// レイヤー設定.
		int spSkillEffectLayerNo = 11;

		// 送る.
		DRRecycleEffect skillEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.FeverSend);
		// The effect is tilted back by the enemy rotation's x angle. For example, an x angle of
		// 30° gives 330°.
		skillEffect.Setup(timeGroup, this.SkillUserTransform, this.SkillUserTransform.position, Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
		skillEffect.SetLayer(spSkillEffectLayerNo);
		// Particle size follows the user's unit size.
		skillEffect.SetParticleStartSize(this.GetEffectSize(this.SkillUser.EnemyUnitData.Size));
		skillEffect.Play();

		Sound.PlaySE("SE_Btl_Skill_SpeedUp", skillEffect.Effect);
	}

	/// <summary>
	/// 受け取る側のエフェクト処理と、スキル効果(受け取るエフェクトはオブジェクトに付随させる){
	/// </summary>
	private void CreateReceiveEffect()
	{
		Sound.PlaySE("SE_Btl_Skill_SpeedUp_FX", null);

		DRObjectRecycleManager objRecycleMan = DRObjectRecycleManager.Inst;

		// レイヤー設定.
		int spSkillEffectLayerNo = this.IsStaticSkill ? 11 : 10;

		for (int i = 0; i < this.TargetList.Count; ++i) {
			// Null entries in the list are skipped.
			if (this.TargetList[i] == null) {
				continue;
			}

			// The cast requires every target to be an enemy controller.
			DREnemyCtrlBase targetCtrl = (DREnemyCtrlBase)this.TargetList[i];

			if (this.SkillUser.SkillStart.IsFever) {
				// 表情固定.
				this.TargetList[i].FacialAnimCtrl.PlayMostPriorityAnim(
					DRConstant.FacialAnimType.Angry,
					DRFacialAnimationCtrl.MostPriorityRank.High,
					1000.0f
				);
			}

			// 速度上昇エフェクト生成. カウンター状態ならエネミースキル生成のときに生成済みのため、生成しない.
			DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
			if (this.SkillUser.IsUseCounterSkill) {
				timeGroup = null;
			}

			// 受ける.
			DRRecycleEffect skillEffect = objRecycleMan.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.FeverReceive);
			skillEffect.Setup(timeGroup, targetCtrl.transform, targetCtrl.transform.position, Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
			skillEffect.SetLayer(spSkillEffectLayerNo);
			skillEffect.SetParticleStartSize(this.GetEffectSize(targetCtrl.EnemyUnitData.Size));
			skillEffect.Play();

			if (this.IsStaticSkill) {
				// For a static skill each target ignores time scale and its model layer is
				// switched, the same treatment DREnemySkillStart gives the skill user.
				targetCtrl.IsIgnoreTimeScale = true;
				this.SetLayer(targetCtrl.ModelTrans, true);
			}
		}
	}

	/// <summary>
	/// 次に現れるお邪魔キャラクターのスピードを速くします.
	/// Counters effect multi system of Cooperation.
	/// </summary>
	private void SetAddSpeed()
	{
		// 入力情報更新.
		DREnemyManager enemyMan = DREnemyManager.Inst;

		// A coop parent adds base + factor × current coop member count; any other user adds
		// AmountChainless. For example, base 2, factor 0.5 and 3 members add 3.5. The value
		// accumulates onto any earlier speed-ups.
		enemyMan.SpeedUpSkillAddValue += this.SkillUser.IsCoopParent
			? this.SkillSpeedUpData.AmountChainBase.Value
			+ this.SkillSpeedUpData.AmountChainFactor.Value * enemyMan.GetNowCoopMemberCount()
			: this.SkillSpeedUpData.AmountChainless;
	}

	/// <summary>
	/// スキル効果付与のメイン処理.
	/// </summary>
	protected override void Take()
	{
		// フィーバー終了時に発生した場合は自動的に消滅する
		if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
		    DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue)
		{
			// 受ける側のエフェクト処理
			this.CreateReceiveEffect();

			// アニメーション再生.
			this.PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, false);

			// 次に現れるお邪魔キャラクターのスピードを速くします.
			this.SetAddSpeed();

			// 前進・後退判定
			DREnemyManager.Inst.CheckWaveMove();
		}
		// Item drops are cancelled in every phase, including Deadline and Continue, where the
		// effect itself is skipped.
		this.ItemDropCancel();

		// スキル終了.
		this.SetWaitTime(WaitType.SkillEnd);
		this.ActTime = 0.0f;
		// Writing SkillEndState directly sends Update to its SkillEnd case.
		this.State = SkillEndState;
	}

	/// <summary>
	/// 演出ウエイト時間の設定.
	/// </summary>
	/// <param name="type"></param>
	private void SetWaitTime(WaitType type)
	{
		switch (type) {
		case WaitType.InStartAnim:
			this.WaitTime = 0.5f;
			break;
		
		case WaitType.InReceiveEffect:
			this.WaitTime = 1.0f;
			break;

		case WaitType.SkillEnd:
			// スタティックスキルの場合は、スキルが完了し、ログが消えてからスタートするようにする
			this.WaitTime = this.IsStaticSkill ? 1.5f : 0.7f;
			break;
		}
	}

	/// <summary>
	/// 各スキル固有の設定 継承先が実装.
	/// </summary>
	public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
	{
		base.Setting(skill, user, isStatic);

		// The cast gives null for other action types, and SetAddSpeed reads this data, so the
		// speed-up action type must be passed in.
		this.SkillSpeedUpData = skill as DRData.DRDataActiveSkillActionEnemySpeedUp;
	}

	/// <summary>
	/// 初期化 継承先が実装.
	/// Load完了時.
	/// </summary>
	/// <param name="isResume">使い回し時、各スキル固有の設定値を維持するか.</param>
	public override void Initialize(bool isResume = false) {

		// ターゲットを選定.
		this.SelectTarget();

		this.PlayAnimation();
		
		// 初期化処理のためにウエイト時間設定してからではいけない
		this.SetWaitTime(WaitType.InStartAnim);
	}

	// 演出ウエイト.
	private enum WaitType {
		InStartAnim = 0,		// スキル演出を開始.
		InReceiveEffect,		// 受け取り側のスキルエフェクト中.
		SkillEnd,				// スキル終了中.
	}
}
