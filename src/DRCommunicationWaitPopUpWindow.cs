using UnityEngine;

/// <summary>
/// 待機ポップアップ外観管理スクリプト
/// </summary>
public class DRCommunicationWaitPopUpWindow : DRPopUpWindowBase
{
	// タイトル用ラベル
	public UILabel RefTitleLabel;

	// Update is called once per frame
	void Update()
	{
		// 表示中は入力処理を行わない
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(string title)
	{
		// RefTitleLabel must be assigned on the prefab, otherwise this line throws.
		this.RefTitleLabel.text = title;
	}
}
