/*
 * Runs the post form scene. On start it reads the SNS type chosen in the previous scene, sets the
 * title and, for Facebook and Twitter, prefills the input with message, hashtag, link and invite
 * text trimmed toward 140 characters. A counter label is refreshed every frame. The post button
 * sends the input through the Graph API after login for Facebook, a web intent for Twitter, or the
 * LINE and KakaoTalk templates. IsClickedPostButton blocks double posts until a callback or
 * OnApplicationPause clears it. A successful Facebook or tweet result shows a popup that returns
 * to SNSLinkageScene when closed.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;


public class DRSNSPostManager : MonoBehaviour {

	/// <summary>
	/// This limit is used both for trimming the prefilled text and for the counter label.
	/// </summary>
	private	const int MaxInputNum = 140;

	public UIInput RefUIInput;
	public UILabel RefInputNumLabel;
	public UILabel RefTitleLabel;
	public DRUIMoveSceneStart SlideMoveUI;

	/// <summary>
	/// On the Twitter, LINE and KakaoTalk paths, and after a Facebook login request, nothing in
	/// OnPostButtonClick clears this flag. OnApplicationPause does, on both pause and resume.
	/// </summary>
	private bool IsClickedPostButton;

	/// <summary>
	/// Both pause and resume unlock the post button and stop the indicator and fade touch blocking,
	/// so returning from another app leaves the form usable.
	/// </summary>
	void OnApplicationPause( bool pause ){
		IsClickedPostButton = false;
		Handheld.StopActivityIndicator();
		DRFadeUtility.SetEnableFadeCollision(false);
		if( !pause ) {		
			StartCoroutine( WaitRestartBGM() );
		}
	}

	/// <summary>
	/// The counter is recomputed every frame, so typed edits show immediately.
	/// </summary>
	void Update(){
		//テキストの入力数を確認
		CheckMessageTextNum();
	}

	/// <summary>
	/// シーン開始時に呼ばれるメソッド
	/// </summary>
	void OnStartScene(){

		string message = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Message;
		string link = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Link;

		// The Line and Kakao cases only set the title and leave the input as it is.
		switch(DRSNSUtility.SelectSNSTypeID){
				//Facebookだったら
			case DRSNSUtility.SelectSNSType.Facebook:
					//Localize:「FacebookのLOGO付き」
					RefTitleLabel.text = Localization.Get( "SNS_Facebook_Title" );

					//140文字以上表示できないバグが発生しているので対処
					string facebookText = message + " " + link + " " + string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() );
					// Only the message is shortened, so the link and invite code stay whole.
					// Example: a 150-character text removes 10 characters from the end of the
					// message. If the overflow is longer than the message, the message becomes empty.
					if (facebookText.Length > MaxInputNum) {
						int remove = (facebookText.Length - MaxInputNum);
						message = message.Substring(0, Math.Max(0, message.Length-remove));
					}
					// Rebuilt with the same layout as facebookText, using the possibly shortened
					// message.
					RefUIInput.value = message + " " + link + " " + string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() );
					break;
				//Twitterだったら
			case DRSNSUtility.SelectSNSType.Twitter:
					//Localize:「TwitterのLOGO付き」
					RefTitleLabel.text = Localization.Get( "SNS_Twitter_Title" );

					//140文字以上表示できないバグが発生しているので対処
					string twitterText = message + " " + DRData.DRDataManager.Instance.ParameterManager.SNSParameters.TwitterHashtag + " " + link + " " + string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() );
					// This is the same trim as the Facebook case, with the hashtag counted. For
					// example, message 100, hashtag 10, link 30 and invite 20 plus 3 spaces total
					// 163, so 23 characters are removed and the message becomes 77. Nothing else
					// is shortened, so the result can still exceed 140.
					if (twitterText.Length > MaxInputNum) {
						int remove = (twitterText.Length - MaxInputNum);
						message = message.Substring(0, Math.Max(0, message.Length-remove));
					}
					// This is rebuilt from the possibly shortened message and matches twitterText in
					// layout.
					RefUIInput.value = message + " " + DRData.DRDataManager.Instance.ParameterManager.SNSParameters.TwitterHashtag + " " + link + " " + string.Format( Localization.Get("Friend_SNS_Invite"), DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString() );
					break;
				//Lineだったら
			case DRSNSUtility.SelectSNSType.Line:
					//Localize:「LineのLOGO付き」
					RefTitleLabel.text = Localization.Get( "SNS_Line_Title" );
					break;
				//Kakaoだったら
			case DRSNSUtility.SelectSNSType.Kakao:
					//Localize:「KakaoTalkのLOGO付き」
					RefTitleLabel.text = Localization.Get( "SNS_Kakao_Title" );
					break;
		}

		//テキストの入力数を表示
		CheckMessageTextNum();
	}


	/// <summary>
	/// UIInputがSubmitされた時にコールされるメソッド
	/// </summary>
	public void OnPostMessageSubmit(){

	}


	/// <summary>
	/// 投稿ボタン押下時に呼ばれるメソッド
	/// </summary>
	public void OnPostButtonClick(){

		//投稿メッセージを表示しない場合は投稿ボタンを動作しないように修正
		if (IsClickedPostButton) { return; }
		// This is checked before the flag is set, so an empty input never leaves the button
		// locked.
		if (RefUIInput.value == string.Empty) { return; }

		// The flag is set before dispatch, so a second tap is ignored until it is reset.
		IsClickedPostButton = true;

		switch(DRSNSUtility.SelectSNSTypeID){
				//Facebookだったら(GraphAPIによる)
			case DRSNSUtility.SelectSNSType.Facebook:

					//ログインをすませていない場合
					if( !DRSNSUtility.Inst.IsLoggedInFacebook() ){
						// FacebookLoginCallback does nothing, so no post is sent after login. The
						// user has to tap again once OnApplicationPause has cleared the flag.
						DRSNSUtility.Inst.LoginFacebook( FacebookLoginCallback );
						return;
					}

					//投稿通信中
					DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp();
					// Touches are blocked while the post is in flight, and FacebookPostCallback
					// unblocks them on both outcomes.
					DRFadeUtility.SetEnableFadeCollision(true);
					DRSNSUtility.Inst.FacebookPostMessage( RefUIInput.value, FacebookPostCallback );

					break;
				//Twitterだったら
			case DRSNSUtility.SelectSNSType.Twitter:

					//Twitterによる投稿
					DRSNSUtility.Inst.TwitterPostMessage( RefUIInput.value );

					break;
				//Lineだったら
			case DRSNSUtility.SelectSNSType.Line:

					WWWTemplete.LineTemplate lineTemplate = new WWWTemplete.LineTemplate ();
					lineTemplate.Send(RefUIInput.value);

					break;
				//KakaoTalkだったら
			case DRSNSUtility.SelectSNSType.Kakao:

					WWWTemplete.KakaoTalkTemplete kakaoTemplate = new WWWTemplete.KakaoTalkTemplete ();
					// The link argument is empty, so only the input text is sent.
					kakaoTemplate.Send(RefUIInput.value, string.Empty);

					break;
		}
	}

	/// <summary>
	/// Tweetの投稿に成功した場合に呼ばれるメソッド
	/// </summary>
	/// <param name="result">ResultOfRequest</param>
	private void CompletedPostTweet( object result ){

		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

		// The result is serialized back to JSON and searched for "errors" to detect a Twitter
		// error reply.
		if (result != null && Prime31.Json.jsonEncode (result).Contains ("errors")) {
			string message = DRSNSUtility.Inst.CheckTwitterErrorMessage (Prime31.Json.jsonEncode (result));
			// An empty string means no known error text matched, so the code falls through to the
			// success popup.
			if (message != string.Empty) {
				IsClickedPostButton = false;
				CreatePopUpWindow ( message, false);
				return;
			}
		}

		IsClickedPostButton = false;
		CreatePopUpWindow ( "Friend_SNS_Post_Complete", true );
	}

	/// <summary>
	/// Tweetの投稿に失敗した場合に呼ばれるメソッド
	/// </summary>
	/// <param name="result">ResultOfRequest</param>
	private void FailPostTweet( string result ){

		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		IsClickedPostButton = false;

		string errorMessage = string.Empty;
		// Only these two offline texts give the connection message, and every other failure gives
		// the post error.
		if (result.Contains ("The Internet connection appears to be offline.") || result.Contains("Check your network connection.")) {
			errorMessage = Localization.Get("Friend_SNS_Connection_Error");
		} else {
			errorMessage = Localization.Get("Friend_SNS_Post_Error");
		}

		CreatePopUpWindow ( errorMessage, false );
	}

	/// <summary>
	/// 投稿ポップアップ作成
	/// </summary>
	private void CreatePopUpWindow(string message, bool isBackScene){
		DRCommonPopUpMessageBox.Settings popUpSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings ();
		// The lambda captures popUpSettings, so the button closes this exact popup.
		DRCommonPopUpFrameBase.OnClickDelegateType callback = (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) =>{
			DRPopUpUtility.Close( popUpSettings );
		};
		popUpSettings.CenterPanel = false;
		popUpSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		popUpSettings.Message = Localization.Get(message);
		popUpSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		popUpSettings.Button1Text = Localization.Get ("Common_Close");
		popUpSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		popUpSettings.OnClickDelegate = callback;

		//投稿成功した時は戻る処理
		if (isBackScene) {

			// Runs once the success popup has closed, clearing the input and returning to the
			// linkage scene.
			DRCommonPopUpUIBase.OnCloseDelegateType close_callback = () =>{
				//初期化
				RefUIInput.value = string.Empty;

				//マザーページへ戻る
				DRCommonUIUtility.ChangeScene("SNSLinkageScene", this.SlideMoveUI);
			};
			popUpSettings.OnCloseDelegate = close_callback;
		}
		DRPopUpUtility.Add (popUpSettings);
	}

	/// <summary>
	/// 入力文字数をチェックする
	/// </summary>
	private void CheckMessageTextNum(){
		//入力数取得
		int inputNum = RefUIInput.value.Length;
		// Produces text such as "87/140". The count is only displayed and is not capped here.
		RefInputNumLabel.text = inputNum.ToString() + "/" + MaxInputNum.ToString();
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

	//
	//Facebookコールバック
	//
	private void FacebookLoginCallback( FBResult result ){

	}

	private void FacebookPostCallback( FBResult result ){

		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

		//エラーが発生
		if (!string.IsNullOrEmpty (result.Error)) {

			string errorMessage = string.Empty;
			// The classification matches DRSNSManager.FacebookPostCallback. Unlike that callback,
			// this one does not parse the reply: any error-free result is treated as success.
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

			// Each outcome unlocks the button and stops the touch blocking that OnPostButtonClick
			// turned on.
			IsClickedPostButton = false;
			DRFadeUtility.SetEnableFadeCollision(false);
			CreatePopUpWindow ( errorMessage, false );
			return;
		}

		//投稿成功
		IsClickedPostButton = false;
		DRFadeUtility.SetEnableFadeCollision(false);
		CreatePopUpWindow ( "Friend_SNS_Post_Complete", true );
	}
}
