/*
 * Plays the screen transition fades. StartFadeOut records the fade type, turns on the
 * input-blocking background collider, and starts the matching dark, white, circle or slide
 * animation; StartFadeIn later plays the reverse for the recorded type. IsFadePlaying stays true
 * until FinishedFadeIn runs, and IsFadeOutStarted stays true until FinishedFadeOut runs. The
 * circle fade is revealed by a dark fade-in, and the slide fade waits for the slide UI component
 * to report that all its items have moved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRFadeManager : MonoBehaviour
{

	[SerializeField]
	public GameObject RefBackgroundCollider = null;
	[SerializeField]
	public TweenAlpha RefDarkFadeTweenAlpha = null;
	[SerializeField]
	public TweenAlpha RefWhiteFadeTweenAlpha = null;
	[SerializeField]
	public DRCircleFadeCtrl RefCircleFadeObj = null;
	
    public enum FadeType
    {
        None,
        DarkFade,
        SlideFade,
        PageTurningFade,
        WhiteFade,
        CircleFade,
        DarkFadeLong,
        WhiteFadeLong,
    }

    /// <summary>
    /// Set by StartFadeOut and read by StartFadeIn, then reset to None when the fade-in finishes,
    /// so a fade-in reverses whichever effect the last fade-out used.
    /// </summary>
    public FadeType NowFadeType { get; protected set; }

    public bool IsFadePlaying { get; protected set; }

    /// <summary>
    /// Read through DRFadeUtility.CheckFadeOutStarted to learn when the covering animation has
    /// ended.
    /// </summary>
    public bool IsFadeOutStarted { get; protected set; }

    public DRUIMoveSceneStart SlideFadeUIData { get; protected set; }

    void Start()
    {
        IsFadePlaying = false;
    }

    public void StartFadeOut(FadeType type)
    {
        NowFadeType = type;
        SetEnableFadeCollision(true);
        IsFadePlaying = true;
        IsFadeOutStarted = true;

        switch (type)
        {
            // None completes the fade-out immediately and leaves only the collider active.
            case FadeType.None:
                FinishedFadeOut();
                break;
            case FadeType.DarkFade:
                StartDarkFadeOut(FinishedFadeOut);
                break;
            case FadeType.SlideFade:
                StartCoroutine(StartSlideFadeOut());
                break;
            case FadeType.PageTurningFade:
                //ページ捲り未実装
                break;
            case FadeType.WhiteFade:
                StartWhiteFadeOut(FinishedFadeOut);
                break;
            case FadeType.CircleFade:
                StartCircleFadeOut(FinishedFadeOut);
                break;
            case FadeType.DarkFadeLong:
                // The Long variants use 0.25 seconds instead of the default 0.2.
                StartDarkFadeOut(FinishedFadeOut, 0.25f);
                break;
            case FadeType.WhiteFadeLong:
                StartWhiteFadeOut(FinishedFadeOut, 0.25f);
                break;
            default:
                break;
        }
    }

    public void StartFadeIn()
    {
        switch (NowFadeType)
        {
            case FadeType.None:
                FinishedFadeIn();
                break;
            case FadeType.DarkFade:
                StartDarkFadeIn(FinishedFadeIn);
                break;
            case FadeType.SlideFade:
                StartSlideFadeIn();
                break;
            case FadeType.PageTurningFade:
                //ページ捲り未実装
                break;
            case FadeType.WhiteFade:
                StartWhiteFadeIn(FinishedFadeIn);
                break;
            case FadeType.CircleFade:
                StartCircleFadeIn(FinishedFadeIn);
                break;
            case FadeType.DarkFadeLong:
                StartDarkFadeIn(FinishedFadeIn, 0.25f);
                break;
            case FadeType.WhiteFadeLong:
                StartWhiteFadeIn(FinishedFadeIn, 0.25f);
                break;
            default:
                break;
        }
    }

    public void SetSlideFadeTargetData(DRUIMoveSceneStart moveUIData)
    {
        SlideFadeUIData = moveUIData;
    }

    public void SetEnableFadeCollision(bool enable)
    {
        RefBackgroundCollider.SetActive(enable);
    }

    void StartDarkFadeOut(EventDelegate.Callback callback, float alphaDuration = 0.2f)
    {
        // EventDelegate.Set replaces earlier finish callbacks, so the shared tween calls only the
        // latest fade's callback.
        EventDelegate.Set(RefDarkFadeTweenAlpha.onFinished, callback);
        RefDarkFadeTweenAlpha.duration = alphaDuration;
        RefDarkFadeTweenAlpha.from = 0.0f;
        RefDarkFadeTweenAlpha.to = 1.0f;

		// Resetting before Play restarts the tween from the new from value, even if it was
		// mid-animation or already finished.
		RefDarkFadeTweenAlpha.ResetToBeginning ();
		RefDarkFadeTweenAlpha.Play (true);
		RefDarkFadeTweenAlpha.enabled = true;
    }

    void StartDarkFadeIn(EventDelegate.Callback callback, float alphaDuration = 0.2f)
    {
        EventDelegate.Set(RefDarkFadeTweenAlpha.onFinished, callback);
        RefDarkFadeTweenAlpha.duration = alphaDuration;
        RefDarkFadeTweenAlpha.from = 1.0f;
        RefDarkFadeTweenAlpha.to = 0.0f;

		RefDarkFadeTweenAlpha.ResetToBeginning ();
		RefDarkFadeTweenAlpha.Play (true);
		RefDarkFadeTweenAlpha.enabled = true;
    }



	/// <summary>
	/// Tells the slide component to move its items out, then polls each frame until its finished
	/// count reaches its list count. callFinishedFadeOut is false when this runs alongside the
	/// circle fade, which reports completion through its own callback.
	/// </summary>
	IEnumerator StartSlideFadeOut(bool callFinishedFadeOut = true)
	{
		SlideFadeUIData.FinishScene ();
		
		// DRUIMoveSceneStart counts missing, inactive or tween-less items as finished at once, so
		// this loop can end even when some items do not animate.
		while (SlideFadeUIData.MoveFinishedUICount < SlideFadeUIData.GetMoveUIListNum())
		{
			yield return 0;
		}
		
		if(callFinishedFadeOut)FinishedFadeOut();
	}

    /// <summary>
    /// The slide fade has no reveal animation, so the fade-in finishes at once.
    /// </summary>
    void StartSlideFadeIn()
    {
        FinishedFadeIn();
    }

    void StartWhiteFadeOut(EventDelegate.Callback callback, float alphaDuration = 0.2f)
    {
        EventDelegate.Set(RefWhiteFadeTweenAlpha.onFinished, callback);
        RefWhiteFadeTweenAlpha.duration = alphaDuration;
        RefWhiteFadeTweenAlpha.from = 0.0f;
        RefWhiteFadeTweenAlpha.to = 1.0f;

		RefWhiteFadeTweenAlpha.ResetToBeginning ();
		RefWhiteFadeTweenAlpha.Play (true);
		RefWhiteFadeTweenAlpha.enabled = true;
    }

    void StartWhiteFadeIn(EventDelegate.Callback callback, float alphaDuration = 0.2f)
    {
        EventDelegate.Set(RefWhiteFadeTweenAlpha.onFinished, callback);
        RefWhiteFadeTweenAlpha.duration = alphaDuration;
        RefWhiteFadeTweenAlpha.from = 1.0f;
        RefWhiteFadeTweenAlpha.to = 0.0f;

		RefWhiteFadeTweenAlpha.ResetToBeginning ();
		RefWhiteFadeTweenAlpha.Play (true);
		RefWhiteFadeTweenAlpha.enabled = true;
    }

    void StartCircleFadeOut(EventDelegate.Callback callback)
    {
		// If a slide target was set, the slide-out runs at the same time as the circle.
		if (SlideFadeUIData != null) ///スライド同時実行
			StartCoroutine (StartSlideFadeOut (false));
		
		RefCircleFadeObj.gameObject.SetActive(true);
        // Local position the circle is centred on: x 0, y 12, z 0.
        UnityEngine.Vector3 centerPos = new UnityEngine.Vector3(0.0f,12.0f);
        RefCircleFadeObj.StartFade(this, callback, centerPos);
    }

    void StartCircleFadeIn(EventDelegate.Callback callback)
    {
        // The circle object is hidden at once, and the reveal is done by the dark tween running
        // from alpha 1 to 0.
        RefCircleFadeObj.gameObject.SetActive(false);
        StartDarkFadeIn(callback);
    }

    /// <summary>
    /// Clears the type and playing flag and removes the input-blocking collider, which ends the
    /// whole transition.
    /// </summary>
    void FinishedFadeIn()
    {
        NowFadeType = FadeType.None;
        IsFadePlaying = false;
        SetEnableFadeCollision(false);
    }

    void FinishedFadeOut()
    {
        IsFadeOutStarted = false;
    }
}
