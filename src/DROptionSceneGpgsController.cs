/*
 * Handles the option-screen achievement button. When signed in, it opens achievements straight
 * away; otherwise it starts sign-in and polls for up to 20 seconds of frame time, opening
 * achievements as soon as sign-in succeeds.
 */
using UnityEngine;
using System.Collections;

public class DROptionSceneGpgsController : MonoBehaviour
{
	void Awake()
	{
		this.gameObject.SetActive(true);
	}

	public void OnFinishScene()
	{
		StopCoroutine("WaitForSignin");
	}

	public void OnAchievementButtonClick()
	{
		DRGpgsModel gpgsModel = DRGpgsUtility.Inst.RefGpgsModel;
		
		if (gpgsModel.isSignedIn() == true)
		{
			gpgsModel.callBackShowAchievementButton();
		}
		else
		{
			gpgsModel.callBackShowSigninButton();
			
			StopCoroutine("WaitForSignin");
			StartCoroutine(WaitForSignin());
			
		}
	}

	private IEnumerator WaitForSignin()
	{
		float timeOutCount = 20.0f;
		
		while(timeOutCount > 0.0f)
		{
			// Checked once per frame; if 20 seconds pass without sign-in, the coroutine ends
			// without showing anything.
			if(gpgsPlugin.isSignedIn() == true)
			{
				DRGpgsUtility.Inst.RefGpgsModel.callBackShowAchievementButton();
				yield break;
			}
			
			timeOutCount -= Time.deltaTime;
			
			yield return null;
		}
		
		yield break;
	}
}
