/*
 * Runs an enemy escape skill: after two timed waits, the user is pushed an escape move command and
 * given an escape effect. Initialize makes the user its own only target, plays the animation and
 * sets a 0.5 second wait. Update runs only in the Active phase and finishes at once if the user
 * dies. After Take, a user waiting on helpers goes to state 2. There, once the user has moved to z
 * 10, it is held at 10, its escape command is swapped for a helper call, and the skill becomes
 * static. Otherwise SkillEndState waits until neither an escape nor a helper command is at the
 * head of the command list.
 */
using UnityEngine;
using System;

public class DREnemySkillEscape : DREnemySkillBase
{
	//-------------------------------------- cache & flag

	public							DRData.DRDataActiveSkillActionEnemyFlee	SkillFleeData		{ get; protected set; }

	/// <summary>
	/// Must be assigned before state 2 calls CallHelperStart on it.
	/// </summary>
	public							DREnemySkillStart						SkillStart			{ get; set; }
	/// <summary>
	/// The escape effect from CreateEffect. State 2 hides it after the user is pulled back.
	/// </summary>
	private GameObject												EscapeEffectObj		= null;


	private enum WaitType
	{
		InStartAnim			= 0,
		InReceiveEffect,
		SkillEnd,
	}

	//-------------------------------------- unity function

	void Update()
	{
		if ( IsOtherStaticSkill )
		{
			return;
		}

		if ( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active )
		{
			return;
		}

		// スキル実行者死亡チェック
		if ( IsDeadSkillUser )
		{
			Finish();
			return;
		}

		ActTime += DeltaTime;

		switch( State )
		{
			case 0:
			{
				if ( ActTime >= WaitTime )
				{
					SetWaitTime( WaitType.InReceiveEffect );

					ActTime	= 0.0f;
					// State 0 waits 0.5 seconds, then state 1 waits 1.0 seconds more before Take.
					State++;
				}
			}break;

			case 1:
			{
				if ( ActTime >= WaitTime )
				{
					Take();
				}
			}break;

			case 2:
			{
				// During an active-time pause, Update returns before the z check, so the pull-back
				// waits until the pause ends.
				if( DRPlayerManager.Inst.PauseActiveTime )
				{
					return;
				}

				// Fires once the escaping user reaches z 10. An inactive user removes only this
				// skill object, without calling Finish.
				if ( SkillUser.MyTransform.localPosition.z >= 10.0f )
				{
					// 逃げる判定で画面外へ出てないとき、再度画面内に出てきたら EnemySkillEscape は削除で逃げる演出は無し
					// アドバンスドバトルタワーの雑魚2体目以降
					if ( !SkillUser.gameObject.activeSelf )
					{
						Destroy(gameObject);
						return;
					}

					// 画面外に移動したらそのまま Z 位置を画面内に戻す
					Vector3 pos = SkillUser.MyTransform.localPosition;
					pos.z = 10.0f;
					SkillUser.MyTransform.localPosition = pos;

					// 実行中の逃げるコマンド強制終了
					SkillUser.PopCmd();

					// 逃げてきたとき、仲間呼び
					SkillUser.PushCmd(DRConstant.EnemyCmdType.CallHelper);
					SkillStart.CallHelperStart();

					// 静的スキル扱いとする為、スキルの重複発行を防止する
					IsStaticSkill = true;

					// 逃げるエフェクトの削除
					EscapeEffectObj.SetActive( false );

					State++;
				}
			}break;

			case 3:
			{
				// After the helper call starts, the skill waits until the user's z reaches 15
				// before finishing.
				if ( SkillUser.MyTransform.localPosition.z >= 15.0f )
				{
					Finish();
				}
			}break;

			case SkillEndState:
			{
				if ( ( SkillUser.RefCmdList == null ) || ( SkillUser.RefCmdList.Count == 0 ) )
				{
					// An empty or null command list means no escape or helper command is running,
					// so the skill finishes here.
					Finish();
					return;
				}

				// Peek looks at the head of the command list only, so the skill ends as soon as
				// something other than an escape or helper-call command sits on top.
				DRCharacterCmdBase cmd =  SkillUser.RefCmdList.Peek();

				// 逃げるコマンドもヘルパー呼出しコマンドも実行中でなければ終了
				if ( SkillUser.RefCmdList.Count <= 0
				  || (  ( cmd as DREnemyCmdEscape ) == null
				  && ( cmd as DREnemyCmdCallHelper ) == null ) )
				{
					Finish();
				}
			}break;
		}
	}

	//-------------------------------------- private function

	private void SelectTarget()
	{
		TargetList = new System.Collections.Generic.List<DRCharacterCtrlBase>();
		TargetList.Add( SkillUser );
	}

	private	void PlayAnimation()
	{
		DRConstant.AnimType type	= DRConstant.AnimType.Natual;
		DRData.ESkillMotion moType	= SkillFleeData.Motion;

		type		= DRConstant.AnimType.SkillActionSupport;	

		PlaySkillUserAnim( type , true , -1.0f );


		SysGame.Sound.PlayVoiceEnemy(
			"VO_Enm_Skill",
			SkillUser.RefModelObject,
			SkillUser.EnemyUnitData ,
			SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );
		SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
			DRConstant.FacialAnimType.Default,
			DRFacialAnimationCtrl.MostPriorityRank.Middle,
			SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length );
	}

	private void CreateEffect()
	{
		// create instance
		GameObject attributeGo = (GameObject)Resources.Load( "Effect/18_escape/eff_18_000_start_xx_01" );
		if ( attributeGo == null )
		{
			return;
		}

		EscapeEffectObj	= Create( DrawPlace.DrawUser3D , attributeGo , SkillUserTransform , Side.Enemy );
		EscapeEffectObj.AddComponent<DRTimeControlledEffect>().TimeGroup	= DRTime.Group.EnemyUnit;

		if ( IsStaticSkill )
		{
			SetLayer( EscapeEffectObj.transform , true );
		}
	}

	private void StartEscape()
	{
		// HPが残っている場合のみ逃げられる
		if(SkillUser.InstanceData.Hp <= 0)
		{
			return;
		}

		DREnemyCmdEscape cmd = (DREnemyCmdEscape)SkillUser.PushCmd(DRConstant.EnemyCmdType.Escape);
		// The command is given the current local position and the static flag. On the static path
		// the effect is also put on the front layer.
		cmd.DoMovePosition(5.0f, SkillUserTransform.localPosition, 16.0f, IsStaticSkill);

		CreateEffect();
	}

	protected override void Take()
	{
		SetWaitTime( WaitType.SkillEnd );

		StartEscape();
		ActTime		= 0.0f;

		// A user waiting on helpers goes to state 2 to watch its position. Any other user goes
		// straight to SkillEndState to wait for its commands to end.
		State		= SkillUser.IsWhileHelperWait ? State + 1 : SkillEndState;
	}

	private void SetWaitTime( WaitType type )
	{
		switch( type )
		{
			case WaitType.InStartAnim:
			{
				WaitTime = 0.5f;
			}break;

			case WaitType.InReceiveEffect:
			{
				// スキルエフェクト再生後の待機時間
				WaitTime = 1.0f;
			}break;

			case WaitType.SkillEnd:
			{
				WaitTime = 0.0f;
			}break;
		}
	}

	//-------------------------------------- protected & public function

	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill , DRCharacterCtrlBase user , bool isStatic )
	{
		base.Setting( skill , user , isStatic );

		SkillFleeData = skill as DRData.DRDataActiveSkillActionEnemyFlee;
	}

	public override void Initialize( bool isResume = false )
	{
		SelectTarget();

		PlayAnimation();

		SetWaitTime( WaitType.InStartAnim );
	}
}
