using UnityEngine;

/// <summary>
/// バージョンアップポップアップ外観管理スクリプト
/// </summary>
public class DRCommunicationVersionUpPopUpWindow : DRPopUpWindowBase
{
	/// <summary>
	/// Stays null until SettingURL is called.
	/// </summary>
	private string StoreURL;


	// Update is called once per frame
	void Update()
	{
		// 戻るボタン押下
		if ( IsPushingAndroidBackButton() )
		{
			// The back key opens the store instead of dismissing the popup, so the update prompt
			// cannot be skipped this way.
			this.OnVersionUpButtonClick();
		}
	}

	/// <summary>
	/// ストアURL設定
	/// </summary>
	public void SettingURL( string url )
	{
		this.StoreURL = url;
	}

	/// <summary>
	/// バージョンアップボタン押下処理
	/// </summary>
	public void OnVersionUpButtonClick()
	{
		// URL開く
		Application.OpenURL( this.StoreURL );
	}
}
