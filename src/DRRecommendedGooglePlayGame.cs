using UnityEngine;
using System.Collections;

public class DRRecommendedGooglePlayGame : DRPopUpWindowBase
{
	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			ClosePopUpWindow();
			StopCoroutine("WaitForSignin");
		}
	}

	public void OnGooglePlayLoginButtonClick()
	{
#if UNITY_ANDROID
		if (DRGpgsUtility.Inst != null)
		{
			DRGpgsUtility.Inst.ShowSigninButton();
			StopCoroutine("WaitForSignin");
			StartCoroutine("WaitForSignin");
		}
#endif
	}

	/// <summary>
    /// GPGSからのサインイン完了まで
    /// </summary>
    IEnumerator WaitForSignin()
	{
		float timeOutCount = 20.0f;

		// 20秒でタイムアウトする為のカウント処理
		while( timeOutCount > 0.0f )
		{
			if( gpgsPlugin.isSignedIn() == true )
            {
				ClosePopUpWindow();
				yield break;
			}	
			
			timeOutCount -= Time.deltaTime;
			yield return null;
		}
		
		yield break;
	}
};
