/*
 * Moves the bound Transform to the left or right anchor's local position according to the entry's
 * IconSideType.
 */
using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知に対応した座標設定コンポーネント.
/// </summary>
public class DRTalkTimeLinePositionSetterFromSideType : DRObserverSyncComponentBase<Transform>
{
	/// <summary>
	/// SideType(左)設定.
	/// </summary>
	[SerializeField]
	private Transform refLeftPosition;

	/// <summary>
	/// SideType(右)設定.
	/// </summary>
	[SerializeField]
	private Transform refRightPosition;

	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		// Without a side value, the position stays as it is.
		if (!data.IconSideType.HasValue) return;

		// Side 0 picks the left anchor; any other value, such as 1, picks the right.
		Transform setPosition = data.IconSideType.Value == 0 ? refLeftPosition : refRightPosition;

		refContent.localPosition = setPosition.localPosition;
	}
}
