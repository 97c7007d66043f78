/*
 * Runs a barrier skill whose only target is the enemy using it. Setting stores the barrier data,
 * and Initialize plays the support animation and voice and sets a 0.5 s wait. Update then adds
 * DeltaTime each frame and moves State from 0 to SkillEndState through Take. Take cancels the
 * skill items, creates one barrier unless the phase is Deadline or Continue, and waits 0.8 s
 * before Finish destroys the object. CheckSkillEnd can end the skill at any frame if the user dies
 * or the skill is cancelled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DREnemySkillBarrier : DREnemySkillBase {

	/// <summary>
	/// Null when Setting receives skill data of another type; CreateReceiveEffect then creates no
	/// barrier.
	/// </summary>
	public DRData.DRDataActiveSkillActionEnemyBarrier SkillBarrierData { get; protected set; }

	/// <summary>
	/// 時間経過管理用待ち時間タイプ
	/// </summary>
	enum WaitType
	{
		InStartAnim = 0,
		InReceiveEffect,
		SkillEnd,
	}
	
	void Update () {
		// When this skill is not static and another enemy's static skill is running, the whole
		// timeline freezes, because ActTime does not advance.
		if ( IsOtherStaticSkill )
		{
			return;
		}

		// スキルを終了しなければいけない状態か
		if ( CheckSkillEnd() )
		{
			Finish();
			return;
		}

		// DeltaTime is unscaled Time.deltaTime during a counter and enemy-group scaled time
		// otherwise.
		ActTime += DeltaTime;

		switch( State )
		{
		case 0:
			// 発動
			if( ActTime >= WaitTime ){
				Take();
			}
			break;
		// SkillEndState is 999, the value that Take and the base SkillEnd both assign.
		case SkillEndState:
			// 終了
			if( ActTime >= WaitTime ) {
				Finish();
			}
			break;
		}
	}

	/// <summary>
	/// ターゲット選定
	/// </summary>
	void SelectTarget()
	{
		//灯篭男の発動専用の結界なので、灯篭男しか対象者が取得できなくてOK
		TargetList = new List<DRCharacterCtrlBase>(1);
		// The list is rebuilt on every activation and always holds exactly one entry, the user.
		TargetList.Add(SkillUser);
	}

	// スキル用アニメーション再生
	void PlayAnimation()
	{
		DRConstant.AnimType animID = DRConstant.AnimType.SkillActionSupport;

		PlaySkillUserAnim( animID );

		SysGame.Sound.PlayVoiceEnemy( "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );
	}

	// リアクション用エフェクト生成
	void CreateReceiveEffect()
	{
		//結界専用のSE出す
		SysGame.Sound.PlaySE("SE_Btl_Enm_Barrier", SkillUser.RefModelObject);

		// After the first living target gets a barrier the method returns, so each activation
		// creates at most one barrier.
		for( int i=0; i<TargetList.Count; ++i )
		{
			if (TargetList[i] == null)
			{
				continue;
			}

			DREnemyCtrlBase target = TargetList[i] as DREnemyCtrlBase;
            
			if (target.IsDying)
			{
				continue;
			}

			if (SkillBarrierData != null)
			{
				//灯篭男はバリア展開主のスキルバリア生成処理をそのまま使用
				DREnemyBarrierManager.Inst.CreateBarrier(target,
					SkillBarrierData.BarrierRadius,
					SkillBarrierData.EffectiveTime,
					SkillBarrierData.GetBarrierLife( SkillUser.EnemyBattleInfo.Level ),
					SkillBarrierData.GetBarrierDefense( SkillUser.EnemyBattleInfo.Level ),
					SkillBarrierData.BarrierPositionType,
					SkillBarrierData.IsUnbreakable,
					SkillBarrierData.IsEndlessEffectiveTime,
					SkillBarrierData.EffectSize,
					SkillBarrierData.OffsetX,
					SkillBarrierData.OffsetY);
				return;
			}
		}
	}

	/// <summary>
	/// 発動
	/// </summary> 
	protected override void Take()
	{
		// ItemDropCancel clears UseSkill and turns off IsCanCancel, so the cleared UseSkill does
		// not make CheckSkillEnd cancel the skill on the next frame.
		ItemDropCancel();
		// In the Deadline and Continue phases no barrier is made, but the end wait and the state
		// change still happen.
		if( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue )
		{
			// ターゲット対象決め
			SelectTarget();

			// 効果発動
			CreateReceiveEffect();
		}

		// 待ち時間更新
		SetWaitTime( WaitType.SkillEnd );
		// Resetting ActTime starts the 0.8 s end wait from this frame. For example, a barrier
		// created 0.5 s after Initialize is followed by Finish about 1.3 s after Initialize.
		ActTime = 0.0f;

		// 通常処理へ
		State = SkillEndState;
	}

	/// <summary>
	/// 待ち時間セット
	/// </summary>
	/// <param name="type">Type.</param>
	void SetWaitTime( WaitType type )
	{
		switch( type )
		{
		case WaitType.InStartAnim:
			WaitTime = 0.5f;
			break;

		case WaitType.InReceiveEffect:
			WaitTime = 1.0f;
			break;

		case WaitType.SkillEnd:
			WaitTime = 0.8f;
			break;
		}
	}

	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic )
	{
		base.Setting( skill, user, isStatic );

		// The as-cast yields null rather than throwing when the skill is not barrier data.
		SkillBarrierData = skill as DRData.DRDataActiveSkillActionEnemyBarrier;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize( bool isResume = false )
	{
		// Initialize uses SkillUser, so Setting must be called first; isResume has no effect here.
		PlayAnimation();
		SetWaitTime( WaitType.InStartAnim );
	}
}
