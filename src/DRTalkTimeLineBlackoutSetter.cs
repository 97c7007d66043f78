/// <summary>
/// 会話の時系列データ変更通知に対応した黒背景Tweener設定コンポーネント.
/// </summary>
public class DRTalkTimeLineBlackoutSetter : DRObserverSyncComponentBase<TweenColor>
{
	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		//	ここのデータが初期値のままだったら何もしない
		if(data.BlackOut==DRData.DRDataTalkTimeline.StateType.None){
			// None means this timeline entry leaves the blackout state untouched.
			return;
		}

		// Plays the color tween forward for True and backward for False.
		refContent.Play(data.BlackOut == DRData.DRDataTalkTimeline.StateType.True);
	}
}
