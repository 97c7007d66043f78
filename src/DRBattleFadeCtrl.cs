using UnityEngine;

/// <summary>
/// バトルシーンにフェード効果を加える管理クラス
/// </summary>
public class DRBattleFadeCtrl : MonoBehaviour
{
	/// <summary>
	/// インスタンス
	/// </summary>
	public static DRBattleFadeCtrl Inst { get; protected set; }
	
	/// <summary>
	/// フェードに使うオブジェクト
	/// </summary>
	public GameObject FadeObj { get; protected set; }
	
	/// <summary>
	/// フェード効果開始
	/// </summary>
	/// <param name="fadeObj">フェードを付けるオブジェクト</param>
	/// <param name="delay">フェードにディレーを付ける数値</param>
	/// <param name="duration">フェードにかかる時間</param>
	/// <param name="fromValue">フェードを付け始める値</param>
	/// <param name="toValue">フェードを付け終える値</param>
	public void InitFade(GameObject fadeObj, float delay, float duration, float fromValue, float toValue)
	{
		// Only the most recent fade object is kept. SetFadeEvent and FadeStart both act on it, so
		// InitFade must run before either of them.
		FadeObj = fadeObj;
		var tweenAlpha = FadeObj.GetComponent<TweenAlpha>();
		tweenAlpha.delay = delay;
		tweenAlpha.duration = duration;
		tweenAlpha.from = fromValue;
		tweenAlpha.to = toValue;
	}

	/// <summary>
	/// フェードをつけた後に行うメソッド
	/// </summary>
	/// <param name="eventReceiver">フェードをつけた後に処理したいオブジェクト</param>
	/// <param name="callWhenFinished">フェードをつけた後に処理したいスクリプト内のメソッド名</param>
	public void SetFadeEvent(GameObject eventReceiver, string callWhenFinished)
	{
		var tweenAlpha = FadeObj.GetComponent<TweenAlpha>();
		tweenAlpha.eventReceiver = eventReceiver;
		// NGUI calls the named method on the receiver through SendMessage when the tween finishes,
		// so renaming that method breaks the callback without any error.
		tweenAlpha.callWhenFinished = callWhenFinished;
	}

	/// <summary>
	/// インスタンス化
	/// </summary>
	void Awake()
	{
		// The last instance to run Awake becomes Inst. Nothing clears it when that instance is
		// destroyed.
		Inst = this;
	}

	/// <summary>
	/// フェード開始を行うメソッド
	/// </summary>
	/// <param name="enabled">Trueで強制開始する</param>
	public void FadeStart(bool enabled)
	{
		var tweenAlpha = FadeObj.GetComponent<TweenAlpha>();
		tweenAlpha.enabled = enabled;
		// The tween is reset before Play, so the fade starts again from fromValue even after it
		// has run before.
		tweenAlpha.ResetToBeginning();
		tweenAlpha.Play(true);
	}
}
