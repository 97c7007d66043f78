/*
 * Plays a random victory animation for an enemy once the player is beaten and schedules a randomly
 * delayed speed change; Update adds nothing to the base.
 */
using UnityEngine;

//--------------------------------------------
// プレイヤーを倒した.
//--------------------------------------------
public class DREnemyCmdPlayerKill : DREnemyCmdBase
{
#region SerializeField

#endregion SerializeField

#region Variable

#endregion Variable

#region Function

	// 初期化.
	public override void OnStartCmd( DRCharacterCtrlBase ctrl )
	{
		base.OnStartCmd( ctrl );

		// ティータイムアニメーションを再生しておく.
		int rand = UnityEngine.Random.Range( (int)DRConstant.AnimType.EnemyWinAccentL, (int)DRConstant.AnimType.EnemyWinAccentR + 1 );
		// The integer Random.Range excludes its maximum, hence the + 1. The pick covers every
		// AnimType value from EnemyWinAccentL through EnemyWinAccentR, so those entries must stay
		// contiguous.
		EnemyCtrl.AnimCtrl.PlayAnim( (DRConstant.AnimType)rand, true );

		// 一定秒数後に待機アニメーションの速度変更.
		EnemyCtrl.AnimCtrl.StartDelayAnimSpeed( UnityEngine.Random.Range( 0.0f, 2.0f ) );
	}

	//--------------------------------------------
	/*!
	 * @brief	Updateでの処理.
	 */
	//--------------------------------------------
	protected override void Update()
	{
		base.Update();
	}

#endregion Function
}
