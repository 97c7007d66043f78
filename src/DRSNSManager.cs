/*
 * Drives the SNS linkage screen, where each button routes sharing to Facebook, Twitter, LINE or
 * KakaoTalk. Facebook logs in if needed, then opens the feed dialog with the message, link and
 * invite text, and shows the outcome in a popup. Twitter stores the choice in DRSNSUtility's
 * static selection and moves to the post form scene, which reads that selection. LINE and
 * KakaoTalk check whether the app package is installed, then send through WWWTemplete templates or
 * show a not-installed popup. OnStartScene must run before the Facebook button is used, because
 * DRSNSUtility's Facebook helper is created there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DRSNSManager : MonoBehaviour {

	public DRUIMoveSceneStart SlideMoveUIController;

	/// <summary>
	/// BGM is restarted only on resume, never on pause.
	/// </summary>
	void OnApplicationPause( bool pause ){
		if (pause){ return; }
		StartCoroutine( WaitRestartBGM() );
	}

	/// <summary>
	/// シーン開始時に呼ばれるメソッド
	/// </summary>
	void OnStartScene(){

		// Creates the Facebook helper inside the singleton. Without this call, IsLoggedInFacebook
		// and LoginFacebook would dereference a null helper.
		DRSNSUtility.Inst.Initialize();	// DRSNSUtilityの必要な初期化を行う
	}

	/// <summary>
	/// Facebookボタンを押下した時にコールされるメソッド
	/// </summary>
	public void OnFacebookButtonClick(){

		// The selection is a static property, so it survives the scene change into the post form.
		DRSNSUtility.Inst.SetSelectSNSType( DRSNSUtility.SelectSNSType.Facebook );

		//すでにfacebookログインを済ませていた場合
		if( DRSNSUtility.Inst.IsLoggedInFacebook() ){

			FacebookFeedDialog();
		}
		else{
			// FacebookLoginCallback continues to the feed dialog only if login succeeded.
			DRSNSUtility.Inst.LoginFacebook(FacebookLoginCallback);
		}
	}

	/// <summary>
	/// Twitterボタンを押下した時にコールされるメソッド
	/// </summary>
	public void OnTwitterButtonClick(){

		DRSNSUtility.Inst.SetSelectSNSType( DRSNSUtility.SelectSNSType.Twitter );

		//DRSNSPostFormScene(投稿画面)に遷移する
		DRCommonUIUtility.ChangeScene( "SNSPostFormScene", this.SlideMoveUIController );
	}

	/// <summary>
	/// Lineボタンを押下した時にコールされるメソッド
	/// </summary>
	public void OnLineButtonClick(){
		// The app is detected by its Android package name.
		if( DRAppInstalledChecker.IsAppInstalled_Android("jp.naver.line.android") ){
			//Line用の共有テキスト作成
			PostMessageLine();
		}else{
			//アプリ未インストールポップアップ
			CreateNotFoundAppInstallPopUp();
		}
	}

	/// <summary>
	/// Kakaoボタンを押下した時にコールされるメソッド
	/// </summary>
	public void OnKakaoButtonClick(){
		if( DRAppInstalledChecker.IsAppInstalled_Android("com.kakao.talk") ){
			//KakaoTalk用の共有テキスト作成
			PostMessageKakao();
		}else{
			//アプリ未インストールポップアップ
			CreateNotFoundAppInstallPopUp();
		}
	}

	/// <summary>
	/// Lineのシェア用テキストを作成
	/// </summary>
	private void PostMessageLine(){

		// The layout is "<message> <link> <invite>", where the invite text fills {0} of a
		// localized format with the player's invite code. For example, "Play", "L", "Code: {0}"
		// and code 123 give "Play L Code: 123".
		string message = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Message + " "
			+ DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Link + " "
			+ string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() );

		WWWTemplete.LineTemplate template = new WWWTemplete.LineTemplate ();
		template.Send(message);
	}

	/// <summary>
	/// KakaoTalkのシェア用テキストを作成
	/// </summary>
	private void PostMessageKakao(){

		// Unlike the LINE text, the link is passed as a separate second argument and is left out
		// of the message.
		WWWTemplete.KakaoTalkTemplete template = new WWWTemplete.KakaoTalkTemplete ();
		template.Send( DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Message + " "
			+ string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() ),
			DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Link );
	}

	/// <summary>
	/// Line/KakaoTalk未インストールポップアップ
	/// </summary>
	private void CreateNotFoundAppInstallPopUp(){
		// This popup has a single close button, and unlike CreatePopUpWindow it sets no
		// OnClickDelegate.
		DRCommonPopUpMessageBox.Settings notFoundAppPopUp = DRPopUpUtility.GetDefaultPopupMessageBoxSettings ();
		notFoundAppPopUp.CenterPanel = false;
		notFoundAppPopUp.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		notFoundAppPopUp.Message = Localization.Get("SNS_Not_Found_App");
		notFoundAppPopUp.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		notFoundAppPopUp.Button1Text = Localization.Get ("Common_Close");
		notFoundAppPopUp.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		DRPopUpUtility.Add (notFoundAppPopUp);
	}

	/// <summary>
	/// Waits one second after resume, then replays the home BGM, but only on iPhone.
	/// </summary>
	private IEnumerator WaitRestartBGM(){
		yield return new WaitForSeconds (1f);
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			SysGame.Sound.PlayBGM( "BGM_Home", 1.0f );
		}
	}

	private void FacebookLoginCallback( FBResult result ){

		//ログイン失敗
		if (!string.IsNullOrEmpty (result.Error)) {
			// A login error ends the flow silently, with no popup shown.
			return;
		}
	
		//ログインが完了した時かつfacebookでログインしたい場合
		if( DRSNSUtility.Inst.IsLoggedInFacebook() ){

			// Login state is checked again, so a result with no error but no active login ends
			// here without opening the dialog.
			FacebookFeedDialog();
		}
	}

	/// <summary>
	/// Facebook投稿ダイアログ表示
	/// </summary>
	private void FacebookFeedDialog(){

		string message = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Message;
		string link = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Link;
		// The text layout matches PostMessageLine.
		string text = message + " " + link + " " + string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() );
		DRSNSUtility.Inst.FacebookFeedDialog( text, FacebookPostCallback );
	}

	/// <summary>
	/// Facebook投稿のコールバック
	/// </summary>
	private void FacebookPostCallback( FBResult result ){

		// Closes the current communication popup before any result popup is shown.
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

		//エラーが発生
		if (!string.IsNullOrEmpty (result.Error)) {

			string errorMessage = string.Empty;
			// Errors are classified by substring. Only the two offline texts give the connection
			// message, and every other error gives the post error.
			if( result.Error.ToString().Contains("400 bad request") || result.Error.ToString().Contains("http://graph.facebook.com/me/feed") ){
				errorMessage = Localization.Get("Friend_SNS_Post_Error");
			}
			else if(result.Error.ToString().Contains("The Internet connection appears to be offline.") 
				 || result.Error.ToString().Contains("No address associated with hostname")){
				errorMessage = Localization.Get("Friend_SNS_Connection_Error");
			}
			else{
				errorMessage = Localization.Get("Friend_SNS_Post_Error");
			}

			CreatePopUpWindow( errorMessage );

			return;
		}

		//エラーなし

		//Jsonデシリアライズ
		var returnPost = ParseCallbackMessage( result.Text );
		// If the reply is not a JSON object, or the object is empty, no popup is shown.
		if (returnPost == null || returnPost.Count <= 0) {
			return;
		}

		//投稿がキャンセルされた
		if (returnPost.ContainsKey("cancelled") && returnPost ["cancelled"].ToString() == "True") {
			return;
		}

		//投稿成功
		CreatePopUpWindow( "Friend_SNS_Post_Complete" );
	}

	private void CreatePopUpWindow(string message){
		DRCommonPopUpMessageBox.Settings CompletePopUp = DRPopUpUtility.GetDefaultPopupMessageBoxSettings ();
		// The lambda captures CompletePopUp, so clicking the button closes this exact popup.
		// CreatePopUpWindow runs Localization.Get on its argument, which is why callers can pass a
		// key.
		DRCommonPopUpFrameBase.OnClickDelegateType callback = (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) =>{
				DRPopUpUtility.Close( CompletePopUp );
		};
		CompletePopUp.CenterPanel = false;
		CompletePopUp.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		CompletePopUp.Message = Localization.Get(message);
		CompletePopUp.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		CompletePopUp.Button1Text = Localization.Get ("Common_Close");
		CompletePopUp.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		CompletePopUp.OnClickDelegate = callback;
		DRPopUpUtility.Add (CompletePopUp);
	}

	/// <summary>
	/// 返信されたメッセージをDictionaryにデシリアライズする
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <returns>Dictionary</returns>
	private Dictionary<string, object> ParseCallbackMessage( string message ){

		// The as-cast yields null when the text deserializes to anything other than a JSON object.
		return MiniJSON.Json.Deserialize (message) as Dictionary<string, object>;
	}

	/// <summary>
	///【本来であればDRCommonUtilityにあるべき】アプリ未起動確認タイプID
	/// </summary>
	public enum CheckTypeID{
		LINE,
		Kakao,
	}
}
