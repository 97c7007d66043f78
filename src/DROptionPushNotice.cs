/*
 * Keeps an on/off pair of buttons visually exclusive. Selecting one sets its label to the button's
 * hover color and tweens the button to it, while the other button is set and tweened to its
 * disabled color. Start selects On.
 */
using UnityEngine;

/// <summary>
/// hoverに色をきめておき、内部でステータス管理して
/// *ボタンを押したら
/// *本文ラベル色を調整
/// * hover or Press のTweenColor
/// *もう片方を normal or disabled
/// </summary>
public class DROptionPushNotice : MonoBehaviour
{
	public GameObject RefPushNoticeOnButton;
	public GameObject RefPushNoticeOffButton;

	void Start()
	{
		OnClickOnButton();
	}

	public void OnClickOnButton()
	{
		UIButton off_btn = this.GetButton(RefPushNoticeOffButton);
		UIButton on_btn = this.GetButton(RefPushNoticeOnButton);
		// Does nothing unless both objects carry a UIButton. Each button also needs a child named
		// Label, because GetUILabel returns null without one.
		if(off_btn && on_btn)
		{
			this.GetUILabel(RefPushNoticeOnButton).color = on_btn.hover;
			TweenColor.Begin(on_btn.gameObject, on_btn.duration, on_btn.hover);

			this.GetUILabel(RefPushNoticeOffButton).color = off_btn.disabledColor;
			TweenColor.Begin(off_btn.gameObject, off_btn.duration, off_btn.disabledColor);
		}
	}

	public void OnClickOffButton()
	{
		UIButton off_btn = this.GetButton(RefPushNoticeOffButton);
		UIButton on_btn = this.GetButton(RefPushNoticeOnButton);
		if(off_btn && on_btn)
		{
			this.GetUILabel(RefPushNoticeOffButton).color = off_btn.hover;
			TweenColor.Begin(RefPushNoticeOffButton, off_btn.duration, off_btn.hover);

			this.GetUILabel(RefPushNoticeOnButton).color = on_btn.disabledColor;
			TweenColor.Begin(RefPushNoticeOnButton, on_btn.duration, on_btn.disabledColor);
		}
	}

	private UIButton GetButton(GameObject go)
	{
		return go.transform.GetComponent<UIButton>();
	}

	/// <summary>
	/// Looks only at a direct child named Label, not deeper descendants.
	/// </summary>
	private UILabel GetUILabel(GameObject go)
	{
		UILabel label = null;
		Transform t = go.transform.Find("Label");
		if(t)
		{
			label = t.GetComponent<UILabel>();	
		}
		return label;
	}
}
