using UnityEngine;

/// <summary>
/// メンテナンス告知ポップアップ外観管理スクリプト
/// </summary>
public class DRCommunicationMaintenancePopUpWindow : DRPopUpWindowBase
{
	/// <summary>
	/// メンテナンス期間を表示するラベル
	/// </summary>
	public UILabel PeriodLabel;

	/// <summary>
	/// お知らせ文を表示するラベル
	/// </summary>
	public UILabel MessageLabel;

	// Update is called once per frame
	void Update()
	{
		// 戻るボタン押下
		if ( IsPushingAndroidBackButton() )
		{
			this.OnCloseButtonClick();
		}
	}

	/// <summary>
	/// メンテナンス情報設定
	/// </summary>
	public void SettingMaintenanceData( System.DateTime startTime, System.DateTime endTime, string message )
	{
		this.PeriodLabel.text = startTime.ToString( "yyyy/MM/dd HH:mm" ) + " ～ " + endTime.ToString( "yyyy/MM/dd HH:mm" );
		this.MessageLabel.text = message;
	}

	/// <summary>
	/// 閉じるボタン押下処理
	/// </summary>
	public void OnCloseButtonClick()
	{
		this.ClosePopUpWindow();
	}
}
