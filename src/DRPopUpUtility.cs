/*
 * Static entry point for popups: it finds the scene's DRPopUpUIManager by object name, forwards
 * Add, Close and CloseAll to it, and builds message box settings for common cases.
 * CreateAlertPopup and CreateYesNoPopup fill in the settings and add them at once. The NotAdd and
 * two-button builders only return settings, which the caller can adjust and then pass to Add.
 * Returned settings can later be passed to Close, which reads only their PriorityLevel.
 * IsCreatedPopUp is written by the manager every frame.
 */
using UnityEngine;

/// <summary>
/// ポップアップ周りのUtilityクラス.
/// 
/// ・メッセージポップアップの表示
/// 
/// </summary>
public static class DRPopUpUtility
{

	/// <summary>
	/// UI Manager.
	/// </summary>
	static private DRPopUpUIManager UIManager = null;

	/// <summary>
	/// ポップアップUIマネージャー.
	/// </summary>
	static private DRPopUpUIManager PopUpUIManager
	{
		get
		{
			// Unity's overloaded null check is also true for a destroyed manager, so after the
			// cached one is destroyed the next access searches by name again.
			if (UIManager == null)
			{
				// GameObject.Find only returns active objects, so an inactive root leads to the
				// warning below.
				GameObject popUpRoot = GameObject.Find(GameObjectName);
				if (popUpRoot != null)
				{
					UIManager = popUpRoot.GetComponent<DRPopUpUIManager>();
				}
			}

			if (UIManager == null)
			{
				Debug.LogWarning("02_CommonPopUpRootが見つかれませんでした。");
			}

			// Returns null after the warning, and the next access searches again.
			return UIManager;
		}
	}

	const string GameObjectName = "02_CommonPopUpRoot";

	public enum ButtonClickType
	{
		None,							//ボタンクリックなし
		Button1Click,					//1個目のボタンクリック
		Button2Click,					//2個目のボタンクリック
	}

	/// <summary>
	/// Set every frame by DRPopUpUIManager.Update; true when any layer root has at least one child.
	/// </summary>
	public static bool IsCreatedPopUp;  //ポップアップが生成されているか.

	/// <summary>
	/// メッセージ用のポップアップの設定取得.
	/// </summary>
	/// <returns>設定情報</returns>
	public static DRCommonPopUpMessageBox.Settings GetDefaultPopupMessageBoxSettings()
	{
		return new DRCommonPopUpMessageBox.Settings();
	}

	/// <summary>
	/// 添付ファイル用のポップアップの設定取得.
	/// </summary>
	/// <returns>設定情報</returns>
	public static DRPopUpAttachmentBox.Settings GetDefaultPopupAttachmentBoxSettings()
	{
		return new DRPopUpAttachmentBox.Settings();
	}

	/// <summary>
	/// オリジナルのポップアップの設定取得.
	/// </summary>
	/// <returns>設定情報</returns>
	public static DRPopUpOriginalBox.Settings GetDefaultOriginalPopupSettings()
	{
		return new DRPopUpOriginalBox.Settings();
	}

	/// <summary>
	/// ポップ表示に追加する.
	/// </summary>
	/// <param name="PopUpSettings">ポップの設定</param>
	public static void Add(DRCommonPopUpUIBase.Settings PopUpSettings)
	{
		PopUpUIManager.Add(PopUpSettings);
	}

	/// <summary>
	/// ポップアップ削除.
	/// </summary>
	/// <param name="PopUpSettings">ポップの設定</param>
	public static void Close(DRCommonPopUpUIBase.Settings PopUpSettings)
	{
		PopUpUIManager.Close(PopUpSettings);
	}

	/// <summary>
	/// 全部消す.
	/// </summary>
	public static void CloseAll()
	{
		PopUpUIManager.CloseAll();
	}

	/// <summary>
	/// シンプルなメッセージポップアップの表示.
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="message">表示文字列</param>
	/// <param name="button">ボタン表記文字列</param>
	/// <param name="style">ボタンのスタイル</param>
	/// <param name="priorityLevel">ポップアップ表示階層</param>
	/// <param name="closeDelegate">クローズ後callDelegate</param>
	/// <returns>設定</returns>
	public static DRCommonPopUpMessageBox.Settings CreateAlertPopup(string title, string message, string button, DRCommonPopUpFrameBase.EButtonStyle style, DRCommonPopUpUIBase.EPriorityLevel priorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null)
	{
		// Uses a title size of 30 and a message size of 26.
		return CreateAlertPopup(title, 30, message, 26, button, style, priorityLevel, closeDelegate);
	}

	/// <summary>
	/// シンプルなメッセージポップアップの表示.
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="titleSize">タイトル文字サイズ</param>
	/// <param name="message">表示文字列</param>
	/// <param name="messageSize">表示文字サイズ</param>
	/// <param name="button">ボタン表記文字列</param>
	/// <param name="style">ボタンのスタイル</param>
	/// <param name="priorityLevel">ポップアップ表示階層</param>
	/// <param name="closeDelegate">クローズ後callDelegate</param>
	/// <returns>設定</returns>
	public static DRCommonPopUpMessageBox.Settings CreateAlertPopup(string title, int titleSize, string message, int messageSize, string button, DRCommonPopUpFrameBase.EButtonStyle style, DRCommonPopUpUIBase.EPriorityLevel priorityLevel, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null)
	{
		DRCommonPopUpMessageBox.Settings settings = GetDefaultPopupMessageBoxSettings();
		// A null or empty title leaves Title and TitleSize at their defaults, so titleSize is
		// ignored in that case.
		if (!string.IsNullOrEmpty(title))
		{
			settings.Title = title;
			settings.TitleSize = titleSize;
		}

		settings.Message = message;
		settings.MessageSize = messageSize;
		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		settings.Button1Text = button;
		settings.Button1Style = style;
		settings.PriorityLevel = priorityLevel;
		// The back key acts as the single button.
		settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

		settings.OnCloseDelegate = closeDelegate;

		// Added before returning; the returned settings can be passed to Close later, which reads
		// only PriorityLevel.
		Add(settings);

		return settings;
	}

	//ポップアップを出さないアラート
	public static DRCommonPopUpMessageBox.Settings CreateAlertPopupNotAdd(string title, string message, string button, DRCommonPopUpFrameBase.EButtonStyle style, DRCommonPopUpUIBase.EPriorityLevel priorityLevel, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null)
	{
		// Unlike CreateAlertPopup, this sets no text sizes and does not add the popup; the caller
		// must pass the result to Add.
		DRCommonPopUpMessageBox.Settings settings = GetDefaultPopupMessageBoxSettings();
		if (!string.IsNullOrEmpty(title))
		{
			settings.Title = title;
		}

		settings.Message = message;
		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		settings.Button1Text = button;
		settings.Button1Style = style;
		settings.PriorityLevel = priorityLevel;
		settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

		settings.OnCloseDelegate = closeDelegate;


		return settings;
	}

	/// <summary>
	/// インスペクタ触らない版のYesNo.
	/// </summary>
	/// <param name="title">Title</param>
	/// <param name="message">Message</param>
	/// <param name="onClickDelegate">Onclickdelegate</param>
	/// <param name="onCloseDelegate">Onclosedelegate</param>
	/// <param name="backButtonType">バックボタンタイプ</param>
	/// <returns>base settings</returns>
	public static DRCommonPopUpMessageBox.Settings CreateYesNoPopup(string title, string message, DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType)
	{
		var settings = CreateYesNoPopupNotAdd(title, message, onClickDelegate, onCloseDelegate, backButtonType);
		Add(settings);
		return settings;
	}

	/// <summary>
	/// インスペクタ触らない版のYesNo.
	/// </summary>
	/// <param name="title">Title</param>
	/// <param name="message">Message</param>
	/// <param name="onClickDelegate">Onclickdelegate</param>
	/// <param name="onCloseDelegate">Onclosedelegate</param>
	/// <param name="backButtonType">バックボタンタイプ</param>
	/// <returns>base settings</returns>
	public static DRCommonPopUpMessageBox.Settings CreateYesNoPopupNotAdd(string title, string message, DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType)
	{
		// PriorityLevel is not set here, so it keeps the default of the Settings constructor; a
		// caller that needs another layer sets it before Add.
		DRCommonPopUpMessageBox.Settings settings = GetDefaultPopupMessageBoxSettings();
		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		if (!string.IsNullOrEmpty(title))
		{
			settings.Title = title;
		}

		settings.Message = message;

		// Yes is button 1 and No is button 2; the back key acts as whichever button backButtonType
		// names.
		settings.Button1Text = Localization.Get("Common_Yes");
		settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		settings.Button2Text = Localization.Get("Common_No");
		settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

		settings.BackButtonType = backButtonType;

		settings.OnClickDelegate = onClickDelegate;
		settings.OnCloseDelegate = onCloseDelegate;

		return settings;
	}

	/// <summary>
	/// 2ボタンのメッセージポップアップの設定作成.
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="message">表示文字列</param>
	/// <param name="priorityLevel">優先度</param>
	/// <param name="button1Text">ボタン1の文字</param>
	/// <param name="button2text">ボタン2の文字</param>
	/// <param name="backButtonType">バックボタン</param>
	/// <param name="clickDelegate">クリックデリゲート</param>
	/// <param name="closeDelegate">クローズ後デリゲート</param>
	/// <returns>設定</returns>
	public static DRCommonPopUpMessageBox.Settings CreateTowButtonMessageBoxPopup(string title, string message, string button1Text, string button2text, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpUIBase.EPriorityLevel priorityLevel, DRCommonPopUpFrameBase.OnClickDelegateType clickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
	{
		DRCommonPopUpMessageBox.Settings settings = GetDefaultPopupMessageBoxSettings();

		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		// Title is assigned even when it is empty, unlike the other builders, which skip an empty
		// title.
		settings.Title = title;
		settings.Message = message;
		settings.Button1Text = button1Text;
		settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		settings.Button2Text = button2text;
		settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		settings.BackButtonType = backButtonType;
		settings.OnClickDelegate = clickDelegate;
		settings.OnCloseDelegate = closeDelegate;
		settings.PriorityLevel = priorityLevel;

		// Not added; the caller passes the result to Add.
		return settings;
	}
}
