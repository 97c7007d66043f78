/*
 * Runs the enemy black curtain skill. Setting stores the curtain data. Initialize plays the
 * support animation, voice and facial animation, switches the coop members' animations when the
 * user is a coop parent, and sets a 0.8 s wait. After the wait, Take cancels the skill items,
 * plays a smoke effect at the user and asks the enemy manager to create the curtain on the field.
 * It then sets a zero wait, so Finish destroys this object on the next frame. The curtain itself
 * outlives this object.
 */
using UnityEngine;

/// <summary>
/// @file DREnemySkillBlackCurtain.cs
/// @brief エネミーのブラックカーテンスキル
/// @since 2014/09/11
/// </summary>


/// <summary>
/// エネミーのブラックカーテン用スキル
/// </summary>
public class DREnemySkillBlackCurtain : DREnemySkillBase
{
    
	//ブラックカーテンスキルのデータ
	public DRData.DRDataActiveSkillActionEnemyBlackCurtain SkillBlackCurtainData { get; protected set; }

	/// <summary>
	///  時間経過管理用待ち時間タイプ
	/// </summary>
	enum WaitType
	{
		/// <summary>
		/// Only InSkillEffect (0.8 s) and SkillEnd (0 s) are used, and each is used once.
		/// </summary>
		InSkillEffect = 0,      //スキル発動エフェクト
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

		// The timeline halts entirely while another enemy's static skill blocks this non-static
		// one.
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

	}

	// スキル用アニメーション再生
	void PlayAnimation()
	{	
		DRConstant.AnimType animID = DRConstant.AnimType.Natual;

		// The switch has only a default branch, so every Motion value ends up as
		// SkillActionSupport and the Natual initial value is always overwritten.
		switch( SkillBlackCurtainData.Motion )
		{
		default:
			animID = DRConstant.AnimType.SkillActionSupport;
			break;
		} 

        //スキル発動アニメーション
        PlaySkillUserAnim(animID);

        // The facial animation that follows lasts as long as the clip currently playing on the
        // user, which is normally the one just started.
        SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        //スキル発動者表情アニメーション変更
        SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Default, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length);
        // Only a coop parent switches the other coop members; the helper skips null, dying and the
        // user itself.
        if ( SkillUser.IsCoopParent )
		{
			//現時点で有効なメンバー全てにスキル中のアニメーションを変更する
			PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
		}
	}

	/// <summary>
	/// 発動エフェクト生成
	/// </summary>
	private void CreateSendEffect()
	{
		// When the pool returns no effect, no smoke and no SE are produced, but Take still creates
		// the curtain.
		DRRecycleEffect skillSendEffect = DRObjectRecycleManager.Inst.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.BlackCurtainBegin );
		if( skillSendEffect != null  )
		{
			// The nullable group lets the effect ignore the enemy time scale during a counter,
			// which matches the unscaled DeltaTime used then.
			DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;

			// カウンター中は時間グループを指定しない
            if ( SkillUser.IsUseCounterSkill )
            {
                timeGroup = null;
            }

			// The effect is parented to the shared shot effect transform but placed at the user's
			// current position.
			skillSendEffect.Setup( timeGroup, DRBattleUtility.Inst.RefShotEffectTrans, SkillUserTransform.position, Quaternion.identity );
            skillSendEffect.Play(false);
			SysGame.Sound.PlaySE( "SE_Btl_Skill_Smoke" , skillSendEffect.Effect );
		}
	}

	/// <summary>
	/// 発動
	/// </summary>
	protected override void Take()
	{
		// Runs before the curtain is created, and turns IsCanCancel off so the cleared UseSkill
		// cannot end the skill afterwards.
		ItemDropCancel();
		CreateSendEffect();

		//フィールドへ生成
		DREnemyManager.Inst.CreateBlackCurtainSkillEffect(SkillBlackCurtainData, SkillUser);

		// 待ち時間更新
		SetWaitTime( WaitType.SkillEnd );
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
		case WaitType.SkillEnd:
			WaitTime = 0.0f;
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
		// Take and PlayAnimation both read this field, so Setting must run before Initialize.
		SkillBlackCurtainData = skill as DRData.DRDataActiveSkillActionEnemyBlackCurtain;

	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(bool isResume = false)
	{

		//対象者選抜
		SelectTarget();

		//アニメーションの再生
		PlayAnimation();

		// The 0.8 s wait counts from ActTime at the moment Setting leaves it.
		SetWaitTime( WaitType.InSkillEffect );
	}
}
