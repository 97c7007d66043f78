/*
 * Wraps the Facebook SDK's static FB calls for init, login, logout, login state, permission
 * lookup, the feed dialog and Graph API posting. Most methods return early unless running on an
 * Android or iPhone player, but CheckPermission and FeedDialog have no such guard. Initialize is
 * meant to run first, because the other FB calls depend on FB.Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRFacebookUtility{

	public DRFacebookUtility(){}

	//
	// public memeber
	//

	/// <summary>
	/// Facebookの初期化
	/// </summary>
	public void Initialize(){

		// On other platforms, including the editor, FB.Init is never called, and the other guarded
		// methods also return early there.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer){ return; }

		// DRSNSUtility.Initialize builds a new instance on each scene start, so this check keeps
		// FB.Init from being called a second time.
		if (FB.IsInitialized){ return; }

		FB.Init( OnInitializeComplete );
	}

	/// <summary>
	/// Facebookのログイン
	/// </summary>
	public void Login( Facebook.FacebookDelegate callback ) {

		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) return;

		if (FB.IsLoggedIn){ return; }
		// If the user is already logged in, the method returns without calling callback, so
		// callers check IsLoggedIn first and only ask for login when needed.
		FB.Login("email,publish_actions", callback );
	}

	/// <summary>
	/// Facebookのログアウト
	/// </summary>
	public void Logout(){

		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer){ return; }
		if (!FB.IsLoggedIn){ return; }

		FB.Logout();
	}

	/// <summary>
	/// Facebookのログインできたかを返す
	/// </summary>
	public bool IsLoggedIn(){

		// Off-device this reports false, so callers take the login path, and Login then does
		// nothing either.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer){ return false; }

		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Facebookのpermissionsを取得する
	/// </summary>
	public void CheckPermission( Facebook.FacebookDelegate callback ){

		// There is no platform or login check here.
		FB.API( "me/permissions", Facebook.HttpMethod.GET, callback );
	}

	/// <summary>
	/// FacebookのFeedダイアログを開く
	/// </summary>
	public void FeedDialog( string message, Facebook.FacebookDelegate callback ){

		// There is no platform or login check here. The message is one positional argument among
		// fixed values, and the remaining arguments are empty or null.
		FB.Feed(string.Empty,
						"http://game.example",
						"Fairy Hero",
						string.Empty,
						message,
						string.Empty,
						string.Empty,
						string.Empty,
						string.Empty,
						string.Empty,
						null,
						callback);
	}

	/// <summary>
	/// Postメッセージを送る
	/// </summary>
	public void PostMessage( string message, Facebook.FacebookDelegate callback ){
		// In both early returns the callback is never invoked.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) return;
		if (!FB.IsLoggedIn) return;

		// The Graph API feed endpoint reads the post text from the "message" form field.
		Dictionary<string, string> formData = new Dictionary<string, string>(){{"message", message}};
		FB.API( "/me/feed", Facebook.HttpMethod.POST, callback, formData );
	}

	//
	// private member
	//

	/// <summary>
	/// FBの初期化完了時に呼ばれる
	/// </summary>
	void OnInitializeComplete(){}
}
