/*
 * Shows the sprite for an element above an enemy and destroys itself once its longest tween would
 * have finished. Time counts down on the EnemyUnit clock only in the Active phase, and freezes
 * while a static skill or an active-time pause is in effect.
 */
using UnityEngine;

public class DREnemySkillElementIcon : MonoBehaviour 
{
	[SerializeField]
	private UISprite		RefSpriteObj = null;

	[SerializeField]
	private TweenScale		RefTweenScale = null;

	[SerializeField]
	private TweenAlpha		RefTweenAlpha = null;

	private float			tweenTime = 0.0f;

	private void Update()
	{
		// シャットダウン状態にならない静的スキルの場合は実行者がシャットダウン状態でもしない
		if ( DREnemyManager.Inst.IsUseStaticSkill )
		{
			return;
		}

		// バトルポーズ中は静止状態
		if ( DRPlayerManager.Inst.PauseActiveTime )
		{
			return;
		}

		// 演出中は静止状態
		if ( !DRPlayerManager.Inst.PauseActiveTime && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active )
		{
			// Outside the Active phase the countdown stops, but the destroy check below still
			// runs.
			tweenTime -= DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ];
		}
		
		if ( tweenTime <= 0.0f )
		{
			Destroy( gameObject );
		}
	}

	private void OnDestroy()
	{
	}

	public void Setting( DRCharacterCtrlBase user , DRData.EElement element )
	{
		// スプライト設定
		if ( RefSpriteObj != null )
		{
			RefSpriteObj.spriteName	= DRConstant.EnemyElementIconSpriteName[ (int)element - 1 ];
			NGUITools.SetActive( RefSpriteObj.gameObject , true );
		}

		// Tween
		if ( RefTweenScale != null && RefTweenAlpha != null )
		{
			float scaleTime = RefTweenScale.delay + RefTweenScale.duration;
			float alphaTime = RefTweenAlpha.delay + RefTweenAlpha.duration;
			// The lifetime is the longer tween's delay plus duration. For example, scale
			// 0.2+0.5=0.7 and alpha 0+1=1 give 1. If either tween is missing, tweenTime stays 0
			// and the icon goes on the first Update that passes the guards.
			tweenTime = ( scaleTime > alphaTime ) ? scaleTime : alphaTime;
		}
	}
}
