/*
 * Runs the opening of an enemy skill and, for coop, fever, special-attack, enhancement-cancel and
 * counter skills, the time stop around it. Setting stores the skill data, fever flag and counter
 * flag; Initialize then shows the name label, stops time and spawns the start effect. Update waits
 * 0.5 s, plays the start animation, and waits for its length. It then instantiates the prefab for
 * the skill type and calls that prefab's Setting and Initialize. Once the prefab's object is gone,
 * Finish restores time scale and layers, fades out the gray filter and reports back to the user.
 * It shares state through DREnemyManager's IsUseStaticSkill, SkillTimeStopMode and IsFeverSkill.
 */
using static SysGame;
using UnityEngine;

/// <summary>
/// 敵の使用するスキルスタート.
/// タイムストップは必ずこのスクリプトから呼ばれる。
/// </summary>
public class DREnemySkillStart : DREnemySkillBase
{
	/// <summary>
	/// The states run in declaration order through State += 1. CreateSkillPrefab's increment moves
	/// AppearWait to PerformanceWait.
	/// </summary>
	private enum STATE {
		WaitPerformance = 0,
		AppearWait,
		PerformanceWait,
	}

	// 固有プレハブ.
	[SerializeField] private GameObject RefDamagePf;					// ダメージ系.
	[SerializeField] private GameObject RefRecoverPf;					// 回復.
	[SerializeField] private GameObject RefShieldPf;					// シールド.
	[SerializeField] private GameObject RefSpeedUpPf;					// スピードアップ.
	[SerializeField] private GameObject RefWaitCountUpPf;				// カウント調整.
	[SerializeField] private GameObject RefEscapePf;					// 逃げる.
	[SerializeField] private GameObject RefBlackCurtainPf;				// 遮蔽幕.
	[SerializeField] private GameObject RefBarrierPf;					// バリア
	[SerializeField] private GameObject RefReduceSkillGaugePf;			// スキルゲージ減少.
	[SerializeField] private GameObject RefEnhancementCancelPf;			// 強化解除.
	/// <summary>
	/// Instantiated once per Initialize by CreateSkillLabel.
	/// </summary>
	[SerializeField] private GameObject RefLabelPf;						// ラベルプレハブ.
	/// <summary>
	/// Instantiated by CreateGrayFilter and destroyed 2 s after its fade is reversed, either in
	/// Finish or in the forced end in Update.
	/// </summary>
	[SerializeField] private GameObject RefGrayFilterPf;				// グレーフィルター.

	private string SkillName = string.Empty;
	/// <summary>
	/// The per-type skill object. PerformanceWait ends when it becomes null, either because it
	/// destroyed itself or because none was created.
	/// </summary>
	private GameObject SkillObj = null;
	private UILabel SkillNameLabelObj = null;
	private DRData.DRDataActiveSkillActionEnemy UseSkillData = null;
	private GameObject GrayFilterObj = null;			// グレーフィルターオブジェクト.
	private TweenAlpha TwAlpha = null;					// グレーフィルターオブジェクトの色フェード.

	/// <summary>
	/// Records whether the raised layers are applied, so that a pause change switches them only
	/// once. Initialize sets it to true because SetTimeStop(true) applies them.
	/// </summary>
	private bool LayerSwitch = false;
	private bool IsReactSkill = false;					// 追撃か. 敵のカウンター.

	/// <summary>
	/// スキルのラベルの管理コンポーネント.
	/// </summary>
	public DREnemySkillNameLabelComponent LabelComponent { get; private set; }

	/// <summary>
	/// フィーバースキルか.
	/// </summary>
	public bool IsFever { get; private set; }

	/// <summary>
	/// 使用しているスキルのコンポーネント.
	/// </summary>
	public DREnemySkillBase UseSkillComp { get; private set;}

	/// <summary>
	/// 扱うスキルのデータ.
	/// </summary>
	private DRData.DRDataActiveSkillEnemy UseActiveSkillData = null;

	/// <summary>
	/// Update.
	/// </summary>
	private void Update()
	{
		// スタティックスキルのオブジェクトは、SetlayerをTrueでセットしないと、
		// Pauseを戻したらみなレイヤーが初期値戻ってしまい、表示されなくなるため。
		if (this.UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack ||
		    this.UseSkillData.Type == DRData.EEnemySkillType.EnhancementCancel ||
		    this.IsReactSkill)
		{
			// While paused, the raised layers are dropped once; when unpaused they are raised
			// again once.
			if (DRTime.Paused) {
				if (this.LayerSwitch && this.IsStaticSkill) {
					this.SetLayer(false);
					this.LayerSwitch = false;
				}
			}
			else {
				if (!this.LayerSwitch && this.IsStaticSkill) {
					this.SetLayer(true);
					this.LayerSwitch = true;
				}
			}
		}
		
		// 演出中の処理が残り続し、設定でポーズボタンを活性にしない場合フェーズが変わっても
		// スキルの停止してきリセットが入りない場合がいる。
		if (this.IsOtherStaticSkill) {
			// Returning here also skips the forced end for a dead user, so this skill stays until
			// the other static skill is over.
			return;
		}

		// 設定でポーズボタンを活性にしない場合、ポーズを解除するまで表示中のスキルが消えないように
		if (DRPlayerManager.Inst.PauseActiveTime && ! this.IsReactSkill) {
			// Counter skills keep running while PauseActiveTime is set; other skills stay as they
			// are.
			return;
		}

		// スキル演出中に倒された場合、強制終了する
		if (this.IsDeadSkillUser && this.SkillObj == null) {
			if (this.IsStaticSkill) {	// 1ウェーブの2体以上が発動した場合の、強制終了されるだけの場合への対応.
				// Time scale goes back to 1 and layers are restored before the manager flags are
				// cleared.
				this.SetTimeStop(false);
				DREnemyManager.Inst.IsUseStaticSkill = false;
			}
			if (this.GrayFilterObj != null) {
				// Swapping from and to and replaying makes the fade run backwards. For example, a
				// 0→1 fade becomes 1→0 before the filter is destroyed.
				float tmp = this.TwAlpha.from;
				this.TwAlpha.from = this.TwAlpha.to;
				this.TwAlpha.to = tmp;
				this.TwAlpha.ResetToBeginning();
				this.TwAlpha.Play(true);
				Destroy(this.GrayFilterObj, 2.0f);
			}

			if (this.IsStaticSkill) {	// 1ウェーブの2体以上が発動した場合の、強制終了されるだけの場合への対応.
				// スキルを使用しているオブジェクトを削除する前にモード変更.
				// でないと、幕消えるタイミング以下のフィーバーが発生している場合に、演出ウェイト始まるとき
				// レイヤー操作されてしまうから.
				DREnemyManager.Inst.SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
			}
			
			// SkillObj is already null here, so OnDestroy has nothing to clean up.
			Destroy(this.gameObject);
			return;
		}

		// 孤立追撃は一個だけの管理のため.
		if (this.IsReactSkill && DREnemyManager.Inst.IsWaitReactAppeal) {
			// Only one counter is handled at a time, so this one waits while the manager reports a
			// counter appeal pending.
			return;
		}

		this.ActTime += this.DeltaTime;

		switch (this.State) {
		// 演出待機.
		case (int)STATE.WaitPerformance:

			// If the user no longer holds a skill and this is not a counter, the sequence skips to
			// PerformanceWait. SkillObj is null there, so Finish runs on the next frame.
			if (this.SkillUser.UseSkill == null && ! this.IsReactSkill) {
				this.State = (int)STATE.PerformanceWait;
				return;
			}

			// 適当に待機.
			if(this.ActTime >= 0.5f){
				// PlayAnimation sets WaitTime to the start animation's length. If none of its
				// branches match, WaitTime keeps the 1.0 s from SetWaitTime.
				this.PlayAnimation();

				this.ActTime = 0.0f;
				this.State += 1;
			}

			// フィーバースキルならプレイヤーのスキルゲージを消すが、カウンターでフィーバースキルが使用されても消さない.
			if ((this.IsFever && this.UseSkillData.Type != DRData.EEnemySkillType.Flee) || this.SkillUser.IsCoopParent) {
				DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
			}

			break;

		case (int)STATE.AppearWait:
			
			if (this.SkillUser.UseSkill == null && ! this.IsReactSkill) {
				this.State = (int)STATE.PerformanceWait;
				return;
			}

			// CreateSkillPrefab advances the state, whether or not an object was created, so it is
			// called once.
			if (this.ActTime >= this.WaitTime) {
				// スキルオブジェクト生成処理.
				this.CreateSkillPrefab();
			}

			break;

		// スキル演出待機.
		case (int)STATE.PerformanceWait:

			if (this.SkillObj == null) {
				this.Finish();
			}
			break;
		}

	}

	/// <summary>
	/// 破棄された時に呼ばれる.
	/// </summary>
	void OnDestroy()
	{
		// スキル演出待機中にダメージを受けて死亡して削除された場合を考慮して、さしてあるオブジェクトを削除する.
		if (this.SkillObj != null) {
			// Covers the object being destroyed while the skill object still exists, for example
			// when the user is killed.
			Destroy(this.SkillObj);
			this.SkillObj = null;
		}
	}

	/// <summary>
	/// アニメーション再生.
	/// </summary>
	private void PlayAnimation()
	{
		if (this.SkillUser.IsCoopParent) {
			// アニメーション再生.
			DRConstant.AnimType nextAnimType = DRConstant.AnimType.SkillStartEnemyCoop;
			this.PlaySkillUserAnim(nextAnimType);
			// The animation length is read right after PlaySkillUserAnim, so it measures the coop
			// start animation.
			this.WaitTime = this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length;

			// 表情固定.
			this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
				DRConstant.FacialAnimType.Angry,
				DRFacialAnimationCtrl.MostPriorityRank.High,
				this.WaitTime
			);
		}
		else if (this.IsFever) {
			// SE, ボイス BGMの音量を小さくした上での、加算となるように.
			Sound.MuteLoopSE(0.25f);

			Sound.PlayVoiceEnemy(
				"VO_Enm_Fever_Start",
				this.SkillUser.RefModelObject,
				this.SkillUser.EnemyUnitData,
				this.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder
			);

			DRConstant.AnimType nextAnimType = DRConstant.AnimType.SkillStartEnemyFever;
			this.PlaySkillUserAnim(nextAnimType, true, 0.07f);	// フィーバーで倍速で再生されてしまうため.変数はフィーバーに入るときに乗る値.

			// フィーバー入りエフェクトを再生している場合、入りの声再生終了で待機終了.
			this.WaitTime = this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length;

			// 表情固定.
			this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
				DRConstant.FacialAnimType.Angry,
				DRFacialAnimationCtrl.MostPriorityRank.High,
				this.WaitTime + 0.5f
			);

			// The fever animation's length is captured before switching to Natual, so WaitTime
			// still uses the fever length.
			this.SkillUser.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual);
		}
		else if (
			this.UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack||
			this.UseSkillData.Type == DRData.EEnemySkillType.EnhancementCancel ||
			this.IsReactSkill
		)
		{
			// ボイス再生
			Sound.PlayVoiceEnemy(
				"VO_Enm_Skill_Start_Super",
				this.SkillUser.RefModelObject,
				this.SkillUser.EnemyUnitData,
				this.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder
			);

			DRConstant.AnimType nextAnimType = DRConstant.AnimType.SkillStartEnemyFever;
			this.PlaySkillUserAnim(nextAnimType);

			// 演出中再生し続けるアニメーションない場合も考慮して、演出終了までの設定にする.
			this.WaitTime = this.SkillUser.AnimCtrl.RefAnim[this.SkillUser.AnimCtrl.NowAnimName].length;

			// Only special attacks lock the face; enhancement-cancel and counter skills do not.
			if (this.UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack) {
				// 表情固定.
				this.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
					DRConstant.FacialAnimType.Angry,
					DRFacialAnimationCtrl.MostPriorityRank.High,
					this.WaitTime
				);
			}
		}
	}

	/// <summary>
	/// エフェクト生成.
	/// </summary>
	private void CreateEffect()
	{
		// 送るエフェクト生成. カウンター状態ならエネミースキル生成のときに生成済みのため、生成しない.
		DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
		if (this.SkillUser.IsUseCounterSkill) {
			timeGroup = null;
		}

		// Non-counter skills other than special attacks get the normal start effect. Counters use
		// the user's counter effect, and a non-counter special attack gets neither.
		if (this.UseSkillData.Type != DRData.EEnemySkillType.SpecialAttack && !this.IsReactSkill) {
			DRRecycleEffect skillEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.SkillStartNormal);
			skillEffect.Setup(timeGroup, this.SkillUserTransform, this.SkillUserTransform.position, Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
			// IsStaticSkill is set by SetTimeStop, which Initialize calls before CreateEffect, so
			// the layer choice depends on that order.
			skillEffect.SetLayer(this.IsStaticSkill ? 11 : 10);
			skillEffect.SetParticleStartSize(this.GetEffectSize(this.SkillUser.EnemyUnitData.Size));
			skillEffect.Play();

			Sound.PlaySE("SE_Btl_Skill_Invoke_Normal", skillEffect.Effect);
		}
		// 追撃.
		else if (this.IsReactSkill) {
			this.SkillUser.CreateCounterEffect(this.UseActiveSkillData);
		}
	}

	/// <summary>
	/// コライダーを有効化する.
	/// </summary>
	/// <param name="isEnable"></param>
	private void SetColliderEnable(bool isEnable)
	{
		// Does nothing when the parent has no collider.
		if (this.transform.parent.collider == null) {
			return;
		}

		this.transform.parent.collider.enabled = isEnable;
	}

	/// <summary>
	/// スキルラベルの設定.
	/// </summary>
	private void CreateSkillLabel()
	{
		// スキルスタート.
		GameObject labelObj = this.Create(
			DRSkillBase.DrawPlace.Draw2DMiddle,
			this.RefLabelPf,
			DRBattleUtility.Inst.RefSkillStartPopParentObj.transform,
			DRSkillBase.Side.None
		);
		this.LabelComponent = labelObj.GetComponent<DREnemySkillNameLabelComponent>();
		Transform labelT = labelObj.transform;

		// カウンター表示のON/OFF.
		this.LabelComponent.SettingCounter(this.IsReactSkill);

		// 表示位置.
		labelT.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this.SkillUserTransform.position);
		// y comes from the label manager, based on whether the user's local z is negative and
		// whether this is a counter; x and z are 0.
		labelT.localPosition = new Vector3(0.0f, DREnemySkillNameLabelManager.Inst.GetLabelPosY(labelObj, this.SkillUser.MyTransform.localPosition.z < 0.0f, this.IsReactSkill), 0.0f);	

		// スキル名.
		this.LabelComponent.RefSkillNameLabel.text = this.SkillName;
		// Only damage and special-attack skills have an element; others get the color for None.
		this.LabelComponent.RefSkillNameLabel.color = DRUtility.AttributeToSkillStrColor(this.GetSkillElement());

		// カウンター名.
		string counterName = (this.IsReactSkill && ! string.IsNullOrEmpty(this.SkillUser.CounterTitleName)) ? this.SkillUser.CounterTitleName : string.Empty;
		// The counter name shows only for a counter skill whose user has a non-empty title;
		// otherwise it is empty.
		this.LabelComponent.RefCounterNameLabel.text = counterName;
		this.LabelComponent.RefCounterNameLabel.color = DRUtility.AttributeToSkillStrColor(this.GetSkillElement());
	}

	/// <summary>
	/// 演出ウエイト時間の設定.
	/// </summary>
	private void SetWaitTime()
	{
		// Default start wait, used by AppearWait when PlayAnimation sets no length.
		this.WaitTime = 1.0f;
	}

	/// <summary>
	/// 属性を取得する.
	/// </summary>
	/// <returns>属性.</returns>
	private DRData.EElement GetSkillElement()
	{
		if (this.UseSkillData == null) {
			return DRData.EElement.None;
		}

		switch (this.UseSkillData.Type) {
		case DRData.EEnemySkillType.Damage:
		case DRData.EEnemySkillType.SpecialAttack:
			// SpecialAttack data is read as damage data, so both types must use that class.
			return (this.UseSkillData as DRData.DRDataActiveSkillActionEnemyDamage).Element;
		}

		return DRData.EElement.None;
	}

	/// <summary>
	/// タイムストップをONにする.
	/// </summary>
	/// <param name="isStop"></param>
	private void SetTimeStop(bool isStop)
	{
		float spd = isStop ? 0.0f : 1.0f;

		// Release does not depend on the user or skill type: scale 1, mode None, layers lowered.
		if (! isStop) {
			this.SetTimeStop(1.0f, DRConstant.EnemySkillTimeStopMode.None);
		}
		// 協力スキル.
		else if (this.SkillUser.IsCoopParent) {
			// The checks go in order coop, then fever, then special/enhancement-cancel/counter. A
			// skill matching none stays non-static and time is not stopped.
			this.IsStaticSkill = true;
			this.SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.Coop);

			// 見た目効果.
			// 他の敵は暗転幕より後ろにいる状態なので、暗転幕をコラボグレーフィルターに
			this.CreateGrayFilter();
		}
		// フィーバー.
		else if (this.IsFever) {
			this.IsStaticSkill = true;
			this.SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.Fever);
			
			// 見た目効果.
			this.CreateGrayFilter();
		}
		// 特殊攻撃.追撃は敵がダメージを受けていない状態で敵が特殊攻撃してる
		// 時もあって敵がいないが、追撃されていたら演出だけは流す.
		else if (this.UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack||
			this.UseSkillData.Type == DRData.EEnemySkillType.EnhancementCancel || 
			 this.IsReactSkill)
		{
			this.IsStaticSkill = true;
			this.SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.SpecialAtk);
			if (isStop) {
				// 見た目効果.
				this.CreateGrayFilter();
			}
		}
	}

	/// <summary>
	/// グレーフィルターを作る.
	/// </summary>
	private void CreateGrayFilter()
	{
		this.GrayFilterObj = DRUtility.Instantiate(this.RefGrayFilterPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
		this.TwAlpha = this.GrayFilterObj.GetComponent<TweenAlpha>();
		// Plays the fade forward; Finish reverses it.
		this.TwAlpha.Play(true);
	}

	/// <summary>
	/// タイムストップを実際にかける.
	/// </summary>
	/// <param name="spd">タイムスケール.</param>
	/// <param name="stopMode">タイムストップがON.</param>
	private void SetTimeStop(float spd, DRConstant.EnemySkillTimeStopMode stopMode)
	{
		// スピード変更.
		DRTime.SetTimeScale(DRTime.Group.PlayerShot, spd);
		// PlayerShot, PlayerUnit, EnemyShot, Item and Other are set; the EnemyUnit group is not
		// touched here.
		DRTime.SetTimeScale(DRTime.Group.PlayerUnit, spd);
		DRTime.SetTimeScale(DRTime.Group.EnemyShot, spd);
		DRTime.SetTimeScale(DRTime.Group.Item, spd);
		DRTime.SetTimeScale(DRTime.Group.Other, spd);

		// 静止モードを設定.
		DREnemyManager.Inst.SkillTimeStopMode = stopMode;	// これは親.

		// Any mode other than None raises the layers; None lowers them.
		this.SetLayer(stopMode != DRConstant.EnemySkillTimeStopMode.None);
	}

	/// <summary>
	/// レイヤーを設定する.
	/// </summary>
	/// <param name="isStop"></param>
	private void SetLayer(bool isStop)
	{
		DREnemyManager man = DREnemyManager.Inst;
		UIPanel thisPanel = isStop ? DRBattleUtility.Inst.Ref2DMiddleUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
		UIPanel otherPanel = isStop ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DMiddleUIPanel;
		// The panels and parent swap roles between stop and release, because the two parents have
		// different origins.
		Transform thisParentTrans = isStop ? DRBattleUtility.Inst.RefTemp2DDefaultObj.transform : man.RefSkillCountersParentTrans; // 親の原点が違うため.
		
		// 普通の敵も切り替える.フィーバー出現したら戻ってしまうため再度通す.
		// ただ必殺に戻っているのは変な感じ.
		DRBattleUtility.Inst.SwitchUnfocusedEnemySkillIconLayer(this.SkillUser, thisParentTrans, thisPanel, otherPanel);

		if (isStop) {
			// 効果文字は対象のレベルアップエフェクトの子供になっているので一緒に動く.

			// 協力.
			if (this.SkillUser.IsCoopParent) {
				// For coop the user and every non-null coop member ignore time scale and are
				// raised.
				this.SkillUser.IsIgnoreTimeScale = true;
				this.SetLayer(this.SkillUser.ModelTrans, true);

				// このsameWaveのリストは離脱しない限り、空にならないからここを使っても大丈夫.
				for(int i = 0; i < DREnemyManager.Inst.CoopMemberList.Count; ++i) {
					DREnemyCtrlBase cMem = DREnemyManager.Inst.CoopMemberList[i];
					if (cMem == null) {
						continue;
					}
					cMem.IsIgnoreTimeScale = true;
					this.SetLayer(cMem.ModelTrans, true);
				}
			}
			// フィーバー.
			else if (this.IsFever) {
				this.SkillUser.IsIgnoreTimeScale = true;
				this.SetLayer(this.SkillUser.ModelTrans, true);
			}
			// 特殊攻撃.
			else if (this.UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack||
				this.UseSkillData.Type == DRData.EEnemySkillType.EnhancementCancel || 
				this.IsReactSkill)
			{
				this.SkillUser.IsIgnoreTimeScale = true;
				this.SetLayer(this.SkillUser.ModelTrans, true);

				if (this.SkillUser.SpAttackAuraEffectObj != null) {
					// The user's special-attack aura, if present, is moved to layer 11.
					this.SkillUser.SpAttackAuraEffectObj.SetLayer(11);
				}

				if (this.SkillUser.SkillIconAnim != null) {
					this.SkillUser.SkillIconAnim.SetLayer(
						DRBattleUtility.Inst.RefTemp2DForegroundObj.transform,
						DRBattleUtility.Inst.Ref2DMiddleUIPanel,
						DRBattleUtility.Inst.Ref2DForegroundUIPanel
					);
				}
			}

			// エネミーのスキル発動やシールド解除に巻き込まれて中途半端なタイミングで解除されてしまうと
			// 表示されてレイヤー変えられて戻らなくなって、スキルの被ったときに表示され続けるので.
			DRShieldSkillManager.Inst.SetLayerEnemyIcon(false);
		}
		else {
			// 生きている敵.
			foreach (DREnemyManager.EnemyCtrlInfo bInfo in man.WaveInfo.AppearedInfos) {
				if (bInfo == null) {
					continue;
				}
				if (bInfo.Ctrl == null) {
					continue;
				}

				// Release lowers every appeared enemy, whether or not it was raised.
				bInfo.Ctrl.IsIgnoreTimeScale = false;
				this.SetLayer(bInfo.Ctrl.ModelTrans, false);
			}
			// 逃げた敵.
			for (int i = 0; i < man.WaveInfo.EscapeInfos.Count; ++i) {
				DREnemyCtrlBase escInfo = man.WaveInfo.EscapeInfos[i]; 
				// Enemies that have fled are also released, and their icon goes back to the
				// default parent and panel.
				escInfo.IsIgnoreTimeScale = false;
				escInfo.SkillIconAnim.SetLayer(thisParentTrans, thisPanel, otherPanel);
				this.SetLayer(escInfo.ModelTrans, false);
			}

			DRShieldSkillManager.Inst.SetLayerEnemyIcon(false);

			// 敵カウンター中で実機で画面外に出たら、レイヤーの切り替えバグがあるため.
			if (this.UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack||
				this.UseSkillData.Type == DRData.EEnemySkillType.EnhancementCancel ||
				this.IsReactSkill)
			{
				// Counter-type skills also return the user's icon to the skill counters parent.
				if (this.SkillUser.SkillIconAnim != null) {
					this.SkillUser.SkillIconAnim.SetLayer(man.RefSkillCountersParentTrans, DRBattleUtility.Inst.Ref2DForegroundUIPanel, DRBattleUtility.Inst.Ref2DMiddleUIPanel);
				}
			}
		}
	}

	/// <summary>
	/// スキルオブジェクトの生成処理.
	/// Create the prefab of the skill.
	/// </summary>
	/// <param name="isResume">使い回し時、各スキル固有の設定値を維持するか.</param>
	private void CreateSkillPrefab(bool isResume = false)
	{
		// Same guard as in Update: with no skill and no counter, it skips to PerformanceWait.
		if (this.SkillUser.UseSkill == null && !IsReactSkill) {
			this.State = (int)STATE.PerformanceWait;
			return;
		}

		// フィーバーBGM.
		if (this.IsFever && this.UseSkillData.Type != DRData.EEnemySkillType.Flee) {
			// Undoes PlayAnimation's 0.25 mute and starts the fever BGM; Flee is excluded here as
			// in Update.
			Sound.UnMuteLoopSE(0.25f);
			Sound.PlayBGM("BGM_Battle_Fever_Enemy", 1.0f);
			DREnemyManager.Inst.IsFeverSkill = true;
		}

		// A type not listed leaves SkillObj null, which the next check handles.
		switch (this.UseSkillData.Type) {
		//	ダメージ系
		case DRData.EEnemySkillType.Damage:
		case DRData.EEnemySkillType.SpecialAttack:
			this.SkillObj = DRUtility.Instantiate(this.RefDamagePf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		//	Level:回復
		case DRData.EEnemySkillType.Recover:
			this.SkillObj = DRUtility.Instantiate(this.RefRecoverPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		//	Level:シールド
		case DRData.EEnemySkillType.Shield:
			this.SkillObj = DRUtility.Instantiate(this.RefShieldPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		//	Level:スピードアップ
		case DRData.EEnemySkillType.SpeedUp:
			this.SkillObj = DRUtility.Instantiate(this.RefSpeedUpPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		//	Level:カウント調整
		case DRData.EEnemySkillType.Delay:
			this.SkillObj = DRUtility.Instantiate(this.RefWaitCountUpPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		//	Level:逃げる
		case DRData.EEnemySkillType.Flee:
			this.SkillObj = DRUtility.Instantiate(this.RefEscapePf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		// 遮蔽幕.
		case DRData.EEnemySkillType.BlackCurtain:
			this.SkillObj = DRUtility.Instantiate(this.RefBlackCurtainPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		// バリア.
		case DRData.EEnemySkillType.Barrier:
			this.SkillObj = DRUtility.Instantiate(this.RefBarrierPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		// スキルゲージ減少.
		case DRData.EEnemySkillType.DecreaseSkill:
			this.SkillObj = DRUtility.Instantiate(this.RefReduceSkillGaugePf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		// プレイヤーの強化を強制停止.
		case DRData.EEnemySkillType.EnhancementCancel:
			this.SkillObj = DRUtility.Instantiate(this.RefEnhancementCancelPf, DRPlayerManager.Inst.RefSkill3DParent.transform);
			break;
		}

		// 生成できなかった場合.
		if (this.SkillObj == null) {
			// The sequence goes to PerformanceWait, which finishes at once because there is no
			// object.
			this.State += 1;
			return;
		}
		
		// スキル設定.
		this.UseSkillComp = this.SkillObj.GetComponent<DREnemySkillBase>();
		// Setting must come before Initialize. IsStaticSkill is passed on so the sub-skill can
		// choose its layers and wait times.
		this.UseSkillComp.Setting(this.UseSkillData, SkillUser, this.IsStaticSkill);
		this.UseSkillComp.Initialize();

		// 暴走逃げメッセージ.
		if (this.UseSkillData.Type == DRData.EEnemySkillType.Flee && this.SkillUser.IsWhileHelperWait) {
			// 元の幕を使いまわす.
			this.SkillObj.GetComponent<DREnemySkillEscape>().SkillStart = this;
		}

		this.ActTime = 0.0f;
		// AppearWait (1) becomes PerformanceWait (2).
		this.State += 1;

		if (! DRTutorialUtility.IsEndAllTutorial()) {
			if (this.SkillUser.IsEventCallBroadCast) {
				// The event is broadcast only while tutorials are unfinished and only for users
				// flagged to send it.
				DRUtility.RootBroadcastMessage("OnEnemyStartSkillEvent", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// 演出終了.
	/// </summary>
	protected override void Finish()
	{
		// 弾くっつけてる先と別ゲームオブジェクトで生成してある.
		if (this.SkillObj != null) {
			Destroy(this.SkillObj);
			this.SkillObj = null;
		}

		// Shows the player's skill gauge again, which WaitPerformance hid for fever and coop
		// skills.
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);

		this.SetColliderEnable(false);
		// ここに来てからタイムストップ解除までに少し時間が開くと、解除処理を行う前にタイムストップ前の動き
		// になるため、解除処理を先に行う.
		if (this.IsStaticSkill) {
			// 演出が終わら無くても、ユニットがいなくなったら消す処理になっている.
			this.SetTimeStop(false);
			// The static-skill flag is cleared along with the time stop.
			DREnemyManager.Inst.IsUseStaticSkill = false;
		}

		// グレーフィルターは左と右を入れ替えて、反対に再生しながら削除する
		if (this.GrayFilterObj != null) {
			float tmp = this.TwAlpha.from;
			this.TwAlpha.from = this.TwAlpha.to;
			this.TwAlpha.to = tmp;
			this.TwAlpha.ResetToBeginning();
			this.TwAlpha.Play(true);
			Destroy(this.GrayFilterObj, 2.0f);
		}

		// 追撃ならこっち.
		if (this.IsReactSkill) {
			// Counters and normal skills report back to the user through different calls.
			this.SkillUser.FinishReactSkill();
		}
		else {
			this.SkillUser.FinishEnemySkill(true);
		}

		// スキルを使用しているオブジェクトを削除する前にモード変更.
		// でないと、幕消えるタイミング以下のフィーバーが発生している場合に、演出ウェイト始まるとき
		// レイヤー操作されてしまうから.
		if (this.IsStaticSkill) {
			DREnemyManager.Inst.SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
		}

		if (! DRTutorialUtility.IsEndAllTutorial()) {
			DRUtility.RootBroadcastMessage("OnEnemyUseFeverSkill", SendMessageOptions.DontRequireReceiver);
		}

		if (this.IsReactSkill) {
			// The counter flags are cleared before the manager starts its next counter skill
			// against the stored player target.
			this.IsReactSkill = false;
			this.SkillUser.IsUseCounterSkill = false;
			DREnemyManager.Inst.StartCounterSkill(DREnemyManager.Inst.ReactTargetPlayerSkillStartObj);
		}

		// The base Finish runs last, after all cleanup.
		base.Finish();
	}

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="activeSkill">データ.</param>
	/// <param name="user">使用者.</param>
	/// <param name="isCounter">カウンターか.</param>
	public void Setting(DRData.DRDataActiveSkillEnemy activeSkill, DRCharacterCtrlBase user, bool isCounter = false)
	{
		// Null input leaves every field unset.
		if (activeSkill == null || user == null) {
			return;
		}

		// The cast gives null when the action is not enemy action data.
		DRData.DRDataActiveSkillActionEnemy skillData = activeSkill.Action as DRData.DRDataActiveSkillActionEnemy;
		
		this.IsFever = activeSkill.IsFeverSkill;
		
		// 敵のスキルデータをダメージ系スキルで処理する.
		base.Setting(skillData, user, false);	// データと適用者を保存.
		// The data stored by base.Setting is read back as enemy action data.
		this.UseSkillData = (DRData.DRDataActiveSkillActionEnemy)this.SkillData;
		
		// スキル名などを保存.
		this.SkillName = activeSkill.Name;
		this.UseActiveSkillData = activeSkill;
		this.IsReactSkill = isCounter;
	}

	/// <summary>
	/// 初期化.
	/// Load complete.
	/// </summary>
	public override void Initialize(bool isResume = false)
	{
		//	スキルラベルの生成.
		this.CreateSkillLabel();

		//演出ウエイト時間の設定.
		this.SetWaitTime();

		// レイヤー設定.
		this.LayerSwitch = true;

		// This sets IsStaticSkill, which the manager flag below and CreateEffect both read, so it
		// must come before them.
		this.SetTimeStop(true);
		this.SetColliderEnable(true);

		// 追撃でなければフィーバー待機を解除する.
		if (! this.IsReactSkill) {
			// Only non-counter skills clear the user's fever wait.
			this.SkillUser.IsWhileFeverWait = false;
		}

		// これを各スキルスクリプトでは持たない. 自分の親が持つ.
		DREnemyManager.Inst.IsUseStaticSkill = this.IsStaticSkill;

		// エフェクト生成.
		this.CreateEffect();
	}

	/// <summary>
	/// ヘルパー開始時に呼ぶ.
	/// </summary>
	public void CallHelperStart()
	{
		DREnemyManager.Inst.IsUseStaticSkill = true;
		this.IsStaticSkill = true;
		// Forces fever-mode time stop whatever the skill type, and sets the static flags directly.
		this.SetTimeStop(0.0f, DRConstant.EnemySkillTimeStopMode.Fever);

		// 見た目効果.
		this.CreateGrayFilter();

		this.SkillUser.IsIgnoreTimeScale = true;
		// Raises the user's whole transform, not only ModelTrans as in SetLayer(bool).
		this.SetLayer(this.SkillUser.MyTransform, true);
	}

	/// <summary>
	/// ヘルパー終了時に呼ぶ.
	/// </summary>
	public void CallHelperEnd()
	{
	}
}
