/*
 * Plays the scale tween forward when the scroll bar is pressed and in reverse when a drag on the
 * bar ends. The drag-end handler is attached only while this component is enabled.
 */
using UnityEngine;

public class DRScrollBarManager : MonoBehaviour {

	public UIScrollBar RefScrollBar;
	public TweenScale RefTweenScale;

	/// <summary>
    /// コンポーネントが有効になった時に呼ばれるメソッド
    /// </summary>
	private void OnEnable(){
		RefScrollBar.onDragFinished += OnScrollFinished;
	}

	/// <summary>
    /// コンポーネントが無効になった時に呼ばれるメソッド
    /// </summary>
	private void OnDisable(){
		// Unsubscribing here keeps a disabled object from reacting to bar drags.
		RefScrollBar.onDragFinished -= OnScrollFinished;
	}

	public void OnScrollBarPress(){
		RefTweenScale.Play(true);
	}

	private void OnScrollFinished(){
		RefTweenScale.Play(false);
	}
}
