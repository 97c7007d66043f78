/*
 * Shows the current line of dialogue; null element data or empty text leaves the label as it was.
 */
using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知に対応したセリフラベル設定コンポーネント.
/// </summary>
public class DRTalkTimeLineSerifLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		if (data.TalkElementData == null) return;
		if (string.IsNullOrEmpty(data.TalkElementData.Serif)) return;

		// Turns each literal backslash-n pair from the data into a real line break.
		refContent.text = data.TalkElementData.Serif.Replace("\\n", "\n");
	}
}
