/*
 * Toggles a pop-up showing the full text of a shot name, which is set from outside through
 * SetShotNameAllText. One button opens and closes it with a scale tween. IsTweenWindow blocks
 * clicks until the tween callback runs, and IsOpenWindow decides which direction plays.
 */
using UnityEngine;

public class DRUnitDetailShotAllTextWindow : MonoBehaviour
{
	[SerializeField]
	GameObject RefCloseButtonObj;
	[SerializeField]
	TweenScale RefWindowTweenScale;
	[SerializeField]
	UILabel RefWindowShotTextLabel;

	bool IsOpenWindow;
	bool IsTweenWindow;

	void OnStartScene()
	{
		IsOpenWindow = false;
		IsTweenWindow = false;

		RefWindowTweenScale.gameObject.SetActive(false);
		RefWindowTweenScale.ResetToBeginning();
		RefCloseButtonObj.SetActive(false);
	}

	public void OnShotWindowButtonClick()
	{
		if(IsTweenWindow)
		{
			return;
		}
       
        // Logged on each accepted click, opening or closing, but not on a click dropped during a
        // tween.
        JALMEVIOAnalytic.Log(JALMEVIOAnalytic.HERO_UNIT_DETAIL, "See All Button");

		if(IsOpenWindow)
		{
			IsTweenWindow = true;
			DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale, Vector3.one, Vector3.zero, this.gameObject, "OnFinishedWindowCloseTween");
			return;
		}

		if(!RefCloseButtonObj.activeSelf)
		{
			RefCloseButtonObj.SetActive(true);
		}

		if(!RefWindowTweenScale.gameObject.activeSelf)
		{
			RefWindowTweenScale.gameObject.SetActive(true);
		}

		IsOpenWindow = true;
		IsTweenWindow = true;
		DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale, Vector3.zero, Vector3.one, this.gameObject, "OnFinishedWindowOpenTween");
	}

	public void SetShotNameAllText(string shotName)
	{
		RefWindowShotTextLabel.text = shotName;
	}

    /// <summary>
    /// ウィンドウ オープン モーション後に実行
    /// </summary>
    private void OnFinishedWindowOpenTween()
    {
        IsTweenWindow = false;
    }

    /// <summary>
    /// ウィンドウ クローズ モーション後に実行
    /// </summary>
    private void OnFinishedWindowCloseTween()
    {
        IsTweenWindow = false;
        IsOpenWindow = false;
        RefCloseButtonObj.SetActive(false);
        RefWindowTweenScale.gameObject.SetActive(false);
    }
}
