/*
 * Front for the Google Play Games plugin. Button callbacks first check that Google Play Services
 * is available, then sign in, sign out or show achievements depending on the current sign-in
 * state, and show a localized error popup when a step cannot go ahead. The plugin is set up in
 * Awake and started in Start, and Update polls it for errors each frame.
 */
using UnityEngine;

public class DRGpgsModel : MonoBehaviour
{
	// ----- public / internal メソッド -----
	public void callBackShowSigninButton()
	{
		if(gpgsPlugin.isGooglePlayServicesAvailable() == true)
		{
		    if (isSignedIn() == false)
		    {
		        gpgsPlugin.signin();
		    }
		    else
		    {
		    	// Only sign-in reports an already-signed-in state; sign-out and achievements do
		    	// nothing when the state does not match.
		    	showAlreadySigninErrorPopup();
		    }
		}
		else
		{
			showNoGooglePlayServiceApplicationErrorPopup();
		}
	}

	public void callBackShowSignoutButton()
	{
		if(gpgsPlugin.isGooglePlayServicesAvailable() == true)
		{
		    if (isSignedIn() == true)
		    {
		        gpgsPlugin.signout();
		    }
		}
		else
		{
			showNoGooglePlayServiceApplicationErrorPopup();
		}
    }

	public void callBackShowAchievementButton()
	{
		if(gpgsPlugin.isGooglePlayServicesAvailable() == true)
		{
		    if (isSignedIn() == true)
		    {
				gpgsPlugin.showAchievement();
		    }
		}
		else
		{
			showNoGooglePlayServiceApplicationErrorPopup();
		}
    }
	
	public void callBackUnlockAchievement(DRConstant.GpgsAchievementId achievementId)
	{
		// Maps each achievement value to the plugin's string id; a value with no case unlocks
		// nothing.
		switch(achievementId)
		{
			case DRConstant.GpgsAchievementId.ClearBattleFirstTime:
				gpgsPlugin.unlockAchievement("ACHIEVEMENT_ID_CLEAR_BATTLE_FIRST_TIME");
				break;
			case DRConstant.GpgsAchievementId.UnitGrownFirstTime:
				gpgsPlugin.unlockAchievement("ACHIEVEMENT_ID_UNIT_GROWN_FIRST_TIME");
				break;
			case DRConstant.GpgsAchievementId.FerverFirstTime:
				gpgsPlugin.unlockAchievement("ACHIEVEMENT_ID_FEVER_FIRST_TIME");
				break;
			case DRConstant.GpgsAchievementId.EvolvedFirstTime:
				gpgsPlugin.unlockAchievement("ACHIEVEMENT_ID_EVOLVED_FIRST_TIME");
				break;
			case DRConstant.GpgsAchievementId.ClearTutorial:
				gpgsPlugin.unlockAchievement("ACHIEVEMENT_ID_CLEAR_TUTORIAL");		
				break;
		
		}  	
    }
    
    
	
    public bool isSignedIn()
    {
    	return gpgsPlugin.isSignedIn();
    }

	// ----- protected / private メソッド -----
	void Awake()
	{	
		gpgsPlugin.setup();
	}
	
	void Start()
	{
		gpgsPlugin.onStart();
	}
	void Update()
	{
		if( gpgsPlugin.isError() == true )
		{
			// The error is cleared before the popup opens, so one error produces one popup rather
			// than a new one each frame.
			gpgsPlugin.clearError();
			showCommunicationErrorPopup();
		}	
		
	}
	private void showCommunicationErrorPopup()
	{
		string message = Localization.Get("Gpgs_Error_ConnectionError");
		DRCommunicationPopUpUtility.Inst.CreateRetryErrorPopUp(message,onClickNoRetry,onClickRetry,onClosePopup);
	}

	private void showNoGooglePlayServiceApplicationErrorPopup()
	{
		string message = Localization.Get("Gpgs_Error_NoGooglePlayServiceApplication");
		DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(message);
	}

	private void showAlreadySigninErrorPopup()
	{
		string message = Localization.Get("Gpgs_Error_AlreadySignin");
		DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(message);
	}
	
	private void onClickNoRetry()
	{
	}
	/// <summary>
	/// Retry runs the full sign-in path again, including the availability and already-signed-in
	/// checks.
	/// </summary>
	private void onClickRetry()
	{
		callBackShowSigninButton();
	}
	private void onClosePopup()
	{
	}		
}
