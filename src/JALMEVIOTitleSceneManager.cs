/*
 * Sets up the title screen from the SDK's account status. Guest accounts see the binding button.
 * New users get the login, Facebook and guest buttons in place of the tap-to-start UI, and every
 * other status gets tap-to-start. Unless the notification script has already set the next scene, a
 * coroutine taps the title for a pending push scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GARVONO;

public class JALMEVIOTitleSceneManager : MonoBehaviour {
	public GameObject TapStartTouchable;
	public GameObject TapStartUI;
	public GameObject LoginButton;
	public GameObject LoginWithFacebook;
	public GameObject LoginAsGuest;


	public GameObject BindingAccButton;


	void Start () {

		JALMEVIOCoreSDK sdk = GameObject.Find("GARVONO").GetComponent<JALMEVIOCoreSDK>();
		if (sdk.CurrentStatus == GARVONOStatus.GuestAccount) {
			BindingAccButton.SetActive (true);
		} else {
			BindingAccButton.SetActive (false);
		}

		if (sdk.CurrentStatus == GARVONOStatus.NewUser) {
            TapStartTouchable.SetActive (false);
            TapStartUI.SetActive (false);
			LoginButton.SetActive (true);
			LoginWithFacebook.SetActive (true);
			LoginAsGuest.SetActive (true);
		} else {
			TapStartTouchable.SetActive (true);
			TapStartUI.SetActive (true);
			LoginButton.SetActive (false);
			LoginWithFacebook.SetActive (false);
			LoginAsGuest.SetActive (false);
		}

        if (!JALMEVIONotificationScript.IsSetNextScene)
        {
            StartCoroutine(TapForPushSceneAfterDelay());
        }
	}

    /// <summary>
    /// Waits 0.5 seconds, then taps TapCollision only when a push scene name is pending, so the
    /// title advances without the player's tap.
    /// </summary>
    IEnumerator TapForPushSceneAfterDelay()
    {
        yield return new WaitForSeconds(0.5f);
        if (GARVONO.JALMEVIONotificationScript.PushSceneName != string.Empty) 
        {
            GameObject tapObj = GameObject.Find("01_Default/TapCollision");
            tapObj.GetComponent<DRBootTitleStartTap>().TapScreen();
        }
    }
}
