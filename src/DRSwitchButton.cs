using System;
using UnityEngine;

/// <summary>
/// ON/OFFの切り替えボタン。クリックでアイコンを反対側へスライドさせ、スライドが終わると新しい状態を通知します
/// </summary>
public class DRSwitchButton : MonoBehaviour
{
	/// <summary>スライドするアイコンのTween（OFFが始点、ONが終点）</summary>
	public TweenPosition RefSwitchIconTween;

	/// <summary>ONかどうか</summary>
	public bool IsActive { get; private set; }

	/// <summary>スライド終了時に呼ぶ処理</summary>
	private Action<bool> OnFinishedSlide;

	/// <summary>
	/// 初期状態と通知先を設定します
	/// </summary>
	/// <param name="isActive">ONかどうか</param>
	/// <param name="onFinishedSlide">スライド終了時に新しい状態を受け取る処理</param>
	public void Initialize(bool isActive, Action<bool> onFinishedSlide)
	{
		this.IsActive = isActive;
		this.OnFinishedSlide = onFinishedSlide;
		if (this.RefSwitchIconTween != null)
		{
			// The icon is put straight at its side, without sliding.
			this.RefSwitchIconTween.tweenFactor = isActive ? 1f : 0f;
			this.RefSwitchIconTween.enabled = false;
		}
	}

	/// <summary>
	/// クリックで状態を切り替えます
	/// </summary>
	private void OnClick()
	{
		this.IsActive = !this.IsActive;
		if (this.RefSwitchIconTween == null)
		{
			this.FinishSlide();
			return;
		}
		EventDelegate.Set(this.RefSwitchIconTween.onFinished, this.FinishSlide);
		this.RefSwitchIconTween.Play(this.IsActive);
	}

	/// <summary>
	/// スライド終了
	/// </summary>
	private void FinishSlide()
	{
		if (this.OnFinishedSlide != null)
		{
			this.OnFinishedSlide(this.IsActive);
		}
	}
}
