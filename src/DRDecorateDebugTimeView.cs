/*
 * Shows an on-screen timer counting seconds since the effect was triggered. If a TimerTarget was
 * assigned and has since been destroyed, the timer ends.
 */
using UnityEngine;

/// <summary>
/// エフェクト.
/// </summary>
public class DRDecorateDebugTimeView : DRDecorateSimpleUpdate
{
	[SerializeField]
	private GameObject TimerTarget;						// 親がいたら設定してください.
	
	[SerializeField]									// 表示位置.
	private Vector2 TimerPosition = new Vector2(0f, 750f);
	[SerializeField]									// 表示色.
	private Color TimerColor = Color.white;
	
	private float DebugTimer;							// デバッグの表示タイマー.
	private bool IsUseTimerTarget;						// 親を持ってるかのフラグ.
	
	private bool IsFirstFrame = true;					// 初めのフレームかのフラグ.
	
	private bool IsUse;
	
	private void Awake()
	{
		// The flag records whether a target was assigned at start. This lets a later null be read
		// as the target having been destroyed.
		IsUseTimerTarget = TimerTarget == null ? false : true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 親を持ってるのに親が破棄されていたら終了処理を行う.
		if(IsUseTimerTarget && TimerTarget == null)
		{
			End();
		}
		
		// UpdateDecorate runs before the IsUse check, so in the frame LatterAction sets IsUse, the
		// first-frame branch below uses up that frame. Counting starts on the next one.
		UpdateDecorate();
		
		// 使用されていなかったら何もしない.
		if(!IsUse)
		{
			return;
		}
		
		// 初めのフレームは何もしない.
		if(IsFirstFrame)
		{
			IsFirstFrame = false;
			return;
		}
		
		DebugTimer += Time.deltaTime;
	}
	
	/// <summary>
	/// Updates the decorate.
	/// エフェクトが再生された際の後半処理.
	/// </summary>
	protected override void LatterAction()
	{
		if(IsUse)
		{
			return;	
		}
		
		IsUse = true;
	}
	
	/// <summary>
	/// OnGUI.
	/// </summary>
	void OnGUI()
	{
		GUI.color = TimerColor;
		// Positions and sizes are scaled from a 640x960 layout. On a 1280x1920 screen, (0, 750)
		// becomes (0, 1500) and the button becomes 200x80.
		Vector2 ratio = new Vector2 ((Screen.width / 640f), (Screen.height / 960f));
		
		// The time is shown with three decimals, for example 1.234.
		GUI.Button(new Rect(TimerPosition.x * ratio.x, TimerPosition.y * ratio.y, 100 * ratio.x, 40 * ratio.y), DebugTimer.ToString("f3"));
		GUI.color = Color.white;
	}
}
