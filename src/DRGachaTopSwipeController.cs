/*
 * Filters swipe gestures into left and right swipe messages for the gacha top screen. OnStartScene
 * and OnFinishScene add and remove OnSwipe on Gesture.onSwipeE only once the tutorial is finished.
 * The paired message handlers clear canSwipe while a popup, tab move or button press is in
 * progress and set it again afterwards.
 */
using UnityEngine;
using DRData;

public class DRGachaTopSwipeController : DRUIMonoBehaviour
{
	//スワイプの可否
	bool canSwipe = true;
	
	void OnStartScene()
	{
		canSwipe = true;
		
		if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			Gesture.onSwipeE += OnSwipe;
		}
	}
	
	void OnFinishScene()
	{
		if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			Gesture.onSwipeE -= OnSwipe;
		}
	}
	
	private void OnStopSwipeCheck()
	{
		this.canSwipe = false;
	}
	
	private void OnStartSwipeCheck()
	{
		this.canSwipe = true;
	}
	
	private void OnOpenAnyPopup()
	{
		this.canSwipe = false;
	}
	
	private void OnCloseAnyPopup()
	{
		this.canSwipe = true;
	}
	
	private void OnStartTabMove()
	{
		this.canSwipe = false;
	}
	
	private void OnCompleteTabMove()
	{
		this.canSwipe = true;
	}
	
	private void OnSwipe(SwipeInfo sw)
	{
		Log("OnSwipe! canSwipe = " + this.canSwipe);
		
		if (!this.canSwipe)
		{
			return;
		}
		
		if (DRFadeUtility.CheckEnableFadeCollision() || DRFadeUtility.CheckFadeOutStarted())
		{
			return;
		}
		
		if (IsLeftSwipe(sw.angle))
		{
			BroadcastMessage(gameObject, DRGachaSceneConstants.LeftSwipeMessage);
			Log("Left Swipe!");
		}
		else if (IsRightSwipe(sw.angle))
		{
			BroadcastMessage(gameObject, DRGachaSceneConstants.RightSwipeMessage);
			Log("Right Swipe!");
		}
	}
	
	public bool IsSwiping
	{
		get
		{
			return !this.canSwipe;
		}
	}
	
	/// <summary>
	/// Angles are in degrees: 150 to 210 counts as left, and up to 30 or from 330 counts as right.
	/// So 180 is a left swipe, 10 is a right swipe, and 90 is neither, so nothing is sent.
	/// </summary>
	private static bool IsLeftSwipe(float angle)
	{
		return (angle >= 150.0f && angle <= 210f);
	}
	
	private static bool IsRightSwipe(float angle)
	{
		return (angle <= 30f || angle >= 330f);
	}
}
