using UnityEngine;

/// <summary>
/// @file DREnemySkillBase.cs
/// @brief エネミースキルベース
/// @since 2014/09/11
/// </summary>

/// <summary>
/// エネミーのスキルベースクラス
/// </summary>
public abstract class DREnemySkillBase : DRSkillBase
{
	//スキル終了Stateの値
	protected const int SkillEndState = 999;

	//スキルを使用したキャラクター
	private DREnemyCtrlBase User;   // 使う側

	//固定スキルを使用した敵かどうか
	protected bool IsStaticSkill;   // 固定スキルか


	// 使用者
	protected DREnemyCtrlBase SkillUser {
		// Set only by Setting; null before Setting runs.
		get {
			return User;
		}
	}

	// 使用者の位置
	protected Transform SkillUserTransform {

		get {
			return SkillUser.MyTransform;
		}
	}

	//スキル発動者の死亡判定
	protected bool IsDeadSkillUser {
		get {
			if(SkillUser == null) {
				return true;
			}
			// A user with zero or negative HP counts as dead even before IsDying is set.
			if(SkillUser.InstanceData.Hp <= 0) {
				return true;
			}

			return false;
		}
	}

	//スキル中断可能か
	protected bool IsCanCancel { get; set; }

	//スキルがキャンセルされたかどうか
	protected bool IsCancelSkill {
		get {
			bool isRequestCancel = true;
			// True only when the user has no UseSkill and is not countering; ItemDropCancel also
			// clears UseSkill, so it is paired with IsCanCancel, which that call turns off.
			return SkillUser.UseSkill == null && ( IsCounter != isRequestCancel);
		}
	}

	// 使用している時間
	protected float DeltaTime
	{
		get
		{
			// カウンター中はTimeScaleに影響を受けない
			return IsCounter ? Time.deltaTime : DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		}
	}

	//他の敵が固定スキルを使用中か
	protected bool IsOtherStaticSkill {
		get {
			if ( !IsStaticSkill )
			{
				// A static skill never waits on others; a normal skill waits while any static
				// skill is in use.
				return DREnemyManager.Inst.IsUseStaticSkill;
			}
			return false;
		}
	}

	// カウンター中かどうか
	protected bool IsCounter
	{
		get { return SkillUser.IsUseCounterSkill; }
	}

	/// <summary>
	/// スキル発動者アニメーション再生.
	/// </summary>
	/// <param name="animType">Animation Type.</param>
	/// <param name="isFade">Is fade.</param>
	/// <param name="fadeTime">Fade time.</param>
	protected void PlaySkillUserAnim(DRConstant.AnimType animType, bool isFade = true, float fadeTime = -1.0f)
	{
		if ( IsDeadSkillUser )
		{
			return;
		}

		SkillUser.AnimCtrl.PlayHighPriorityAnim( animType, isFade, fadeTime );
	}

	/// <summary>
	/// 味方共闘協力者全キャラクターのアニメーションを変更する
	/// </summary>
	/// <param name="animType"></param>
	protected void PlayAllCoopMemberAnim( DRConstant.AnimType animType = DRConstant.AnimType.SkillStartEnemyCoop )
	{
		//現時点で有効なメンバー全てにスキル中のアニメーションを変更する
		for ( int i = 0; i < DREnemyManager.Inst.CoopMemberList.Count; ++i )
		{
			DREnemyCtrlBase coopMember = DREnemyManager.Inst.CoopMemberList[i];

			//共闘者がnull、スキル発動者が自分だった場合は処理をスルー
			if ( coopMember == null ||
				coopMember == SkillUser ||
				coopMember.IsDying )
			{
				continue;
			}

			coopMember.AnimCtrl.PlayHighPriorityAnim( animType, false );
		}
	}

	/// <summary>
	/// 味方共闘協力者全キャラクターの表情を変更する
	/// </summary>
	/// <param name="animType"></param>
	protected void PlayAllCoopMemberFacialAnim( DRConstant.FacialAnimType animType = DRConstant.FacialAnimType.Laugh, float stopTime = -1.0f )
	{
		//現時点で有効なメンバー全てにスキル中のアニメーションを変更する
		for ( int i = 0; i < DREnemyManager.Inst.CoopMemberList.Count; ++i )
		{
			DREnemyCtrlBase coopMember = DREnemyManager.Inst.CoopMemberList[i];

			//共闘者がnull、スキル発動者が自分だった場合は処理をスルー
			if ( coopMember == null ||
				coopMember == SkillUser ||
				coopMember.IsDying )
			{
				continue;
			}

			coopMember.FacialAnimCtrl.PlayHighPriorityAnim( animType, stopTime );
		}
	}

	/// <summary>
	/// スキルアイテムキャンセル
	/// </summary>
	protected void ItemDropCancel()
	{
		// カウンター中はスキルのキャンセルを無視
		if ( SkillUser.IsUseCounterSkill )
		{
			// During a counter nothing is cancelled, and IsCanCancel stays true.
			return;
		}

		//親の場合、自分以外の子のスキルアイテムも全て消す
		if (SkillUser.IsCoopParent == true)
		{
			// 参加していない雑魚にはnullチェック
			for ( int i = 0; i < DREnemyManager.Inst.CoopMemberList.Count; ++i )
			{
				if ( DREnemyManager.Inst.CoopMemberList[i] == null )
				{
					continue;
				}

				//発動者じゃなければキャンセル
				if ( DREnemyManager.Inst.CoopMemberList[ i ] == SkillUser )
				{
					continue;
				}
				                
				// Only the coop parent clears its members' skill icons and UseSkill; the user
				// itself is handled below.
				DREnemyManager.Inst.CoopMemberList[i].SkillIconAnim.PlayEndAnim(false);
				DREnemyManager.Inst.CoopMemberList[i].UseSkill = null;
			}
		}
			
		SkillUser.SkillIconAnim.PlayEndAnim(false);
		SkillUser.UseSkill = null;		// スキルキャンセル	
		// Turned off so that the cleared UseSkill is not later read as an outside cancel by
		// CheckSkillEnd.
		IsCanCancel = false;		//一度キャンセルしたら、中断可能フラグをオフ

		// 敵が移動可能かチェック
		DREnemyManager.Inst.CheckWaveMove( false );
	}

	/// <summary>
	/// スキルを終了しなければいけない状態か判定
	/// </summary>
	/// <returns><c>true</c>, if skill end was checked, <c>false</c> otherwise.</returns>
	protected bool CheckSkillEnd()
	{
		// スキル発動者が死亡した時はスキルを強制終了する
		if ( IsDeadSkillUser )
		{
			// The dead check comes first, so a dead user never gets its icon end animation from
			// here.
			SkillEnd( true );
			return true;
		}
		// キャンセルをチェック
		if ( IsCancelSkill && IsCanCancel )
		{
			SkillEnd( false );
			return true;
		}
		return false;
	}

	/// <summary>
	/// スキル終了
	/// </summary>
	/// <param name="isDead">If set to <c>true</c> is dead.</param>
	protected void SkillEnd( bool isDead )
	{
		// 1000s is larger than any WaitTime set by these skills, so the SkillEndState branch would
		// finish on its next check; callers also call Finish right away.
		ActTime = 1000.0f;
		State = SkillEndState;

		//死亡フラグがたってない場合(外部からスキルキャンセルが呼ばれているもの)はアイコンの処理をキャンセル
		if ( !isDead )
		{
			SkillUser.SkillIconAnim.PlayEndAnim( false );
		}
	}

	/// <summary>
	/// スキル情報設定.
	/// ※初期化処理とは別で、最初に設定必須の情報をセットする
	/// </summary>
	/// <param name="skill">Skill.</param>
	/// <param name="user">User.</param>
	public virtual void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user , bool isStatic = false )
	{
		SkillData = skill;
		// A hard cast: passing a user that is not a DREnemyCtrlBase throws here.
		User = (DREnemyCtrlBase)user;
		IsStaticSkill = isStatic;
		// Each skill starts cancellable until ItemDropCancel runs.
		IsCanCancel = true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Initialize( bool isResume = false )
	{
	}

	/// <summary>
	/// 使用開始
	/// </summary>
	protected virtual void Use()
	{
	}

	/// <summary>
	/// 発動処理.
	/// </summary>
	protected virtual void Take()
	{
	}

	/// <summary>
	/// スキル終了.
	/// </summary>
	protected virtual void Finish()
	{
		GameObject.Destroy(gameObject);
	}
}
