/*
 * Moves the bound Transform to the entry's PosX and PosY on each talk timeline change, keeping any
 * axis left null.
 */
using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知に対応した座標設定コンポーネント.
/// </summary>
public class DRTalkTimeLineWindowPositionSetter : DRObserverSyncComponentBase<Transform>
{
	 /// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		refContent.localPosition = GetPosition(data);
	}

	/// <summary>
	/// 座標を返す(nullはデフォルト値を返す).
	/// </summary>
	private Vector3 GetPosition(DRData.DRDataTalkTimeline data)
	{
		// Starting from the current position keeps an axis whose value is null: PosX 120 with PosY
		// null at (0, 40, 0) gives (120, 40, 0).
		Vector3 position = refContent.localPosition;
		
		// X座標
		if(data.PosX != null){
			position.x = (float)data.PosX;
		}
		
		// Y座標
		if(data.PosY != null){
			position.y = (float)data.PosY;
		}
		return position;
	}
}
