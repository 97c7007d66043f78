/*
 * Drives the title screen's tap-to-start: it loads ad banners, blinks the start icon, and on a tap
 * checks a server heartbeat before starting the pre-download step and pushing the resource
 * download scene. The heartbeat coroutine tries up to three server URLs, and the first one that
 * answers is written into the game, resource and master server settings. IsTapped gates the start
 * so that a repeat success does nothing until Reset clears it. IsTapTween switches Update from the
 * blink tween to the tap tweens.
 */
using UnityEngine;
using System.Collections;
using GARVONO;

public class DRBootTitleStartTap : MonoBehaviour
{
	public UISprite RefTapStartIconSprite;
	public TweenAlpha RefBlinkTweenAlpha;
	public TweenScale RefTapTweenScale;
	public TweenAlpha RefTapTweenAlpha;
	public DRMutualEventBanner RefMutualEventBanner;
	public GameObject LoginObject;

	private bool IsTapped;
	private DRPreResourceDownloadSceneCommunication PreCommunication;
	private DRGetAdvertisementNetworkCtrl adNetCtrl;
	private bool IsTapTween;

	private void OnStartScene()
	{
		IsTapped = false;
		RefMutualEventBanner.enabled = false;
		PreCommunication = null;

        adNetCtrl = (DRGetAdvertisementNetworkCtrl)DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetAdvertisement, true, true);
		DRNetworkEventDefault onSuccess = new DRNetworkEventDefault();
			
		// The banner component stays disabled until the advertisement request succeeds.
		onSuccess.OnSuccess = EnableAdvertisement;
			
		adNetCtrl.Init(onSuccess);

		// ディープリンクで起動した場合はバナータップよりゲームへ入場予定
		if (JALMEVIONotificationScript.PushSceneName != string.Empty)
		{
			// When a deep-link scene is pending, the start tap is fired at once through the
			// component on the tap collision object.
			JALMEVIONotificationScript.IsSetNextScene = true;
			GameObject tapCollisionObj =  GameObject.Find("01_Default/TapCollision");
			tapCollisionObj.GetComponent<DRBootTitleStartTap>().TapScreen();
		}

	}

	private void OnFinishScene()
	{
		if(adNetCtrl != null)
		{
			DRCommunicationManager.StopCommunication(adNetCtrl);
			adNetCtrl = null;
		}
	}

	private void EnableAdvertisement()
	{
		if(RefMutualEventBanner != null && DRTemporaryGameData.Advertisement.Banners.Count > 0)
		{
			RefMutualEventBanner.enabled = true;
		}
	}

	void Update()
	{
	    if (IsTapped == false)
	    {
            RefTapStartIconSprite.alpha = RefBlinkTweenAlpha.value;
	    }

	    // タップ時のTween処理
		if (IsTapTween == true)
		{
			RefTapStartIconSprite.alpha = RefTapTweenAlpha.value;
			RefTapStartIconSprite.SetDimensions(Mathf.RoundToInt(RefTapTweenScale.value.x), Mathf.RoundToInt(RefTapTweenScale.value.y));
		}
	}

	private void Reset()
	{
		IsTapped = false;
		RefTapTweenAlpha.ResetToBeginning();
		RefTapTweenScale.ResetToBeginning();

		RefBlinkTweenAlpha.ResetToBeginning();
		RefBlinkTweenAlpha.Play(true);
		RefTapStartIconSprite.enabled = true;
	}

	public void TapScreen()
	{
		GARVONOViewController jalmevioLogin = base.gameObject.GetComponent<GARVONOViewController>();
		jalmevioLogin.OnAutoLogin();

	}

	public void JALMEVIOTapScreen()
	{
		StartCoroutine(jalmevioHeartbeatCheck(SysGame.Config.SERVER[0]));
	}
	private readonly string JALMEVIO_HEART_BEAT_URL = "ops/heartbeat";
	private const int counter = 3;
	private int counting = 1;

	private IEnumerator jalmevioHeartbeatCheck(string url)
	{
		WWW www = new WWW(url + JALMEVIO_HEART_BEAT_URL);
		yield return www;

		if (www.error == null)
		{
			SysGame.Config.SERVER[0] = url; 
			SysGame.Config.RESOURCESERVER[0] = url; 
			SysGame.Config.MASTERSERVER[0] = url; 

			jalmevioHeartbeatCheckOK();
		}
		else
		{
			jalmevioHeartbeatCheckFailed(url);
		}
	}
	private void jalmevioHeartbeatCheckOK()
	{
		if (IsTapped == true)
		{
			return;
		}

		// The flag is set before any other work, so repeated heartbeat successes start the
		// download only once.
		IsTapped = true;

		RefBlinkTweenAlpha.enabled = false;
		RefTapTweenAlpha.ResetToBeginning();
		RefTapTweenAlpha.Play(true);
		RefTapTweenScale.ResetToBeginning();
		RefTapTweenScale.Play(true);
		IsTapTween = true;

		// ChangeScene is passed as the first callback. Reset, passed second, restores the blinking
		// icon and clears IsTapped so the tap can be tried again.
		PreCommunication = new DRPreResourceDownloadSceneCommunication(ChangeScene , Reset);
		PreCommunication.Init();

	}
	private void jalmevioHeartbeatCheckFailed(string oldURL)
	{
		counting++;
		string tempURL = string.Empty;
		// Each failure moves to the next server by swapping its digit in the URL. For example, a
		// URL with 1 that fails is retried with 2, and then with 3.
		if (counting == 2)
		{
			tempURL = oldURL.Replace("1" , counting.ToString());
			StartCoroutine(jalmevioHeartbeatCheck(tempURL));
		}
		else if (counting == 3)
		{
			tempURL = oldURL.Replace("2" , counting.ToString());
			StartCoroutine(jalmevioHeartbeatCheck(tempURL));
		}
		else
		{
			// After the third failure, the counter and the URL go back to the first server so the
			// next tap starts over, and an error pop-up is shown instead of another retry.
			counting = 1;
			tempURL = oldURL.Replace("3" , counting.ToString());
			SysGame.Config.SERVER[0] = tempURL; 
			SysGame.Config.RESOURCESERVER[0] = tempURL; 
			SysGame.Config.MASTERSERVER[0] = tempURL; 
			
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Failed to connect to Game Server\nPlease try again later.");
			return;
		}
	}
	public void ChangeScene()
	{
		
		PreCommunication = null;

		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

		DRSceneTransCtrl.Inst.PushScene(DRConstant.DRSceneName.ResourceDownloadScene, DRFadeManager.FadeType.DarkFade, true, true);
	}
}
