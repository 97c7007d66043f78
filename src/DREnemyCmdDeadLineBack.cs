/*
 * Pushes an enemy forward along its local Z by a set distance after it crosses the dead line,
 * easing out on a sine curve, then pops itself off the enemy's command stack. DoMovePosition must
 * be called to arm it; until then Update does nothing, and disabling the component disarms it
 * again.
 */
using UnityEngine;

//--------------------------------------------
// デッドラインを超えたあと戻る処理
//--------------------------------------------
public class DREnemyCmdDeadLineBack : DREnemyCmdBase
{
#region SerializeField

#endregion SerializeField

#region Variable

	// 戻るかどうか.
	public bool CanMovePosition { get; protected set; }

	// 戻る距離
	private float		SlideValue		{ get; set; }

	// 動いた時間
	private float		ActTime			{ get; set; }

	// 前に動いた距離
	private float		LastMove		{ get; set; }

	// 動いてるかどうか.
	private bool		IsMove			{ get; set; }

#endregion Variable

#region Function

	// 初期化.
	public override void OnStartCmd( DRCharacterCtrlBase ctrl )
	{
		base.OnStartCmd( ctrl );
	}

	//--------------------------------------------
	/*!
	 * @brief	Updateでの処理.
	 */
	//--------------------------------------------
	protected override void Update()
	{
		base.Update();

		if( !CanMovePosition ) { return; }

		// 動き
		Move();

		// 動きが終わったらコマンドを終了
		if( !IsMove )
		{
			EnemyCtrl.PopCmd();
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	終了処理.
	 */
	//--------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		CanMovePosition = false;
	}

	//--------------------------------------------
	/*!
	 * @brief	動作開始.
	 */
	//--------------------------------------------
	public void DoMovePosition( float slideValue )
	{
		SlideValue		= 0.0f;
		ActTime			= 0.0f;
		LastMove		= 0.0f;
		IsMove			= true;

		SlideValue = slideValue;
		CanMovePosition = true;
	}

	//--------------------------------------------
	/*!
	 * @brief	移動処理.
	 */
	//--------------------------------------------
	protected void Move()
	{
		// ActTime grows by 3 per second up to PI/2, so the slide lasts about 0.52 s. LastMove
		// always equals sin(ActTime) × SlideValue, and each frame only the difference is added.
		// With SlideValue 2 and ActTime at PI/6, the enemy has moved 1.0 in total.
		if( !IsMove ) { return; }

		// 動き時間. ×3 した数字分かかる.
		ActTime += 3.0f * Time.deltaTime;

		// これ以上は動かせない時間.
		if( ActTime >= ((Mathf.PI*90.0f) / 180.0f) )
		{
			// Clamping before the last step makes the final sine exactly 1, so the total move
			// equals SlideValue. It also ends the command on this frame.
			ActTime = ((Mathf.PI*90.0f) / 180.0f);
			IsMove = false;
		}

		// 動きに必要なデータの算出.
		// 正弦関数で動く.
		float val = Mathf.Sin(ActTime) * SlideValue - LastMove;

		// 前に動いた値を加算.
		LastMove += val;

		// 動いたことを反映させる.
		EnemyTrans.localPosition += Vector3.forward * val;
	}

#endregion Function
}
