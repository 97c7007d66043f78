/*
 * Drives an HP bar that hangs just below an enemy on screen. SettingSlider sizes the frame, base
 * and fill sprites and places the bar under the target's screen position. RefreshHpSlider sets the
 * fill, starts a short display timer and turns on repositioning, so LateUpdate keeps the bar on
 * the moving enemy. Update counts that timer down on the enemy-unit clock and deactivates the
 * object when it runs out. The barrier calls set the value and position separately and do not
 * follow a target.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 敌人血条UI
/// </summary>
public class DREnemyHpSlider : MonoBehaviour 
{
	[SerializeField] UISlider			RefSlider = null;
	[SerializeField] UISprite			RefBackgroundFrameSprite = null;
	[SerializeField] UISprite			RefBackgroundBaseSprite = null;
	[SerializeField] UISprite			RefForegroundSprite = null;

	public bool AlwaysDisp { get; set; }
	public List<UIWidget> WidgetList { get; protected set; }

	float HpDisplayTimer = 0f;
	bool IsRepositioning = false;
	GameObject EnemyObj = null;

	//-----------------------------------
	// スタート
	//-----------------------------------
	void Awake()
	{
		// Holds the three sprites in the order frame, base, fill.
		WidgetList = new List<UIWidget>( 3 );
		WidgetList.Add( RefBackgroundFrameSprite );
		WidgetList.Add( RefBackgroundBaseSprite );
		WidgetList.Add( RefForegroundSprite );
	} // Awake()

	//-----------------------------------
	// 更新
	//-----------------------------------
	void Update() 
	{
		if( AlwaysDisp == false ) 
		{
			// The EnemyUnit delta time drives the countdown, so the bar only fades while that timer
			// advances; with AlwaysDisp set the timer holds its value.
			HpDisplayTimer -= DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ];
		} // if

		// Once the object is inactive, Unity stops calling Update and LateUpdate, so the bar stays
		// hidden until the object is activated again.
		if( HpDisplayTimer <= 0f ) 
		{
			HpDisplayTimer = 0f;
			IsRepositioning = false;
			gameObject.SetActive( false );
			return;
		} // if
	} // Update()

	/// <summary>遅延更新</summary>
	void LateUpdate() 
	{
		if( IsRepositioning == true ) 
		{
			RepositioningSlider();
		} // if
	} // LateUpdate()

	//--------------------------------------
	// 設定開始
	//--------------------------------------
	public void SettingSlider( GameObject target, Vector2 size ) 
	{
		// ターゲット設定
		EnemyObj = target;

		// 背景とゲージを設定
		RefBackgroundFrameSprite.width = (int)size.x;
		RefBackgroundFrameSprite.height = (int)size.y;
		RefBackgroundBaseSprite.width = (int)size.x;
		RefBackgroundBaseSprite.height = (int)size.y;
		// The fill is the frame minus 6 pixels wide and minus 7 high. For size (100, 20) the fill
		// becomes 94×13 and moves left by half its width, to x = -47. A size that leaves a
		// non-positive result is clamped to 0.01, which the int cast turns into 0.
		float width = RefBackgroundFrameSprite.width - 8f + ( 1 * 2 );
		width = ( 0f < width ) ? width : 0.01f;
		float height = RefBackgroundFrameSprite.height - 7f + ( 0 );
		height = ( 0f < height ) ? height : 0.01f;
		RefForegroundSprite.width = (int)width;
		RefForegroundSprite.height = (int)height;
		RefForegroundSprite.transform.localPosition = new Vector3( width * -0.5f, 0f, 0f );

		// HPバーの座標設定
		Vector3 pos = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, target != null ? target.transform.position : Vector3.zero );
		// Puts the bar 10 units below the projected enemy point.
		Vector3 setPosition = new Vector3( pos.x, pos.y - 10f, pos.z );
		gameObject.transform.localPosition = setPosition;
	} // SettingSlider()

	//--------------------------------------
	// ステータス更新
	//--------------------------------------
	public void RefreshHpSlider( float value ) 
	{
		IsRepositioning = true;

		// A positive value keeps the bar up for 1 unit of enemy time, and zero or less for 0.3.
		HpDisplayTimer = ( 0f < value ) ? 1f : 0.3f;
		RefSlider.value = value;
		// Repositions at once, so the bar does not sit at its old spot until the next LateUpdate.
		RepositioningSlider();
	} // RefreshHpSlider()

	/// <summary>バリア用のステータス更新</summary>
	public void RefreshBarrierHpSlider( float value )
	{
		// Does not set IsRepositioning; the bar is placed only through RepositioningBarrierSlider.
		HpDisplayTimer = ( 0f < value ) ? 1f : 0.3f;
		RefSlider.value = value;
	} // RefreshBarrierHpSlider()

	/// <summary>座標を再計算する</summary>
	public void RepositioningBarrierSlider( Vector3 pos )
	{
		Vector3 posScreen = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, pos );
		Vector3 setPosition = new Vector3( posScreen.x, posScreen.y - 10f, posScreen.z );
		gameObject.transform.localPosition = setPosition;
	} // RepositioningBarrierSlider()

	//--------------------------------------
	// 表示フレームを変更
	//--------------------------------------
	public void SetLayer( Transform parent, UIPanel outPanel, UIPanel inPanel ) 
	{
		DRBattleUtility.Inst.SetNGUIObjectLayer( gameObject, parent, outPanel, inPanel );
	} // SetLayer()

	/// <summary>座標を再計算する</summary>
	void RepositioningSlider() 
	{		
		// With no target set, the bar keeps its last position.
		if( EnemyObj == null ) 
		{
			return;
		} // if

		// HPバーの座標設定
		Vector3 pos = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, EnemyObj.transform.position );
		Vector3 setPosition = new Vector3( pos.x, pos.y - 10f, pos.z );
		gameObject.transform.localPosition = setPosition;
	} // RepositioningSlider()
} // DREnemyHpSlider
