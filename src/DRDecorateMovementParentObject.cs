/*
 * Tweens the parent from its current local position to ToPosition over Duration, then removes the
 * tween and ends.
 */
using UnityEngine;

/// <summary>
/// エフェクトの親オブジェクトを移動させるエフェクト.
/// </summary>
public class DRDecorateMovementParentObject : DRDecorateSimpleUpdate
{
	public Vector3	ToPosition;		// 移動する座標がプレフォーム最終位置.
	public float	Duration;		// エフェクトが再生される秒数.
									// エフェクト終了によって最終位置に達していない可能性があります.
	
	private TweenPosition TweenTemp;// 親につけるTweenPosition.
	private bool IsStart;			// 再生したかのフラグ.
	
	private void _Init()
	{
		TweenTemp = transform.parent.gameObject.AddComponent<TweenPosition>();
		// The start point is read when the first trigger arrives, so the move begins from wherever
		// the parent is at that moment.
		TweenTemp.from = transform.parent.localPosition;
		TweenTemp.to = ToPosition;
		TweenTemp.duration = Duration;
		IsStart =true;
	}

	protected override void LatterAction ()
	{
		if(!IsStart)
		{
			_Init();
		}
		
		// The tween disables itself when it finishes. That state, or a missing tween, is the
		// signal to clean up.
		if(TweenTemp == null || !TweenTemp.enabled)
		{
			Destroy(TweenTemp);
			End();
		}
	}
}
