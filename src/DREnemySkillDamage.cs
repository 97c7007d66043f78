/*
 * Runs an enemy attack skill against every player. Initialize collects the non-null player
 * controllers and plays the attack animation, voice and angry face; coop members switch animations
 * when the user is a coop parent. After 0.8 s, Take spawns hit and attribute effects on each
 * target, plus aura effects and a large camera shake for SpecialAttack. It then starts a small
 * shake, cancels the skill items and applies the damage. The end wait is 0 s for a static skill
 * and 0.8 s otherwise, after which Finish destroys the object. Update advances the camera shake on
 * every frame, including during the end wait.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// @file DREnemySkillDamage.cs
/// @brief 敵ダメージスキル
/// @since 2014/09/16
/// </summary>

/// <summary>
/// エネミーのダメージスキル
/// </summary>
public class DREnemySkillDamage : DREnemySkillBase
{
	//敵のダメージスキルのデータ
	public DRData.DRDataActiveSkillActionEnemyDamage SkillDamageData { get; protected set; }

    //ダメージ値
    private int DamageValue = 0;
    
	/// <summary>
	///  時間経過管理用待ち時間タイプ
	/// </summary>
	enum WaitType
	{
		InSkillEffect = 0,      //スキル発動エフェクト
		InDamageEffect,         //ダメージ発生時エフェクト
		SkillEnd,
	}

	void Update () {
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

		// Runs before the state switch on every frame, so the shake started in Take keeps
		// animating through the end wait.
		UpdateCameraShake();
		ActTime += DeltaTime;

		switch( State )
		{
			// 発動アニメーション、エフェクト
		case 0:
			if( ActTime >= WaitTime ){
				Take();
			}
			break;
			// 終了
		case SkillEndState:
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
		//プレイヤーに何らかの変化を与える効果ならプレイヤー選抜
		TargetList = new List<DRCharacterCtrlBase>();		

		// Null slots are skipped; if every slot is null the list is empty, and no per-target
		// effects are made, though Damage still runs.
		for( int i=0; i<DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i ){

			if ( DRPlayerManager.Inst.RefPlayerCtrls[i] == null )
			{
				continue;
			}

			TargetList.Add( DRPlayerManager.Inst.RefPlayerCtrls[i] );
		}
	}

	// スキル用アニメーション再生
	void PlayAnimation()
	{
		DRConstant.AnimType animID = DRConstant.AnimType.Natual;

		// Only a default branch exists, so every Motion value maps to SkillActionAttack.
		switch( SkillDamageData.Motion )
		{
            default:
			    animID = DRConstant.AnimType.SkillActionAttack;
			    break;
		} 

        //スキル発動アニメーション
        PlaySkillUserAnim(animID);

        SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        //スキル発動者表情アニメーション変更
        SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Angry, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length);
        // The helper skips null, dying and the user itself among the coop members.
        if ( SkillUser.IsCoopParent )
		{
			//現時点で有効なメンバー全てにスキル中のアニメーションを変更する
			PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
		}
	}

	/// <summary>
	/// スキルエフェクトの生成
	/// プレイヤーキャラクター周辺のエフェクトの生成
	/// </summary>
	/// <returns></returns>
	private void CreateSkillEffect()
	{
		// The prefab path is derived from EffectID and loaded through Resources.
		string effectFilePath = GetDamageEffectFilePath( SkillDamageData.EffectID );

		GameObject prefabEffect = (GameObject)Resources.Load( effectFilePath );

		// A missing prefab also skips the SpecialAttack aura and camera shake below, since they
		// come after this return.
		if( prefabEffect == null ){
			return;
		}

		int damageLayer = (int)DRConstant.Layer.CW_EnemyDamage;

		//効果発動者を全員生成
		for( int i=0; i<TargetList.Count; ++i ){
			// Every target comes from RefPlayerCtrls, so the cast to DRPlayerCtrl holds; each
			// effect is created under that player's object transform.
			GameObject effectObject = Create( DRSkillBase.DrawPlace.Draw3D , prefabEffect, ((DRPlayerCtrl)TargetList[i]).PlayerObjTrans, DRSkillBase.Side.Player );
			if ( effectObject != null )
			{
				GameObject.Destroy( effectObject, 3.0f );
			}

			// Like the attribute loop below, a null effectObject is skipped.
			if ( effectObject == null )
			{
				continue;
			}
			// Every child particle object is moved to the enemy damage layer.
			ParticleSystem[] particle = effectObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem singleParticle in particle) {
				singleParticle.gameObject.layer = damageLayer;
			}
		}

		// 大エフェクト生成
		if ( SkillDamageData.Type == DRData.EEnemySkillType.SpecialAttack )
		{
			// Only SpecialAttack skills add the two ground auras at the user's position and the
			// large shake.
			DRObjectRecycleManager recycleMgr = DRObjectRecycleManager.Inst;

			// 地面に生成。
			DRRecycleEffect effect = recycleMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttack);
			// A null time group leaves these auras untied to the enemy time scale.
			effect.Setup(null, SkillUser.MyTransform, SkillUser.MyTransform.position);

			//エネミースキルなので、レイヤーをドラゴン側にする
			effect.SetLayer(damageLayer);
			effect.Play(false);

			// 大エフェクト生成(カラー付き)
			effect = recycleMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttackColor);
			effect.Setup(null, SkillUser.MyTransform, SkillUser.MyTransform.position);

			//エネミースキルなので、レイヤーをドラゴン側にする
			effect.SetLayer(damageLayer);
			effect.Play(false);

			// The element is converted to an attribute and then to a color, which tints only the
			// second aura's particles.
			Color color = DRUtility.AttributeToColor(DRUtility.IntToAttribute((int)SkillDamageData.Element));
			ParticleSystem[] particles = effect.ParticleSystems;
			for (int i = 0; i < particles.Length;++i)
			{
				particles[i].startColor = color;
			}

			// The L shake clip is played on every 3D camera.
			AnimationClip shakeAnimation = recycleMgr.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.L);
			DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D , shakeAnimation );
		}
	}


	private void CreateAttributeEffect()
	{
		string attributeEffectPath = GetAttributeEffectFilePath(SkillDamageData.EffectID);

		GameObject attributeEffect = (GameObject)Resources.Load(attributeEffectPath);

		// A missing attribute prefab also skips the attack SE and the critical SE further down.
		if (attributeEffect == null)
		{
			return;
		}

		// EffectID 0 uses level L; any other ID uses its hundreds digit through integer division,
		// so 205 gives (DamageEffectLevel)2.
		float particleScale =  DRUtility.GetDamageAttributeEffectSize((SkillDamageData.EffectID == 0 ? DRConstant.DamageEffectLevel.L : (DRConstant.DamageEffectLevel)(SkillDamageData.EffectID / 100)));

		int damageLayer = (int)DRConstant.Layer.CW_EnemyDamage;

		//効果発動者を全員生成
		for (int i = 0; i < TargetList.Count; ++i)
		{

			GameObject attributeObject = Create(DRSkillBase.DrawPlace.Draw3D, attributeEffect, ((DRPlayerCtrl)TargetList[i]).PlayerObjTrans, DRSkillBase.Side.Player);
			if (attributeObject != null)
			{
				GameObject.Destroy(attributeObject, 3.0f);
			}
			if ( attributeObject != null )
			{
				ParticleSystem[] particle = attributeObject.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem singleParticle in particle)
				{
					// Each particle's start size is multiplied by the level scale and its layer is
					// set to enemy damage.
					singleParticle.startSize = singleParticle.startSize * particleScale;
					singleParticle.gameObject.layer = damageLayer;
				}

				GameObject.Destroy( attributeObject, 3.0f );
			}
		}

		// 攻撃SE
		SysGame.Sound.PlaySE( "SE_Btl_Skill_Atk",  SkillUser.RefModelObject );

        //スペシャルスキル専用SE（必要な時以外は再生しない）
        if ( SkillDamageData.Type == DRData.EEnemySkillType.SpecialAttack )
		{
			// This SE is added only for SpecialAttack and is played without a source object.
			SysGame.Sound.PlaySE( "SE_Btl_Enm_Skill_Atk_Critical", null );
		}
	}

    /// <summary>
    /// ダメージ
    /// </summary>
    /// <param name="damage">ダメージ</param>
    private void Damage(int damage = 0)
	{
        // 協力スキルかどうか
        DamageValue = SkillUser.IsCoopParent ? DRDamageUtility.EnemyCoopSkillDamage(DREnemyManager.Inst.GetNowCoopMemberCount(), SkillDamageData, SkillUser.EnemyBattleInfo) : DRDamageUtility.EnemySkillDamage(SkillDamageData, SkillUser.EnemyBattleInfo);
        // A coop parent uses the coop formula with the current coop member count; otherwise the
        // solo formula is used. When TakeDamage returns true, the wave ID, the byShot reason and
        // the user's MyNumber are logged; otherwise the targets play the hit animation.
        if (DRPlayerManager.Inst.TakeDamage(SkillUser, DamageValue, true ,DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage) ) {

            // ログのために確定情報を保存。
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byShot);
            DRTemporaryGameData.DRActionLogData.SetKilledEnemy(DRPhaseManager.Inst.NowWaveData.ID, SkillUser.MyNumber);
		}else{

			//被ダメージのアニメーション表示
			PlaySkillTargetAnim( DRConstant.AnimType.SkillInfluenceDamage, true );
		}

		// ダメージSE
		string seID = GetSkillHitSE( SkillDamageData.EffectID );
		// The hit SE is chosen from the same EffectID and played without a source object.
		SysGame.Sound.PlaySE(seID, null);
	}

	/// <summary>
	/// 発動
	/// </summary>
	protected override void Take()
	{
		//既にダメージを受けて死亡して死亡中(経験値が入った状態)ならば処理を行わない
		if( !SkillUser.IsDying )
		{
			// スキルエフェクト生成
			CreateSkillEffect();

			// 属性エフェクトの表示
			CreateAttributeEffect();

			// カメラシェイク
            DRSkillBase.CameraShakeType type = DRSkillBase.CameraShakeType.S;
			// A small shake of 0.3, which UpdateCameraShake then advances each frame.
			StartCameraShake(type, 0.3f);

			// ダメージ

			ItemDropCancel();//スキルアイテムキャンセル

			// Damage runs after ItemDropCancel has already cleared the user's UseSkill.
			Damage();

			// When the user is dying this is skipped, so WaitTime keeps its 0.8 s from Initialize
			// before Finish.
			SetWaitTime( WaitType.SkillEnd );
		}
		// The reset and state change happen whether or not the attack ran.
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
		case WaitType.InSkillEffect:
			WaitTime = 0.8f;
			break;

		case WaitType.InDamageEffect:
			WaitTime = 0.5f;
			break;

		case WaitType.SkillEnd:
			// A static skill ends on the next Update; any other skill holds for 0.8 s.
			WaitTime = IsStaticSkill ? 0.0f : 0.8f;
			break;

		}
	}

	/// <summary>
	/// スキル情報設定.
	/// ※初期化処理とは別で、最初に設定必須の情報をセットする
	/// </summary>
	/// <param name="skill">Skill.</param>
	/// <param name="user">User.</param>
	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic )
	{
		base.Setting( skill, user, isStatic );
		// PlayAnimation, Take and Damage all read this field, so Setting must come before
		// Initialize.
		SkillDamageData = skill as DRData.DRDataActiveSkillActionEnemyDamage;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(bool isResume = false)
	{

		//ダメージ対象者選抜
		SelectTarget();

		//アニメーションの再生
		PlayAnimation();

		// The 0.8 s wait precedes Take.
		SetWaitTime( WaitType.InSkillEffect );
	}
}
