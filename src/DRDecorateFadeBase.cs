using UnityEngine;

/// <summary>
/// Alpha値を変更するアニメーションを再生させるエフェクト.
/// </summary>
public class DRDecorateFadeBase : DRDecorateSimpleUpdate
{
	protected TweenAlpha	TwAlpha;			// 対象のアニメーション再生する為スクリプト.
	protected bool			IsPlay;				// 再生状態のフラグ.
	
	public bool 			IsScalig;
	public bool				IsFadedCharacterFaceIcon;

	#region member
	
	/// <summary>
	/// This function is called when the script is first run prior to any of the Start functions.
	/// ゲーム開始時最初に実行される関数.
	/// </summary>
	protected virtual void Awake()
	{
		TwAlpha = GetComponent<TweenAlpha>();
		TwAlpha.ResetToBeginning();
		
		TwAlpha.enabled = false;
		
		// Adds two scale tweens: a 0.3-second opening from a flat height of 0.02, and a closing
		// tween that starts 0.5 seconds before the alpha tween's duration ends.
		if(IsScalig)
		{
			Vector3 startScale = transform.localScale;
			
			TweenScale scale = gameObject.AddComponent<TweenScale>();
			
			scale.from = new Vector3( startScale.x, 0.02f, startScale.z);
			scale.to = startScale;

			scale.duration = 0.3f;
			
			TweenScale scaleEnd = gameObject.AddComponent<TweenScale>();
			scaleEnd.from = startScale;
			scaleEnd.to = scale.from;
			
			scaleEnd.duration = scale.duration;
			// For example, with an alpha duration of 2, the closing tween starts at 1.5 seconds.
			scaleEnd.delay = scale.delay + TwAlpha.duration - 0.5f;
		}
	}
	
	/// <summary>
	/// エフェクトが再生された際の後半処理.
	/// </summary>
	protected override void LatterAction()
	{
		// 再生状態のときの処理.
		if(IsPlay)
		{
			// アニメーションが再生終了したら破棄する.
			if(!TwAlpha.enabled)
			{
				End();
			}
		}
		else
		{
			// Snaps to the 2D skill parent before fading in.
			transform.position = DRBattleUtility.Inst.RefSkill2DParentObj.transform.position;
			TwAlpha.Play(true);
			IsPlay = true;
		}
	}
	#endregion
}
