/*
 * Fetches and keeps the push notification device token. Instance attaches to a GameObject named
 * _OtherObjects, creating it if absent. Init must run first: it subscribes OnSuccess to
 * PushController._OnSuccess, loads the DeviceID saved in DRPlayerPrefs (or an empty string) and
 * starts CheckStartGet, which requests the token at once and then after every delay, without end.
 * OnSuccess saves the token and raises OnSuccessGetDeviceToken; OnFailed only raises
 * OnFailedGetDeviceToken.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class DRGetDeviceCtrl : MonoBehaviour 
{
	/// <summary>
	/// Seconds between token requests: 18000 s is five hours.
	/// </summary>
	private const float TRYGET_DELAY = 18000f;

	private PushController _pushCtrl;

	// お知らせトークン取得ディレゲート
	public System.Action OnSuccessGetDeviceToken;
	public System.Action OnFailedGetDeviceToken;

    private static DRGetDeviceCtrl _instance = null;

	private static string _nowDeviceID;

	public static DRGetDeviceCtrl Instance
	{
		get
		{
            if (_instance == null)
            {
                GameObject otherObject = GameObject.Find("_OtherObjects");
                if (otherObject == null) {
                    otherObject = new GameObject("_OtherObjects");
                }
                _instance = otherObject.AddComponent<DRGetDeviceCtrl>();
            }
			
			return _instance; 
		}
	}

	public static string NowDeviceID
	{
		get
		{
			return _nowDeviceID;
		}
	}

	public void Init()
	{
		_pushCtrl = PushController.Instance;

		PushController._OnSuccess += OnSuccess;

		if (DRPlayerPrefs.HasKey("DeviceID")) 
		{
			_nowDeviceID = DRPlayerPrefs.GetString("DeviceID");
		} 
		else 
		{
			_nowDeviceID = string.Empty;
		}

		StartCoroutine("CheckStartGet");
	}


	public void OnSuccess(string token)
	{
		_nowDeviceID = token;
		DRPlayerPrefs.SetString("DeviceID", _nowDeviceID);

		// 登録通知を送る
		if (null != OnSuccessGetDeviceToken) 
		{
			OnSuccessGetDeviceToken();	
		}
	}


	public void OnFailed(string error)
	{
		if (null != OnFailedGetDeviceToken) 
		{
			OnFailedGetDeviceToken();	
		}
	}

	private IEnumerator CheckStartGet()
	{
		while (true) 
		{
			_pushCtrl.GetDeviceToken();
			yield return new WaitForSeconds(TRYGET_DELAY);
		}
	}
}
