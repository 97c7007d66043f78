using UnityEngine;

/// <summary>
/// 通信エラー系ポップアップ外観管理スクリプト（ボタンは DRPopUpAttachmentBox が持つ）
/// </summary>
public class DRCommonErrorPopUpWindow : DRPopUpWindowBase
{
	/// <summary>
	/// エラーメッセージを表示するラベル
	/// </summary>
	public UILabel ErrorMessageLabel;

	/// <summary>
	/// エラーメッセージ設定
	/// </summary>
	public void SettingErrorData( string errorMessage )
	{
		this.ErrorMessageLabel.text = errorMessage;
	}
}
