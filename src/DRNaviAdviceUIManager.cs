/*
 * Shows an advice panel over the scene. StartAdviceUI fades a dark overlay up to alpha 0.74,
 * enables the collider, sets the label and slides the navi in from x = 800 to 0. The tweens report
 * completion by calling a method on this object by name, and that callback sets the state flags.
 * OnCloseAdviceUI accepts a close only after the slide-in has finished and while nothing is
 * moving. EndAdviceUI plays both tweens in reverse and disables the collider once the slide-out
 * ends.
 */
using UnityEngine;

public class DRNaviAdviceUIManager : MonoBehaviour {
	
	public BoxCollider RefBoxCollider;					// @Editor
	public TweenAlpha RefDarkFadeTweenAlpha;			// @Editor
	public TweenPosition RefNaviTweenPosition;			// @Editor
	
	public UILabel RefAdviceLabel;						// @Editor
	private bool IsFinishedStartMove;					// true：移動スタート完了
	private bool IsMoving;								// true：移動中
	
	public void StartAdviceUI( string adviceText )
	{
		this.DarkFadeTween(true);
		
		this.IsFinishedStartMove = false;
		this.IsMoving = false;
		
		this.RefBoxCollider.enabled = true;

		this.RefAdviceLabel.text = adviceText;
		
		this.NaviTween( true, "FinishedStartMove" );
	}
	
	public void OnCloseAdviceUI()
	{
		// A tap during the slide-in, or during any other movement, is dropped rather than starting
		// a reverse tween mid-flight.
		if( this.IsFinishedStartMove == false || this.IsMoving == true )
		{
			return;
		}

		this.EndAdviceUI();
	}
	
	public void EndAdviceUI()
	{
		this.DarkFadeTween(false);

		// IsMoving stays true after closing, since FinishedEndMove does not clear it, so further
		// close taps are ignored until StartAdviceUI.
		this.NaviTween( false, "FinishedEndMove" );
	}
	
	private void NaviTween( bool forward, string functionName )
	{
		this.IsMoving = true;
		this.RefNaviTweenPosition.from = forward ? new Vector3( 800f, 0f, 0f ) : new Vector3( 0f, 0f, 0f );
		this.RefNaviTweenPosition.to = forward ? new Vector3( 0f, 0f, 0f ) : new Vector3( 800f, 0f, 0f );
		this.RefNaviTweenPosition.eventReceiver = gameObject;
		// The tween invokes this method name on eventReceiver, so renaming FinishedStartMove or
		// FinishedEndMove breaks the flag updates without any compile error.
		this.RefNaviTweenPosition.callWhenFinished = functionName;
		
		// Rewinding first makes every play start from the from value assigned above, whatever
		// state the previous tween left it in.
		this.RefNaviTweenPosition.ResetToBeginning();
		this.RefNaviTweenPosition.enabled = true;
		this.RefNaviTweenPosition.Play( true );
	}
	
	private void DarkFadeTween( bool forward )
	{
		this.RefDarkFadeTweenAlpha.from = forward ? 0f : 0.74f;
		this.RefDarkFadeTweenAlpha.to = forward ? 0.74f : 0f;     
		
		this.RefDarkFadeTweenAlpha.ResetToBeginning();
		this.RefDarkFadeTweenAlpha.enabled = true;
		this.RefDarkFadeTweenAlpha.Play( true );
	}
	
	
	private void FinishedStartMove()
	{
		this.IsFinishedStartMove = true;
		this.IsMoving = false;
	}
	
	private void FinishedEndMove()
	{
		this.RefBoxCollider.enabled = false;
	}
}
