/*
 * Drives a tutorial conversation window: it slides in from x 800 to x 0, moves vertically, slides
 * back out, fades text in and shows a next button. Text is staged by SetupNextTutorialData and
 * applied later by ChangeTutorialData. When the staged text is empty, the window slides out
 * instead. Every movement goes through WindowTween, which reconfigures the single shared
 * TweenPosition, so starting a new move replaces the one in progress.
 */
using UnityEngine;

public class DRTutorialConversationData : MonoBehaviour
{
	public UITexture RefFaceIconTexture;

	public UILabel RefConversationTextLabel;

	public TweenPosition RefWindowTweenPosition;
	public TweenAlpha RefConversationTextTweenAlpha;

	public UISprite RefWindowBackground;

    public GameObject RefNextButton;
    public BoxCollider2D RefNextButtonCollider;

    private string NextConversationText = string.Empty;

	void Start()
	{

		RefConversationTextLabel.text = string.Empty;
	}

    public void SetupNextTutorialData(DRTutorialData.TutorialConversationData data)
	{
        NextConversationText = data.ConversationText;
	}

    public void OpenConversationWindow(DRTutorialData.TutorialConversationData data, EventDelegate.Callback callback)
	{
        // The text starts fully transparent and becomes visible only when FadeInText plays the
        // alpha tween.
        RefConversationTextLabel.alpha = 0f;
		RefWindowTweenPosition.duration = 0.15f;

        // The window enters from x 800 to x 0 at the step's PosY and keeps its current z; opening
        // takes 0.15 seconds, closing 0.05 and moving 0.2.
        WindowTween(new Vector3(800f, data.PosY, 0), new Vector3(0f, data.PosY, gameObject.transform.localPosition.z), callback);
	}

    public void CloseConversationWindow(EventDelegate.Callback callback)
	{
		RefWindowTweenPosition.duration = 0.05f;
        WindowTween(gameObject.transform.localPosition, new Vector3(800f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z), callback);
	}

    public void MoveConversationWindow(float targetPosY, EventDelegate.Callback callback)
	{
		RefWindowTweenPosition.duration = 0.2f;
        WindowTween(gameObject.transform.localPosition, new Vector3(gameObject.transform.localPosition.x, targetPosY, gameObject.transform.localPosition.z), callback);
	}

    public void ChangeNaviIcon(DRTutorialData.TutorialConversationData data)
	{
        DRUtility.AsyncLoadAssetBundle(RefFaceIconTexture, data.Icon, null);
	}

    public void ChangeTutorialData(DRTutorialData.TutorialConversationData data)
	{
		// Only text staged earlier by SetupNextTutorialData is shown; the data argument itself is
		// not read here.
		FadeInText();

		RefConversationTextLabel.text = NextConversationText;


		if (string.IsNullOrEmpty (NextConversationText))
		{
			// Empty staged text slides the window off to x 800, and no callback is attached to
			// this move.
			WindowTween(gameObject.transform.localPosition, new Vector3(800f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z));
        }
    }

    public void EnableTouchIcon()
    {
        RefNextButton.SetActive(true);
        RefNextButtonCollider.enabled = true;
    }

    public void DisableTouchIcon()
    {
        RefNextButton.SetActive(false);
        RefNextButtonCollider.enabled = false;
    }

    public void FadeInText()
    {
		RefConversationTextTweenAlpha.ResetToBeginning ();
		RefConversationTextTweenAlpha.Play (true);
    }

    public void ClearText()
    {
        RefConversationTextLabel.text = string.Empty;
    }

    public bool IsEndFade()
    {
        // The alpha tween turns its component off when it finishes playing once, so a disabled
        // tween means the fade is over.
        return (!RefConversationTextTweenAlpha.enabled);
    }

    private void WindowTween(Vector3 fromPos, Vector3 toPos, EventDelegate.Callback callback = null)
    {
        RefWindowTweenPosition.method = UITweener.Method.EaseInOut;
        RefWindowTweenPosition.style = UITweener.Style.Once;
        RefWindowTweenPosition.from = fromPos;
        RefWindowTweenPosition.to = toPos;
        if(callback != null)
        {
            // Callbacks are added as one-shot, so each one fires on the next finish only and does
            // not pile up across later tweens.
            EventDelegate.Add(RefWindowTweenPosition.onFinished, callback, true);
        }
        RefWindowTweenPosition.ResetToBeginning();
        RefWindowTweenPosition.Play(true);
    }

}
