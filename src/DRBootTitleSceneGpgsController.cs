/*
 * Keeps one title-screen button in step with the Google Play Games sign-in state: when signed in,
 * it reads as logout and signs out on click; otherwise it reads as login and signs in.
 * OnStartScene reads the current state, binds the button and enables the per-frame polling in
 * Update. OnFinishScene disables the polling again.
 */
using UnityEngine;

public class DRBootTitleSceneGpgsController : MonoBehaviour
{
	// ----- ref フィールド -----
	[SerializeField]
	private UIButton RefAuthenticationButton;
	[SerializeField]
    private UILabel RefAuthenticationButtonLabel;

	// ----- private フィールド -----
	private bool	  LastAuthenticationStatus; 
	private bool	  IsInitialized;

	// ----- public / internal メソッド -----
	public void ShowSignin()
	{
		// Clicks are ignored until OnStartScene has run, and again after OnFinishScene.
		if(IsInitialized == false) return;
		
		DRGpgsUtility.Inst.RefGpgsModel.callBackShowSigninButton();
	}

	public void ShowSignout()
	{
		if(IsInitialized == false) return;
		DRGpgsUtility.Inst.RefGpgsModel.callBackShowSignoutButton();
    }
	

	// ----- protected / private メソッド -----
	void Awake()
	{
		this.gameObject.SetActive(true);
	}

    void Update()
    {
    	if(IsInitialized == false) return;
    	
		bool currentAuthenticationStatus = (DRGpgsUtility.Inst.RefGpgsModel.isSignedIn());
		
		if(LastAuthenticationStatus != currentAuthenticationStatus)
		{
			LastAuthenticationStatus = currentAuthenticationStatus;
			InitializeButtonEvent(currentAuthenticationStatus); 
		}
    }

	void OnApplicationPause(bool isPause)
	{
		if(isPause == true)
		{
			// Runs whether or not the scene has started, so the button label and handler are
			// refreshed as the app goes to the background.
			InitializeButtonEvent(DRGpgsUtility.Inst.RefGpgsModel.isSignedIn());
		}
	}
    
    void OnStartScene()
	{
		LastAuthenticationStatus = DRGpgsUtility.Inst.RefGpgsModel.isSignedIn();
		InitializeButtonEvent(LastAuthenticationStatus);
		IsInitialized = true;
	}
	
	void OnFinishScene()
	{
		IsInitialized = false;
	}
	
	private void InitializeButtonEvent(bool isSignedIn)
    {
    	if(isSignedIn == true)
    	{
            // Set replaces any handler already on the button, so repeated rebinding never leaves
            // both sign-in and sign-out attached.
            EventDelegate.Set(RefAuthenticationButton.onClick, ShowSignout);
            RefAuthenticationButtonLabel.text = Localization.Get("Common_Logout");
    	}
    	else
    	{
            EventDelegate.Set(RefAuthenticationButton.onClick, ShowSignin);
            RefAuthenticationButtonLabel.text = Localization.Get("Common_Login");
    	}
    }    
}
