/*
 * A lazily created singleton that screens use for SNS operations. Facebook calls go through a
 * DRFacebookUtility helper that exists only after Initialize. Twitter posting opens a web intent,
 * and Twitter error text is mapped to localization keys. The selected SNS type is a static
 * property, so it outlives Dispose, which only drops the instance reference. The next Inst access
 * then builds a fresh object whose helper is null until Initialize runs again.
 */
using UnityEngine;
using System;

public class DRSNSUtility : IDisposable {

	//FacebookUtility
	private DRFacebookUtility FacebookUtility;

	//
	//property
	//
	public static SelectSNSType SelectSNSTypeID { get; private set; }			// 選択されている投稿先SNSIDプロパティ
	/// <summary>
	/// DRSNSPostManager switches on these four values, so adding a member also needs a case there.
	/// </summary>
	public enum SelectSNSType: int{
		Facebook = 0,
		Twitter  = 1,
		Line     = 2,
		Kakao    = 3,
	}

	//シングルトン
	private static DRSNSUtility instance;
	public static DRSNSUtility Inst {
		get {
				// The first access, and any access after Dispose, creates a new instance.
				return instance ?? (instance = new DRSNSUtility ());
		}
	}
	/// <summary>
	/// Lets callers test for an instance without creating one through Inst.
	/// </summary>
	public static bool IsExist { get { return instance != null; } }


	//
	//public memeber
	//

	/// <summary>
	/// プライベートコンストラクタ
	/// </summary>
	private DRSNSUtility(){}

	/// <summary>
	/// プライベートコンストラクタ
	/// </summary>
	private DRSNSUtility(DRSNSUtility other){}

	/// <summary>
	/// Facebook/Twitterの初期化
	/// </summary>
	public void Initialize(){
		// Each call replaces the helper with a new one. The helper's own FB.IsInitialized check
		// stops a repeat init.
		FacebookUtility = new DRFacebookUtility ();
		FacebookUtility.Initialize ();
	}

	/// <summary>
	/// SNSのタイプを設定する
	/// <param name="type">Facebook/Twitter</param>
	/// </summary>
	public void SetSelectSNSType( SelectSNSType type ){

		SelectSNSTypeID = type;
	}

	/// <summary>
	/// Facebookのログイン
	/// </summary>
	public void LoginFacebook( Facebook.FacebookDelegate callback ){

		// This throws a NullReferenceException if Initialize has not run on this instance.
		FacebookUtility.Login( callback );
	}

	/// <summary>
	/// Twitterのログイン
	/// </summary>
	public void LoginTwitter(){

	}

	/// <summary>
	/// Facebookがログインしているか
	/// </summary>
	public bool IsLoggedInFacebook(){

		return FacebookUtility.IsLoggedIn();
	}

	/// <summary>
	/// Twitterがログインしているか
	/// </summary>
	public bool IsLoggedInTwitter(){

		// Always false, whatever the real Twitter state is.
		return false;
	}

	/// <summary>
	/// Facebookのログアウト
	/// </summary>
	public void LogoutFacebook(){

		FacebookUtility.Logout();
	}

	/// <summary>
	/// Twitterのログアウト
	/// </summary>
	public void LogoutTwitter(){

	}

	/// <summary>
	/// FacebookのFeedダイアログを開く
	/// </summary>
	public void FacebookFeedDialog( string message, Facebook.FacebookDelegate callback ){

		FacebookUtility.FeedDialog( message, callback );
	}

	/// <summary>
	/// Facebookのメッセージを送る(GraphAPIでの投稿を行いたい場合)
	/// </summary>
	public void FacebookPostMessage( string message, Facebook.FacebookDelegate callback ){

		FacebookUtility.PostMessage( message, callback );
	}

	/// <summary>
	/// Twitterのメッセージを送る
	/// </summary>
	public void TwitterPostMessage( string message ){

		// EscapeURL keeps spaces, '#' and '&' in the message from breaking the query string. For
		// example, an unescaped hashtag would start a URL fragment.
		Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (message));
	}

	/// <summary>
	/// Twitterのエラーメッセージを確認する
	/// </summary>
	public string CheckTwitterErrorMessage(string message){
		string messageString = string.Empty;
		// Checks run top to bottom and the first match wins. No match returns an empty string,
		// which CompletedPostTweet treats as success.
		if (message.Contains ("Could not authenticate you")) {
			messageString = "Friend_Twitter_Error_Code_32";
		} else if (message.Contains ("Sorry, that page does not exist")) {
			messageString = "Friend_Twitter_Error_Code_34";
		} else if (message.Contains ("Your account is suspended and is not permitted to access this feature")) {
			messageString = "Friend_Twitter_Error_Code_64";
		} else if (message.Contains ("The Twitter REST API v1 is no longer active. Please migrate to API v1.1. https://dev.twitter.com/docs/api/1.1/overview")) {
			messageString = "Friend_Twitter_Error_Code_68";
		} else if (message.Contains ("Rate limit exceeded")) {
			messageString = "Friend_Twitter_Error_Code_88";
		} else if (message.Contains ("Invalid or expired token")) {
			messageString = "Friend_Twitter_Error_Code_89";
		} else if (message.Contains ("Over capacity")) {
			messageString = "Friend_Twitter_Error_Code_130";
		} else if (message.Contains ("Internal error")) {
			messageString = "Friend_Twitter_Error_Code_131";
		} else if (message.Contains ("Could not authenticate you")) {
			messageString = "Friend_Twitter_Error_Code_135";
		} else if (message.Contains ("You are unable to follow more people at this time")) {
			messageString = "Friend_Twitter_Error_Code_161";
		} else if (message.Contains ("Sorry, you are not authorized to see this status")) {
			messageString = "Friend_Twitter_Error_Code_179";
		} else if (message.Contains ("User is over daily status update limit")) {
			messageString = "Friend_Twitter_Error_Code_185";
		} else if (message.Contains ("Status is a duplicate.")) {
			messageString = "Friend_Twitter_Error_Code_187";
		} else if (message.Contains ("Bad authentication data")) {
			messageString = "Friend_Twitter_Error_Code_215";
		} else if (message.Contains ("User must verify login")) {
			messageString = "Friend_Twitter_Error_Code_231";
		} else if (message.Contains ("This endpoint has been retired")) {
			messageString = "Friend_Twitter_Error_Code_251";
		}
		return messageString;
	}

	/// <summary>
	/// Facebookにログインしているか、permissionsを取得する
	/// </summary>
	public void CheckFacebookPermissions( Facebook.FacebookDelegate callback ){

		FacebookUtility.CheckPermission( callback );
	}


	/// <summary>
	/// Dispose
	/// </summary>
	public void Dispose(){
		// Only the reference is cleared. SelectSNSTypeID keeps its value, and the next Inst access
		// builds a new instance.
		instance = null;
	}
}
