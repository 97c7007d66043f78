using UnityEngine;

/// <summary>
/// リトライ中ポップアップ外観管理スクリプト
/// </summary>
public class DRCommunicationRetryPopUpWindow : DRPopUpWindowBase
{
	// Update is called once per frame
	void Update()
	{
		// 表示中は入力処理を行わない
	}
}
