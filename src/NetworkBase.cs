/*
 * Base for one network communication: Start opens a waiting popup, and json holds the parsed
 * response that OnSuccess and OnFailed read. OnSuccess closes the popup and applies friend, gacha
 * winner and mission data. It then syncs the clock, records LastSessionDate, fires SuccessEvent
 * once and stops the communication. OnFailed routes transport failures and server error codes to a
 * FailMode, whose popup callbacks retry, stop or return to the title scene. A not-logged-in error
 * instead re-logs in up to RE_LOGIN_MAX times. Every button and close handler reads EventData
 * without a null check, so EventData is set before any popup appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using WebApi;
using DRData;

/// 通信の心臓部分になるであろうクラス.
public abstract class NetworkBase : MonoBehaviour
{
	#region public static 属性

	// 最終通信日(LastSessionDate : DateTime)
	protected static DateTime LastSessionDate = DateTime.MinValue;

	// アプリケーション再起動が必要かをチェック (return : bool)
	protected bool IsMasterDataUpdate { get { return DRNetworkUtility.Master.IsUpdatedServerMaster(); } }

	/// 再試行中かのフラグ (IsRetry : bool) {get ; private set ; }
	protected bool IsRetry { get; private set; }

	// 通信中のポップアップを生成しないかのフラグ (IgnoreCommunincationWaitPopUp : bool) {get ; set ; }
	[HideInInspector]
	public bool IgnoreCommunincationWaitPopUp { get; set; }

	// 通信成功時に通信中のポップアップを閉じないかのフラグ (IgnoreCloseSuccessCommunincationPopUp : bool) {get ; set ; }
	[HideInInspector]
	public bool IgnoreCloseSuccessCommunincationPopUp { get; set; }

	#endregion

	#region protected 属性

	/// 通信種別. プロパティの中で直接Switchか毎回switchしないためにenumで保持
	public DRConstant.ECommunicationType Type;

	#endregion

	#region 継承先のみ参照可能

	/// 通信したときに返ってくるjson. 継承した先でキャストして使用する. (json : WebApi.HttpResponse)
	[HideInInspector]
	public WebApi.HttpResponse json;

	/// 継承先で設定するダイアログ用のイベント (EventData : DRNetworkEventBase)
	protected DRNetworkEventBase EventData;

	/// 通信完了イベント (SuccessEvent : FinishEvent)
	protected FinishEvent SuccessEvent;

	/// 通信エラーイベント (FailedEvent : FinishEvent)
	protected FinishEvent FailedEvent;

	// 通信エラー時の挙動 (ConnectionErrorBehavior : EConnectionErrorBehavior)
	protected EConnectionErrorBehavior ConnectionErrorBehavior = EConnectionErrorBehavior.RetryOrClose;

	// WWWから返ってくるエラーメッセージ (connectionErrorMessage : string)
	protected string connectionErrorMessage = string.Empty;

	// エラーの詳細コード (errorDetail : int)
	protected int errorDetail = 0;

	/// <summary>
	/// Callback type for SuccessEvent and FailedEvent; each is cleared right after it fires, so it
	/// runs at most once per assignment.
	/// </summary>
	protected delegate void FinishEvent();

	#endregion

	#region private 属性

	// 押された通信ボタンのタイプ
	private EClickButtonType ClickButtonType;
	// 通信エラー時の挙動enum
	protected enum EConnectionErrorBehavior
	{
		/// <summary>
		/// Retry shows a popup that only retries, RetryOrClose offers both buttons, and Close shows
		/// a validation popup that only closes; OnFailedConnection applies the choice.
		/// </summary>
		Retry,
		RetryOrClose,
		Close,
		ForceRetry,
		Finish,
	}

	/// <summary>
	/// OnFailed(FailMode) maps each value to one OnFailedX handler; OnFailed() picks every value
	/// except MasterUpdate from the response.
	/// </summary>
	protected enum FailMode
	{
		Notice,
		Connection,
		Fatal,
		Maintenance,
		AppVer,
		MasterUpdate,
	}
	#endregion

	#region BattleLoad
	/// <summary>
	/// Remembers which button the retry-or-close popup received, so OnCloseRetryOrClosePopup can
	/// act once the popup has closed; None does nothing there.
	/// </summary>
	enum EClickButtonType
	{
		None,
		/// とじる
		Close,
		/// リトライ.
		Retry,
	}

	#endregion
	// ログイン時に失敗した時に試行する最大回数
	protected const int RE_LOGIN_MAX = 3;
	// webAPI通信できていない事を判定するときの限界値.
	protected const float TIMEOUT_INTERVAL = 30.0f;

	#region PublicMethod

	/// ログイン処理を行ってからTimeSpanだけ経過し再ログインが必要かチェックする
	/// <remarks>ログインが必要であればList周りの通信を直前にぶち込めば良い. 最終更新時間直後かそれ以内に通信を行うならこれをチェックし「ログイン」通信を優先すべし</remarks>
	public static bool IsLogin()
	{
		// Without a session id, the user counts as logged out however recent the last call was.
		var sessionID = HttpSession.GetSessionID();
		if (string.IsNullOrEmpty(sessionID))
		{
			return false;
		}

		var dt = DRServerTime.Time;
		var subtractDt = dt - LastSessionDate;
		// Logged in only if the last successful call was under one minute ago on the server clock:
		// last at 12:00:00 and now 12:00:59 gives true, while now at 12:01:00 gives false.
		return (subtractDt < new TimeSpan(00, 01, 00));
	}


	#endregion

	#region MonoBehavior Function

	protected virtual void Start()
	{
		// IgnoreCommunincationWaitPopUp has to be set before Start runs to suppress the popup.
		if (!this.IgnoreCommunincationWaitPopUp)
		{
			this.OpenPopup();
		}
	}
	#endregion

	#region 再試行処理

	/// <summary>
	/// 再試行処理.
	/// </summary>
	public virtual void Retry()
	{
		// The base only flags the retry and reopens the waiting popup; it sends nothing again
		// itself.
		this.IsRetry = true;
		if (!this.IgnoreCommunincationWaitPopUp)
		{
			this.OpenPopup();
		}
	}

	void ReLogin()
	{
		// Runs the login loop as a coroutine so each attempt can wait on its request.
		StartCoroutine(this.ReLoginProcess());
	}

	System.Collections.IEnumerator ReLoginProcess()
	{
		// Each pass sends a fresh login request, and a transport error or a non-PostLogin response
		// counts as a failure. Success breaks out early, keeping failCount below RE_LOGIN_MAX.
		// Success on the second try leaves 1 and leads to Retry; three failures leave 3 and lead
		// to OnFailed.
		int failCount = 0;
		while (failCount < RE_LOGIN_MAX)
		{
			var template = new WWWTemplete.Login();
			using (var www = template.GetWWW(UniqueIdentifier.GetUniqueIdentifier(), DRGetDeviceCtrl.NowDeviceID, DRTemporaryGameData.Network.GlobalIpAddress))
			{
				yield return www;
				if (www.isDone)
				{
					// Overwrites the error message, and json when the request got through, with
					// the login result, so a final OnFailed reports the last login attempt.
					this.connectionErrorMessage = www.error;
					if (string.IsNullOrEmpty(this.connectionErrorMessage) == true)
					{
						this.json = template.DeserializeJSON(www);

						if (this.json.isOk<PostLogin>() == true)
						{
							break;
						}
					}
				}
			}
			failCount++;
		}
		if (failCount < RE_LOGIN_MAX)
		{
			this.Retry();
		}
		else
		{
			this.OnFailed();
		}
	}
	protected System.Collections.IEnumerator ResponseCheckForTimeOutWWW(WWW www, float duration = TIMEOUT_INTERVAL)
	{
		var elapsedTime = 0.0f;

		while (www.isDone == false
			&& elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			yield return 0;
		}

	}
	#endregion

	#region 通信成功

	/// <summary> 通信成功
	/// </summary>
	/// <param name="syncServerTime">サーバー時刻と端末時刻を同期するか</param>
	/// <param name="updateFriend">フレンド情報を更新するか</param>
	/// <param name="updateGachaWinners">当選者情報を更新するか</param>
	protected void OnSuccess(bool syncServerTime = true, bool updateFriend = true, bool updateGachaWinners = true)
	{
		// The waiting popup closes first unless IgnoreCloseSuccessCommunincationPopUp is set.
		if (this.IgnoreCloseSuccessCommunincationPopUp == false)
		{
			this.ClosePopup();
		}
    // A null json skips the friend, winner and mission updates; the time sync and master check
    // below also return early on null.
    if(this.json != null)
    {
  		if (updateFriend && this.json.hasFriend)
  		{
  			this.UpdateFriendData();
  		}

  		if (updateGachaWinners && this.json.hasWinner)
  		{
  			this.UpdateGachaWinnerData();
  		}

  		this.UpdateAchievedMission();
    }

		if (syncServerTime == true)
		{
			this.SyncTimeWithServer();
		}
		
		// Read after the clock sync, so the one-minute window in IsLogin starts from the server
		// time just applied.
		NetworkBase.LastSessionDate = DRServerTime.Time;
		this.CheckServerMasterData();

		// Cleared after firing, so a later OnSuccess on this instance does not run it again.
		if (this.SuccessEvent != null)
		{
			this.SuccessEvent();
			this.SuccessEvent = null;
		}

		// Stopping the communication comes last, after every callback has run.
		DRCommunicationManager.StopCommunication(this);
	}
	#endregion

	#region 通信失敗
	protected void OnFailed()
	{
		// Even on failure, the response's server time and master update time are applied before
		// FailedEvent runs.
		this.SyncTimeWithServer();
		this.CheckServerMasterData();
		if (this.FailedEvent != null)
		{
			this.FailedEvent();
			this.FailedEvent = null;
		}

		// A transport error or a missing response goes straight to the connection-error path and
		// skips the logging below.
		if (string.IsNullOrEmpty(this.connectionErrorMessage) == false || this.json == null)
		{
			this.ClosePopup();
			this.OnFailed(FailMode.Connection);
			return;
		}

		// A response that parsed but is not an error only stops the communication, with no popup.
		if (this.json.isError())
		{
			var errorResponse = this.json as WebApi.HttpResponse.ErrorResponse;
			switch (errorResponse.error_code)
			{
				// All of these codes end in the fatal popup, which returns to the title scene once
				// closed.
				case ErrorCode.UNTRAPPED:
				// システムエラー
				case ErrorCode.SAE:
				// アプリケーションエラー
				case ErrorCode.AE_R_MNF:
				case ErrorCode.AE_R_MI:
				case ErrorCode.AE_R_MFI:
				case ErrorCode.AE_ISE:
				case ErrorCode.AE_IUA:
				case ErrorCode.AE_IS:
				case ErrorCode.AE_DF:
				case ErrorCode.AE_UI_III:
				case ErrorCode.AE_C :
				case ErrorCode.AE_B :
				case ErrorCode.AE_F :
				case ErrorCode.AE_NF_OOP :
				case ErrorCode.AE_NF_E :
				case ErrorCode.AE_RNF :
				case ErrorCode.AE_U :
				case ErrorCode.AE_NF_B :
				case ErrorCode.AE_OL :
				case ErrorCode.AE_UF_FPAU :
				case ErrorCode.AE_OOR :
				case ErrorCode.AE_Q_NC :
				case ErrorCode.AE_I :
				case ErrorCode.AE_UF_US :
				case ErrorCode.AE_UF_UR :
				case ErrorCode.AE_MM :
				case ErrorCode.AE_ADT :
				case ErrorCode.AE_NE :
				case ErrorCode.AE_IE_B :		// カレンデータ改ざんエラー.
					this.OnFailed(FailMode.Fatal);
					break;
				case ErrorCode.CAE_SM:      // メンテナンス中
					this.OnFailed(FailMode.Maintenance);
					break;
				case ErrorCode.CAE_IAV:     // アプリケーションバージョン
					this.OnFailed(FailMode.AppVer);
					break;
				case ErrorCode.AE_LS :      // ログインしてない (または接続開始したユーザがすでにいる)
					// No popup here: the re-login coroutine either retries or falls back to
					// OnFailed.
					this.ReLogin();
					break;
				case ErrorCode.SAE_TO:      // サーバとの接続がタイムアウト.
					this.OnFailed(FailMode.Connection);
					break;
				default:
					// Unlisted codes show the server's message in a closable notice.
					this.OnFailed(FailMode.Notice);
					break;
			}
		}
		else
		{
			DRCommunicationManager.StopCommunication(this);
		}

		// Logging runs after the error has been dispatched, and only when WWWTemplete.isLog is on.
		if (WWWTemplete.isLog)
		{
			if (string.IsNullOrEmpty(this.connectionErrorMessage) == false)
			{
				Debug.Log(
					   "[WWWLog] www.error = " + connectionErrorMessage
					   );
			}

			if (this.json != null)
			{
				Debug.Log(
					"[WWWLog] { " +
					"\"code\" : \"" + this.json.code + "\"" +
					"  , " +
					" \"message\" : \"" + this.json.message + "\"" +
					" }"
					);
			}
		}
	}

	/// <summary> fatal エラーの表示
	/// </summary>
	protected virtual void OnFailedFatal(string message)
	{
		// The close button only records Close; the close callback then restores system UI and
		// pushes the title scene.
		DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp(message, this.OnClickCloseButton, this.OnCloseFatalPopUp);
	}
	/// <summary> メンテナンスの表示
	/// </summary>
	protected virtual void OnFailedMaintenance()
	{
		var maintenanceResponse = this.json as WebApi.HttpResponse.Maintenance;
		// Reads the start time, end time and message from json as a Maintenance response; closing
		// the popup retries the communication.
		DRCommunicationPopUpUtility.Inst.CreateMaintenancePopUp(maintenanceResponse.start_time, maintenanceResponse.end_time, maintenanceResponse.message, this.OnCloseRetryPopUp);
	}
	/// <summary> アプリケーションバージョンエラーの表示
	/// </summary>
	protected virtual void OnFailedAppVersion()
	{
		var appVersionResponse = this.json as WebApi.HttpResponse.AppUpdate;
		// Reads the store link from json as an AppUpdate response; closing the popup stops the
		// communication.
		DRCommunicationPopUpUtility.Inst.CreateAppVersionUpPopUp(appVersionResponse.app_url, this.OnCloseNoticePopUp);
	}
	/// <summary> マスターデータ更新エラーの表示
	/// </summary>
	protected virtual void OnFailedMasterUpdate()
	{
		// Shown like a fatal error with a localized message, so closing it also returns to the
		// title scene.
		DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp(Localization.Get("Communication_UpdateResource_ToTitle"), this.OnClickCloseButton, this.OnCloseFatalPopUp);
	}

	/// <summary> 接続エラーの表示
	/// </summary>
	protected virtual void OnFailedConnection()
	{
		var errorCode = DRNetworkUtility.Error.GetErrorCode(this.Type, this.connectionErrorMessage, this.json, this.errorDetail);
		// The retry text embeds an error code built from the communication type, transport
		// message, response and errorDetail.
		var retryDescription = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(Localization.Get("Communication_Error_Retry_Description"), errorCode);

		switch (this.ConnectionErrorBehavior)
		{
			case EConnectionErrorBehavior.Retry:
				// Retry-only: closing the popup always retries.
				DRCommunicationPopUpUtility.Inst.CreateConnectionErrorPopUp(retryDescription, this.OnClickRetryButton, this.OnCloseRetryPopUp);
				break;
			case EConnectionErrorBehavior.RetryOrClose:
				// Both buttons: the pressed one is recorded, and OnCloseRetryOrClosePopup acts on
				// it after the popup closes.
				DRCommunicationPopUpUtility.Inst.CreateRetryErrorPopUp(retryDescription, this.OnClickCloseButton, this.OnClickRetryButton, this.OnCloseRetryOrClosePopup);
				break;
			case EConnectionErrorBehavior.Close:
				// Close-only: closing the popup stops the communication.
				DRCommunicationPopUpUtility.Inst.CreateValidationErrorPopUp(retryDescription, this.OnClickCloseButton, this.OnCloseNoticePopUp);
				break;
			// Finish ends the communication without a popup; ForceRetry retries at once without
			// an error popup.
			case EConnectionErrorBehavior.ForceRetry:
				this.Retry();
				break;
			case EConnectionErrorBehavior.Finish:
				DRCommunicationManager.StopCommunication(this);
				break;
			default:
				break;
		}
	}

	/// <summary> 通知エラーの表示
	/// </summary>
	protected virtual void OnFailedNotice()
	{
		var errorCode = DRNetworkUtility.Error.GetErrorCode(this.Type, this.connectionErrorMessage, this.json, this.errorDetail);
		// Uses the server's message text; OnFailed() reaches Notice only with a parsed error
		// response.
		var errorDescription = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(json.message, errorCode);
		DRCommunicationPopUpUtility.Inst.CreateValidationErrorPopUp(errorDescription, this.OnClickCloseButton, this.OnCloseNoticePopUp);
	}


	protected void OnFailed(FailMode mode)
	{
		this.SyncTimeWithServer();

		// The waiting popup closes before any error popup opens.
		this.ClosePopup();

		switch (mode)
		{
			case FailMode.Fatal:
        int fatalErrorCode = DRNetworkUtility.Error.GetErrorCode(this.Type, this.connectionErrorMessage, this.json, this.errorDetail);
        // Falls back to the localized fatal text when there is no response or its message is
        // empty.
        string fatalMessage = this.json == null || string.IsNullOrEmpty(this.json.message) ? Localization.Get("Communication_Error_Fatal") : this.json.message;
				var fatalErrorDescription = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(fatalMessage, fatalErrorCode);
				this.OnFailedFatal(fatalErrorDescription);
				break;
			case FailMode.Maintenance:
				this.OnFailedMaintenance();
				break;
			case FailMode.AppVer:
				this.OnFailedAppVersion();
				break;
			case FailMode.MasterUpdate:
				this.OnFailedMasterUpdate();
				break;
			case FailMode.Connection:
				this.OnFailedConnection();
				break;
			case FailMode.Notice:
				this.OnFailedNotice();
				break;
			default:
				break;
		}
	}

	/// <summary> 指定したメッセージでエラーを表示する
	/// </summary>
	protected void StartErrorPopUp(string errorMessage)
	{
		// Lets a subclass show its own message with the standard error code appended; closing
		// stops the communication.
		this.ClosePopup();
		var errorCode = DRNetworkUtility.Error.GetErrorCode(this.Type, this.connectionErrorMessage, this.json, this.errorDetail);
		var errorDescription = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(errorMessage, errorCode);
		DRCommunicationPopUpUtility.Inst.CreateValidationErrorPopUp(errorDescription, this.OnClickCloseButton, this.OnCloseNoticePopUp);
	}
	#endregion

	#region ポップアップ
	/// <summary>
	/// 通信中のポップアップを生成する. 既に通信用のポップアップがあれば生成しない
	/// </summary>
	protected virtual void OpenPopup()
	{

		// Skips creation when the popup utility is missing or a communication-priority popup is
		// already open, so retries don't stack waiting popups.
		if (DRCommunicationPopUpUtility.Inst != null
			&& DRPopUpUIManager.Inst.Count(DRCommonPopUpUIBase.EPriorityLevel.Communication) == 0)
		{
			DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp();
		}
	}

	/// <summary>
	/// ポップアップの終了
	/// </summary>
	protected void ClosePopup()
	{
		if (DRCommunicationPopUpUtility.Inst != null)
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		}
	}
	#endregion

	#region Error

	/// <summary>
	/// 指定したエラーか比較する.
	/// </summary>
	/// <param name="errorCode"></param>
	/// <returns></returns>
	protected bool ErrorEquals(ErrorCode errorCode)
	{
		// Returns false when there is no response or it doesn't parse as an ErrorResponse.
		if (this.json != null && this.json.isOk<WebApi.HttpResponse.ErrorResponse>())
		{
			var errorJson = this.json as WebApi.HttpResponse.ErrorResponse;
			return (errorJson.error_code == errorCode);
		}

		return false;
	}

	protected void CheckServerMasterData()
	{
		if (null == this.json)
		{
			return;
		}

		// Only a response carrying a master update time overwrites the stored one; otherwise the
		// old value stays.
		if (this.json.last_master_update.HasValue == true)
		{
			DRNetworkUtility.Master.LastServerMasterUpdatedTime = this.json.last_master_update.Value;
		}
	}
	/// <summary>
	/// サーバーの時刻と端末の時刻を同期する.
	/// </summary>
	protected void SyncTimeWithServer()
	{
		if (this.json == null) return;
		// Responses without current_time never set the clock, and neither do GetMasterTable
		// responses.
		if (!this.json.current_time.HasValue || this.Type == DRConstant.ECommunicationType.GetMasterTable) return; 
		DRServerTime.Time = this.json.current_time.Value;
	}
	#endregion Error


	#region ボタン押下時の挙動

	/// <summary>
	/// [とじるボタン]か[フレームアウト].
	/// </summary>
	protected void OnClickCloseButton()
	{
		if(this.EventData.OnClickNoticePopUpButton != null)
			this.EventData.OnClickNoticePopUpButton();
		// Recorded so OnCloseRetryOrClosePopup stops the communication once the popup closes.
		this.ClickButtonType = EClickButtonType.Close;
	}


	/// <summary>
	/// ダイアログが閉じたあとに呼ばれるイベント.
	/// </summary>
	protected void OnCloseNoticePopUp()
	{
		if(this.EventData.OnCloseNoticePopUp != null)
			this.EventData.OnCloseNoticePopUp();
		DRCommunicationManager.StopCommunication(this);
	}

	/// <summary>
	/// [もういちど].
	/// </summary>
	protected void OnClickRetryButton()
	{
		if(this.EventData.OnClickRetryButton != null)
			this.EventData.OnClickRetryButton();
		// Recorded so OnCloseRetryOrClosePopup retries once the popup closes.
		this.ClickButtonType = EClickButtonType.Retry;
	}


	/// <summary>
	/// ダイアログが閉じたあとに呼ばれるイベント.
	/// </summary>
	protected void OnCloseRetryPopUp()
	{
		if(this.EventData.OnCloseRetryPopUp != null)
			this.EventData.OnCloseRetryPopUp();
		this.Retry();
	}


	/// <summary>
	/// ダイアログが閉じたあとに呼ばれるイベント. ネットワーク通信回り(リトライ/とじるボタン付ダイアログ)
	/// </summary>
	protected void OnCloseRetryOrClosePopup()
	{
		// With None, neither branch runs, so nothing is stopped or retried.
		switch (this.ClickButtonType)
		{
			case EClickButtonType.Close:
				this.OnCloseNoticePopUp();
				break;
			case EClickButtonType.Retry:
				this.OnCloseRetryPopUp();
				break;
			default:
				break;
		}
	}


	/// <summary>
	/// ダイアログが閉じたあとに呼ばれるイベント (fatal)
	/// </summary>
	protected void OnCloseFatalPopUp()
	{
		if(this.EventData.OnCloseFatalPopUp != null)
			this.EventData.OnCloseFatalPopUp();
		// Background and shared system UI are re-enabled before the title scene is pushed, and the
		// communication ends after that.
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(
				DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI
				, true
				);

		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(
				DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI
				, true
				);

		DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade, true, false);
		DRCommunicationManager.StopCommunication(this);
	}
	#endregion

	#region 文字装飾

	/// <summary>
	/// Wrap text in Unity rich-text color tags named after each method; Green uses lime and Pink
	/// uses magenta.
	/// </summary>
	public static string ColorStringGreen(string str) { return "<color=lime>" + str + "</color>"; }
	public static string ColorStringYellow(string str) { return "<color=yellow>" + str + "</color>"; }
	public static string ColorStringRed(string str) { return "<color=red>" + str + "</color>"; }
	public static string ColorStringPink(string str) { return "<color=magenta>" + str + "</color>"; }
	public static string ColorStringOrange(string str) { return "<color=orange>" + str + "</color>"; }
	public static string ColorStringCyan(string str) { return "<color=cyan>" + str + "</color>"; }

	/// <summary>
	/// Wraps text in a rich-text size tag of 20.
	/// </summary>
	public static string SizeStringLarge(string str) { return "<size=20>" + str + "</size>"; }

	#endregion

	#region ユーザ情報同期

	/// <summary>
	/// フレンド情報の更新
	/// </summary>
	protected void UpdateFriendData()
	{
		// Rebuilds friend data from the response: the user_friends table is emptied directly, each
		// received friend is written back, and cached friends missing from the response are then
		// deleted.
		var dataUserManager = DRDataManager.Instance.UserManager;
		var dataUnitManager = DRDataManager.Instance.UnitManager;

		// マネージャを経由せず、テーブルを直で操作する. リロード時のリスト生成時に既存の情報と調査する的な所が一杯ありそうだが効率はめちゃくちゃいい
		DRDatabaseManager.Instance.ExecuteNonQuery("DELETE FROM user_friends");
		List<long> ReceivedFriendIDs = new List<long>();

		// フレンドのテーブルの更新
		foreach (var friend in this.json.friends.user_friends)
		{
			// For each received friend other than the player selected in DRHelperSelectData, old
			// leader units are deleted before the new ones are written, so stale units don't
			// remain; every friend's record is then replaced.
			var friendID = DRUtility.Data.GetIDFromCsv(friend.user);
			
			// ユーザー情報と同期する対象の人ならば、過去のフレンドユニットは不要なので削除
			// ここでobjectをキャストしているのは、nullでも等価ならば弾いてくれる為.
			if((object)DRTemporaryGameData.DRHelperSelectData.SelectPlayerData == null || DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID != friendID)
			{
				var playerData = dataUserManager.GetPlayer(friendID, true);
				// Self情報を見に行った時などに起こる.初めて通信した時にnull、2回目以降は、通信した側の強さを見に行こうと思った時に起こる.
				if(playerData != null)
				{
					foreach(var unitInstance in playerData.LeaderUnits)
					{
						dataUnitManager.DeleteOtherPlayerUnits(unitInstance.ID);
					}
				}
				// 新しくフレンドユニットの生成
				foreach (var leaderUnit in friend.leader_units)
				{
					dataUnitManager.ReplaceOtherPlayerUnitRecord(leaderUnit);
				}
			}

			// フレンドの情報の更新 換装情報が格納される. ユニット情報は強さを見に行った時に取得できる為、ここで生成する必要はない.
			dataUserManager.ReplaceFriendRecord(friend.user, friend.user_friend);

			// 受け取ったIDのリストを作成.
			ReceivedFriendIDs.Add(friendID);
		}

		// Collects cached friend IDs absent from the response before deleting them, so FriendDict
		// isn't changed while it is being enumerated.
		var newFriendsID = new List<long>();
		// 受け取ったIDと、現在キャッシュしているFriendIDを比較し新しいか古いか区分けする.

		foreach (var friend in dataUserManager.FriendDict)
		{
			if (!ReceivedFriendIDs.Contains(friend.Key))
			{
				newFriendsID.Add(friend.Key);
			}
		}

		// 古いフレンドの情報を削除する.
		foreach (var newFriendID in newFriendsID)
		{
			dataUserManager.DeleteFriendRecord(newFriendID);
		}


		// フレンドリクエストの取得 リクエストのリストを更新する. 意図しないリストで保持されている事はあり得ない.
		var friendRequests = new List<string>();
		// Pending requests replace the received-request list wholesale, and each requester's
		// player and leader unit data is stored as well.
		foreach (var friendRequest in this.json.friends.pending_user_friend_requests)
		{
			friendRequests.Add(friendRequest.user_friend_request);

			// NOTE: これを呼ばないとAPIの不整合になったりするから呼ぶ
			DRNetworkUtility.User.ReplaceOtherPlayerData(friendRequest.user, friendRequest.leader_unit, friendRequest.leader_unit_equipment, true);
		}
		dataUserManager.ResetFriendRequestsRecv(friendRequests);
	}

	/// <summary>
	/// 当選者情報の更新
	/// </summary>
	protected void UpdateGachaWinnerData()
	{
		// When the data manager or its economy manager isn't ready, the winners are kept in
		// temporary game data instead.
		if (DRDataManager.Instance != null && DRDataManager.Instance.EconomyManager != null)
		{
			DRDataManager.Instance.EconomyManager.ResetGachaWinners();

			foreach (var gw in this.json.gacha_winners)
			{
				DRDataManager.Instance.EconomyManager.AddGachaWinner(gw.user_name, gw.base_unit_id);
			}
		}
		else
		{
			DRTemporaryGameData.DataSystem.gacha_winners = this.json.gacha_winners;
		}
	}

	protected void UpdateAchievedMission()
	{
		// Each achieved mission id is added in order; a missing array adds nothing.
		if (json != null && json.achieve_mission_ids != null)
		{
			for (int i = 0; i < json.achieve_mission_ids.Length; ++i)
			{
				DRDataEconomyManager.AddLatestCompleteMissionID(json.achieve_mission_ids[i]);
			}
		}
	}
	#endregion
}
