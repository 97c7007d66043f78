/*
 * Shows the speaker's name in the bound label; null element data or an empty name leaves the
 * previous text in place.
 */
using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知に対応した名前ラベル設定コンポーネント.
/// </summary>
public class DRTalkTimeLineNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		if (data.TalkElementData == null) return;
		if (string.IsNullOrEmpty(data.TalkElementData.TalkChara.Name)) return;

		refContent.text = data.TalkElementData.TalkChara.Name;
	}
}
