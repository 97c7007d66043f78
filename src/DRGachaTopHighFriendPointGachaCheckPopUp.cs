/*
 * A yes/no confirmation popup for the high friend-point gacha. Initialize sets the description.
 * Yes or No records the choice in IsYesButtonClick and closes the window, and the info button
 * opens a web view popup for the active high-point table's URL.
 */
using UnityEngine;


/// <summary>
/// ガチャトップシーンの高フレンドポイントガチャの確認PopUpを操作するクラス
/// </summary>
public class DRGachaTopHighFriendPointGachaCheckPopUp : DRPopUpWindowBase
{
	#region SerializeField

	/// <summary>
	/// 説明文への参照
	/// </summary>
	[SerializeField]
	private UILabel RefDescriptionLabel;

	/// <summary>
	/// WebViewのPopUpオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefWebViewPopUpObj;

	#endregion

	/// <summary>
	/// 「はい」ボタンが押されたかどうか
	/// </summary>
	public bool IsYesButtonClick
	{
		get;
		// Set before ClosePopUpWindow in both handlers, so the choice can be read once the window
		// has closed; it is false until Yes is pressed.
		private set;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="description">説明文</param>
	public void Initialize(string description)
	{
		this.RefDescriptionLabel.text = description;
	}
	
	/// <summary>
	/// 「はい」ボタン押下時
	/// </summary>
	public void OnYesButtonClick()
	{
		this.IsYesButtonClick = true;
		this.ClosePopUpWindow();
	}

	/// <summary>
	/// 「いいえ」ボタン押下時
	/// </summary>
	public void OnNoButtonClick()
	{
		this.IsYesButtonClick = false;
		this.ClosePopUpWindow();
	}

	/// <summary>
	/// 「もっと詳しく知る」ボタン押下時
	/// </summary>
	public void OnGachaInfoButtonClick()
	{
		// Without an active high friend-point table there is no URL, and the button does nothing.
		if (DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable == null)
		{
			return;
		}

		// Opens the table's URL under this popup's transform with a localized title, at System
		// priority.
		DRWebViewSceneController.CreateWebViewPopUp(
			DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable.Url
			, Localization.Get("Gacha_GoTo_GachaInfo")
			, this.RefWebViewPopUpObj
			, base.gameObject.transform
			, true
			, null
			, DRCommonPopUpUIBase.EPriorityLevel.System
		);
	}
}
