/*
 * Puts an enemy in its idle state by playing the natural animation and scheduling a randomly
 * delayed animation-speed change; Update only defers to the base.
 */
using UnityEngine;

//--------------------------------------------
// 待機する.
//--------------------------------------------
public class DREnemyCmdIdle : DREnemyCmdBase
{
#region SerializeField

#endregion SerializeField

#region Variable

#endregion Variable

#region Function

	// 初期化.
	public override void OnStartCmd( DRCharacterCtrlBase ctrl )
	{
		// The delay passed to StartDelayAnimSpeed is random between 0 and 2, so idle enemies do
		// not change speed in step.
		base.OnStartCmd( ctrl );

		// ナチュラルアニメーション
		EnemyCtrl.AnimCtrl.PlayAnim( DRConstant.AnimType.Natual, true );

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
