/*
 * Attaches a notification script on Start and relays an Android registration id to static
 * _OnSuccess subscribers; Instance adds the component on first use to a GameObject named
 * _OtherObjects, creating that object if absent.
 */
using UnityEngine;

public class PushController : MonoBehaviour {
	
	public delegate void OnSuccess(string token);
	public static event OnSuccess _OnSuccess = null;
	
	private static PushController _Instance = null;
	
	private AndroidJavaObject playerActivityContext;
	
	// 起動時に1回だけ呼ばれる
	void Start ()
	{
		this.gameObject.AddComponent<GARVONO.JALMEVIONotificationScript>();
	}
	
	public static PushController Instance
	{
		get {
			if(_Instance == null){
				GameObject go = GameObject.Find("_OtherObjects");
				if( go == null ){
					go = new GameObject("_OtherObjects");
				}
				
				_Instance = go.AddComponent<PushController>();
			}
			
			return _Instance;
		}
	}

	public void GetDeviceToken () {
		
	}
	
	public void RegisterAndroidDevice(string rID){
		if( _OnSuccess != null )
			_OnSuccess( rID );
	}
}
