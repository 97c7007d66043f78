/*
 * Builds the User-Agent header value from the game name and version, the OS and device model Unity
 * reports, a fixed platform token and a fixed device tag.
 */
using UnityEngine;

/// <summary>
///  サーバへのHTTPリクエストで使用するユーザーエージェントの文字列を組み立てる
/// </summary>
public class UserAgent : ScriptableObject {
	
	// constructor
	public UserAgent ()
	{}
	
	/// <summary>
	///  ユーザーエージェントを生成する
	/// </summary>
	/// <returns>ユーザーエージェント文字列</returns>
	static public string GetUserAgent()
	{
		string appName = string.Empty;
		string appVersion = string.Empty;
		// Before SysGame exists, a new Preferences is initialised only to read the name and
		// version; after that, SysGame.Config supplies them.
		if(!SysGame.IsCreate)
		{
			Preferences preferences = new Preferences();
			preferences.Init();

			appName = preferences.GAME_NAME;
			appVersion = preferences.VERSION;
		}
		else
		{
			appName = SysGame.Config.GAME_NAME;
			appVersion = SysGame.Config.VERSION;
		}
			
		string osName = SystemInfo.operatingSystem;
		string deviceName = SystemInfo.deviceModel;
		string deviceId = "DB1";
		
		string infoNames = string.Empty;
		
		// PCでもエミュレータでもAndroidで返す
		infoNames = "Android";

		// For example, this gives "G/1.0 (Android; <os>; <model>; DB1)".
		string userAgentFormat = "{0}/{1} ({2}; {3}; {4}; {5})";
		return string.Format(userAgentFormat, appName, appVersion, infoNames, osName, deviceName, deviceId);
	}
}
