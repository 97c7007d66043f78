/*
 * Copies the left or right reference's local rotation onto the bound Transform according to the
 * entry's IconSideType.
 */
using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知に対応した回転設定コンポーネント.
/// </summary>
public class DRTalkTimeLineRotateSetterFromSideType : DRObserverSyncComponentBase<Transform>
{
	/// <summary>
	/// SideType(左)設定.
	/// </summary>
	[SerializeField]
	private Transform refLeftRotate;

	/// <summary>
	/// SideType(右)設定.
	/// </summary>
	[SerializeField]
	private Transform refRightRotate;

	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		// Without a side value, the rotation stays as it is.
		if (!data.IconSideType.HasValue) return;

		// Side 0 picks the left reference; any other value, such as 1, picks the right.
		Transform setRotate = data.IconSideType.Value == 0 ? refLeftRotate : refRightRotate;

		refContent.localRotation = setRotate.localRotation;
	}
}
