/*
 * Builds communication popups: waiting, several error kinds, retrying, maintenance notices and
 * version-up notices. Every Create method follows the same order. It instantiates a prefab under
 * this object, takes default settings from DRPopUpUtility, sets the priority, panel, buttons and
 * callbacks, hands that same settings object to the window component, fills in the content, and
 * finally calls DRPopUpUtility.Add. Closing always passes the identical settings object to
 * DRPopUpUtility.Close, either from a button delegate or by finding the window among this object's
 * children. Inst stays unset until Start runs.
 */
using UnityEngine;

/// <summary>
/// 通信共通ポップアップ制御クラス
/// </summary>
public class DRCommunicationPopUpUtility : MonoBehaviour
{
	// プレハブ - Wait
	public GameObject RefCommunicationWaitPopUpObj = null;
	// プレハブ - Error
	public GameObject RefCommunicationErrorPopUpObj = null;
	// プレハブ - Retry
	public GameObject RefCommunicationRetryPopUpObj = null;
	// プレハブ - 共通エラー
	public GameObject RefCommonErrorPopUpObj = null;
	// プレハブ - メンテナンス告知
	public GameObject RefMaintenancePopUpObj = null;
	// プレハブ - バージョンアップ
	public GameObject RefAppVersionUpPopUpObj = null;

	/// <summary>
	/// コールバック用デリゲート
	/// </summary>
	public delegate void OnClickEvent();

	/// <summary>
	/// クラスインスタンス
	/// </summary>
	public static DRCommunicationPopUpUtility Inst { get; protected set; }

	// Use this for initialization
	void Start()
	{
		// インスタンス取得
		Inst = this;
	}


	/// <summary>
	/// NOWボタンタップ時に表示するポップアップを閉じる
	/// </summary>
	public void OnNowPopUpClose()
	{
		// 生成済みの表示を取得
		DRCommunicationWaitPopUpWindow waitPopup = base.gameObject.GetComponentInChildren<DRCommunicationWaitPopUpWindow>();

		// GetComponentInChildren returns a single match, so if several wait popups exist under
		// this object, one call closes only one of them. If none is found, the call does nothing.
		if (waitPopup != null)
		{
			// 閉じる
			DRPopUpUtility.Close(waitPopup.Settings);
		}
	}

	/// <summary>
	/// 待機ポップアップを表示する
	/// </summary>
	public void CreateCommunicationWaitPopUp()
	{
		// Uses the localized default title. The overload below does all the work.
		this.CreateCommunicationWaitPopUp(Localization.Get("Communication_Wait_Title"));
	}

	/// <summary>
	/// 待機ポップアップを表示する
	/// </summary>
	public void CreateCommunicationWaitPopUp(string titleName)
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate(this.RefCommunicationWaitPopUpObj, base.gameObject.transform);

		// パネル設定
		DRPopUpAttachmentBox.Settings Settings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
		// Every popup built here uses the Communication priority level.
		Settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		// The prefab root must carry a UIPanel; otherwise Panel is null.
		Settings.Panel = popUpObj.GetComponent<UIPanel>();
		// 流動的に位置を変更したいので、このフラグをfalseにしてLocationを設定する
		Settings.CenterPanel = false;
		// 中央に配置する
		Settings.CenterX = true;
		// Adds 30 units of padding on all four sides. The error and retry variants use the same
		// value.
		Settings.PanelPadding = new Vector4(30, 30, 30, 30);
		// ボタン数
		Settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.None;

		// 待機画面設定・初期化
		DRCommunicationWaitPopUpWindow window = popUpObj.GetComponent<DRCommunicationWaitPopUpWindow>();
		// The window keeps this exact settings object, so OnNowPopUpClose can later pass
		// window.Settings to Close and match what Add registered.
		window.Settings = Settings;
		// Puts the title into the window's label before the popup is shown.
		window.Initialize(titleName);

		// 表示する
		DRPopUpUtility.Add(Settings);
	}
	/// <summary>
	/// エラーポップアップを表示する
	/// </summary>
	public void CreateCommonErrorPopUp(string errorMessage)
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate(this.RefCommonErrorPopUpObj, base.gameObject.transform);

		// Declared before the delegate so the anonymous method captures this local and closes
		// exactly this popup, not another one.
		DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

		// ボタン押下時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType)
			{
				// Button1 only closes the popup. The caller gets no callback and no close
				// delegate.
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// ポップアップを閉じる
					DRPopUpUtility.Close(ErrorPopupSettings);
					break;
				// Any other button value is ignored, and the popup stays open.
				default:
					// 不正なボタンタイプ
					break;
			}
		};


		// パネル設定
		ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		ErrorPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
		ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
		// ボタン数
		ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		// Button1 is blue and labelled with the localized "close" text.
		ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		ErrorPopupSettings.Button1Text = Localization.Get("Common_Close");
		// バックボタン有効化
		ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		// The error variants all share this button padding of (30, 0, 30, 30).
		ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
		// Unlike the other error variants, this one sets no OnCloseDelegate.
		ErrorPopupSettings.OnClickDelegate = OnClickDelegate;


		// エラー画面設定
		DRCommonErrorPopUpWindow window = popUpObj.GetComponent<DRCommonErrorPopUpWindow>();
		window.Settings = ErrorPopupSettings;
		// Passes the message to the window after the window has received its settings.
		window.SettingErrorData(errorMessage);

		// 表示する
		DRPopUpUtility.Add(ErrorPopupSettings);
	}

	/// <summary>
	/// リトライ可能ポップアップを表示する
	/// </summary>
	public void CreateRetryErrorPopUp(string errorMessage, OnClickEvent onClickDelegateNoRetry, OnClickEvent onClickDelegateRetry, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate )
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate(this.RefCommonErrorPopUpObj, base.gameObject.transform);

		// Captured by the delegate below, as in CreateCommonErrorPopUp.
		DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

		// ボタン押下時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType)
			{
				// Button1 is the green Retry button. The retry callback runs before Close. If the
				// callback is null, a NullReferenceException is thrown before Close, so the popup
				// stays open.
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// リトライ有りデリゲート呼び出し
					onClickDelegateRetry();
					// ポップアップを閉じる
					DRPopUpUtility.Close(ErrorPopupSettings);
					break;

				// Button2 is the blue Close button. It runs the no-retry callback and then closes.
				case DRCommonPopUpUIBase.EButtonType.Button2:
					// リトライ無しデリゲート呼び出し
					onClickDelegateNoRetry();
					// ポップアップを閉じる
					DRPopUpUtility.Close(ErrorPopupSettings);
					break;

				// Any other button value leaves the popup open.
				default:
					// 不正なボタンタイプ
					break;
			}
		};


		// パネル設定
		ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		ErrorPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
		ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
		// ボタン数
		ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		// Two buttons here: Retry on Button1 and Close on Button2.
		ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		ErrorPopupSettings.Button1Text = Localization.Get("Common_Retry");
		ErrorPopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// BackButtonType is set to Button2 just below, which matches Close rather than Retry.
		ErrorPopupSettings.Button2Text = Localization.Get("Common_Close");
		// バックボタン有効化
		ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
		// The click delegates and the close delegate are separate. onCloseDelegate is handed to
		// the settings, not called from this method.
		ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
		// ポップアップが閉じる際の処理
		ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

		// エラー画面設定
		DRCommonErrorPopUpWindow window = popUpObj.GetComponent<DRCommonErrorPopUpWindow>();
		window.Settings = ErrorPopupSettings;
		window.SettingErrorData(errorMessage);

		// 表示する
		DRPopUpUtility.Add(ErrorPopupSettings);
	}

	/// <summary>
	/// バリデーションエラーポップアップ表示
	/// </summary>
	/// <param name="errorMessage"></param>
	/// <param name="onClickDelegate"></param>
	public void CreateValidationErrorPopUp(string errorMessage, OnClickEvent onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate )
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate(this.RefCommonErrorPopUpObj, base.gameObject.transform);

		// Same capture pattern: the delegate closes this popup's own settings.
		DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

		// ボタン押下時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType)
			{
				// Runs the caller's callback first, then closes. The button text is the localized
				// "close" text, even though the callback runs.
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// Yesデリゲート呼び出し
					onClickDelegate();
					// ポップアップを閉じる
					DRPopUpUtility.Close(ErrorPopupSettings);
					break;

				default:
					// 不正なボタンタイプ
					break;
			}
		};


		// パネル設定
		ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		ErrorPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
		ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
		// ボタン数
		ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// Same label and style as the common error popup. The difference is the caller callback
		// and the close delegate.
		ErrorPopupSettings.Button1Text = Localization.Get("Common_Close");
		// バックボタン有効化
		ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
		ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
		// ポップアップが閉じる際の処理
		ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

		// エラー画面設定
		DRCommonErrorPopUpWindow window = popUpObj.GetComponent<DRCommonErrorPopUpWindow>();
		window.Settings = ErrorPopupSettings;
		// The validation message is shown through the same error window component.
		window.SettingErrorData(errorMessage);

		// 表示する
		DRPopUpUtility.Add(ErrorPopupSettings);
	}
	/// <summary>
	/// アプリ内致命的エラー・ポップアップ表示
	/// </summary>
	/// <param name="errorMessage"></param>
	/// <param name="onClickDelegate"></param>
	/// <param name="onCloseDelegate"></param>
	public void CreateFatalErrorPopUp( string errorMessage, OnClickEvent onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate )
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate(this.RefCommonErrorPopUpObj, base.gameObject.transform);

		// Same structure as the other single-button error variants.
		DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

		// ボタン押下時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch( buttonType )
			{
				// Button1 runs the caller's callback, then closes.
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// Yesデリゲート呼び出し
					onClickDelegate();
					// ポップアップを閉じる
					DRPopUpUtility.Close(ErrorPopupSettings);
					break;

				default:
					// 不正なボタンタイプ
					break;
			}
		};


		// パネル設定
		ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		ErrorPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
		ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
		// ボタン数
		ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The button text uses the relogin key instead of close or retry.
		ErrorPopupSettings.Button1Text = Localization.Get("Communication_Error_Button_Relogin");
		// バックボタン有効化
		ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
		// Only this variant sets a fixed size, 564 by 392.
		ErrorPopupSettings.SizeOverride = new Vector2(564, 392);
		// Only this variant widens Button1, with a scale of 200.
		ErrorPopupSettings.Button1WidthScale = 200;
		ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
		// ポップアップが閉じる際の処理
		ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

		// エラー画面設定
		DRCommonErrorPopUpWindow window = popUpObj.GetComponent<DRCommonErrorPopUpWindow>();
		window.Settings = ErrorPopupSettings;
		// Fills in the message after the settings link is set, as in the other variants.
		window.SettingErrorData(errorMessage);

		// 表示する
		DRPopUpUtility.Add(ErrorPopupSettings);
	}

	/// <summary>
	/// ネットワークエラーポップアップを表示する
	/// </summary>
	public void CreateConnectionErrorPopUp(string errorMessage, OnClickEvent onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate )
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate(this.RefCommonErrorPopUpObj, base.gameObject.transform);

		// Same capture pattern as the other error popups.
		DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

		// ボタン押下時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType)
			{
				// Button1 runs the retry callback, then closes. Retry here is a single button,
				// unlike the two-button retry popup.
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// リトライデリゲート呼び出し
					onClickDelegate();
					// ポップアップを閉じる
					DRPopUpUtility.Close(ErrorPopupSettings);
					break;

				default:
					// 不正なボタンタイプ
					break;
			}
		};


		// パネル設定
		ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		ErrorPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
		ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
		// ボタン数
		ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The label uses the retry key, so the only button both retries and dismisses.
		ErrorPopupSettings.Button1Text = Localization.Get("Communication_Error_Retry");
		// バックボタン有効化
		ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
		ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
		// ポップアップが閉じる際の処理
		ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

		// エラー画面設定
		DRCommonErrorPopUpWindow window = popUpObj.GetComponent<DRCommonErrorPopUpWindow>();
		window.Settings = ErrorPopupSettings;
		// Passes the network error message to the shared error window.
		window.SettingErrorData(errorMessage);

		// 表示する
		DRPopUpUtility.Add(ErrorPopupSettings);
	}

	/// <summary>
	/// メンテナンス告知ポップアップを表示する
	/// </summary>
	public void CreateMaintenancePopUp( System.DateTime startTime, System.DateTime endTime, string Message, DRCommonPopUpUIBase.OnCloseDelegateType onClose  )
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate( this.RefMaintenancePopUpObj, base.gameObject.transform );

		// パネル設定
		DRPopUpOriginalBox.Settings Settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		// Uses the original-box defaults rather than the attachment-box defaults. No buttons or
		// click delegate are set here.
		Settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		Settings.Panel = popUpObj.GetComponent<UIPanel>();
		// 流動的に位置を変更したいので、このフラグをfalseにしてLocationを設定する
		Settings.CenterPanel = false;
		// With CenterPanel off, Location (0, 0) places the panel explicitly.
		Settings.Location = new Vector2( 0, 0 );

		// 終了処理
		Settings.OnCloseDelegate = onClose;

		// メンテナンス画面設定・初期化
		DRCommunicationMaintenancePopUpWindow window = popUpObj.GetComponent<DRCommunicationMaintenancePopUpWindow>();
		window.Settings = Settings;
		// Start time, end time and message go to the maintenance window for display.
		window.SettingMaintenanceData( startTime, endTime, Message );

		// 表示する
		DRPopUpUtility.Add(Settings);
	}

	/// <summary>
	/// バージョンアップ告知ポップアップを表示する
	/// </summary>
	public void CreateAppVersionUpPopUp( string appUrl, DRCommonPopUpUIBase.OnCloseDelegateType onClose )
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate( this.RefAppVersionUpPopUpObj, base.gameObject.transform );

		// パネル設定
		DRPopUpOriginalBox.Settings Settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		// Same original-box setup as the maintenance popup, with a different prefab and window.
		Settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		Settings.Panel = popUpObj.GetComponent<UIPanel>();
		// 流動的に位置を変更したいので、このフラグをfalseにしてLocationを設定する
		Settings.CenterPanel = false;
		// Explicit origin placement, as for maintenance.
		Settings.Location = new Vector2( 0, 0 );

		// 終了処理
		Settings.OnCloseDelegate = onClose;

		// バージョンアップ画面設定・初期化
		DRCommunicationVersionUpPopUpWindow window = popUpObj.GetComponent<DRCommunicationVersionUpPopUpWindow>();
		window.Settings = Settings;
		// The window stores the URL. Its version-up button and the Android back button both open
		// it with Application.OpenURL. If the URL is never set, OpenURL receives null.
		window.SettingURL( appUrl );

		// 表示する
		DRPopUpUtility.Add( Settings );
	}
	/// <summary>
	/// リトライ中ポップアップを表示する
	/// </summary>
	public void CreateConnectionRetryPopUp()
	{
		// インスタンス作成
		GameObject popUpObj = DRUtility.Instantiate( this.RefCommunicationRetryPopUpObj, base.gameObject.transform );

		// パネル設定
		DRPopUpAttachmentBox.Settings Settings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
		// Uses the attachment-box defaults with Communication priority, like the wait popup.
		Settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		Settings.Panel = popUpObj.GetComponent<UIPanel>();
		// Same 30-unit padding on every side as the other attachment-box popups.
		Settings.PanelPadding = new Vector4( 30, 30, 30, 30 );
		// ボタン数
		Settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.None;

		// リトライ中画面設定
		DRCommunicationRetryPopUpWindow window = popUpObj.GetComponent<DRCommunicationRetryPopUpWindow>();
		// No buttons or callbacks are set, and the window's Update ignores input. The popup is
		// removed through CloseConnectionRetryPopUp.
		window.Settings = Settings;

		// 表示する
		DRPopUpUtility.Add( Settings );
	}

	/// <summary>
	/// リトライ中ポップアップを閉じる
	/// </summary>
	public void CloseConnectionRetryPopUp()
	{
		// 生成済みの表示を取得
		DRCommunicationRetryPopUpWindow retryPopup = base.gameObject.GetComponentInChildren<DRCommunicationRetryPopUpWindow>();

		// Works like OnNowPopUpClose: one matching child is closed per call, and none found means
		// no action.
		if( retryPopup != null )
		{
			// 閉じる
			DRPopUpUtility.Close( retryPopup.Settings );
		}
	}
}
