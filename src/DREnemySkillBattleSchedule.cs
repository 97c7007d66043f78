/*
 * Runs a skill that makes the enemy manager take its battle schedule. Initialize sets a 1.5 s wait
 * and plays the pooled start effect and SE on the user. In Update, State 0 plays the animation and
 * voice after 1.5 s and sets a 1.0 s wait. State 1 then calls Take, which calls TakeBattleSchedule
 * and sets a zero wait. Finish resets the user's special action flag and hides the skill icon
 * before destroying the object. No skill data is kept, and cancellation through UseSkill is not
 * checked.
 */
using UnityEngine;
using System;

public class DREnemySkillBattleSchedule : DREnemySkillBase
{
	/// <summary>
	///  時間経過管理用待ち時間タイプ
	/// </summary>
	enum WaitType
	{
		InStartAnim = 0,
		InReceiveEffect,
		SkillEnd,
	}

	void Update()
	{
		// 他の固定スキルが発動中は処理を見送り
		if ( IsOtherStaticSkill )
		{
			return;
		}

		// Only a missing or dying user ends this skill early; Finish skips the user-side calls
		// when SkillUser is null.
		if ( SkillUser == null || SkillUser.IsDying )
		{
			Finish();
			return;
		}

		ActTime += DeltaTime;

		switch ( State )
		{
			// 発動アニメーション、エフェクト
			case 0:
				if ( ActTime >= WaitTime )
				{
					PlayAnimation();
					SetWaitTime( WaitType.InReceiveEffect );
					ActTime = 0.0f;
					// Move on to State 1, whose 1.0 s wait is counted from this reset ActTime.
					State++;
				}
				break;

			// 情報を見るスキル発動
			case 1:
				if ( ActTime >= WaitTime )
				{
					Take();
				}
				break;
			// 終了
			case SkillEndState:
				if ( ActTime >= WaitTime )
				{
					Finish();
				}
				break;
		}

	}

	/// <summary>
	/// アニメーションの再生
	/// </summary>
	void PlayAnimation()
	{
		//スキル発動アニメーション
		DRConstant.AnimType animID = DRConstant.AnimType.SkillActionSupport;

        //スキル発動アニメーション
        PlaySkillUserAnim(animID);

        SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
	}

	/// <summary>
	/// パッシブスキル発動
	/// </summary>
	protected override void Take()
	{
		DREnemyManager.Inst.TakeBattleSchedule();

		// 待ち時間更新
		SetWaitTime( WaitType.SkillEnd );
		// With WaitTime set to 0, the next Update that gets past the two early returns calls
		// Finish, since ActTime is never negative.
		ActTime = 0.0f;

		// 通常処理へ
		State = SkillEndState;
	}

	/// <summary>
	/// スキル終了
	/// </summary>
	protected override void Finish()
	{
		// Both calls happen on every exit path while a user exists, whether the exit is a normal
		// end or a dying user.
		if ( SkillUser != null )
		{
			//敵の特殊行動フラグをオフにする
			SkillUser.ResetSpecialActionFlag();

			//スキルアイコンの非表示
			SkillUser.SkillIconAnim.PlayEndAnim(false);
		}
		base.Finish();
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
			WaitTime = 1.5f;
			break;

		case WaitType.InReceiveEffect:
			WaitTime = 1.0f;
			break;

		case WaitType.SkillEnd:
			WaitTime = 0f;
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
		// Null is passed as the skill data, so SkillData stays null and this class reads none of
		// it.
		base.Setting( null, user, isStatic );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize( bool isResume = false )
	{
		// 待ち時間更新
		SetWaitTime( WaitType.InStartAnim );

		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.SkillStartNormal );
		// The effect follows the user's transform and is rotated on X by 360 minus the constant
		// enemy rotation's X angle.
		effect.Setup( DRTime.Group.EnemyUnit , SkillUserTransform, SkillUserTransform.position , Quaternion.Euler( new Vector3( 360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f ) ) );
		effect.SetLayer((int)DRConstant.Layer.CW_EnemyUnit);
		// The particle start size is derived from the user's unit Size.
		effect.SetParticleStartSize( GetEffectSize( SkillUser.EnemyUnitData.Size ) );
		effect.Play(false);

		// The SE is attached to the effect object rather than to the user's model.
		SysGame.Sound.PlaySE( "SE_Btl_Skill_Invoke_Normal" , effect.Effect );

	}

}
