/// <summary>
/// 会話の時系列データ変更通知に対応した表示Tweener設定コンポーネント.
/// </summary>
public class DRTalkTimeLineVisibilitySetter : DRObserverSyncComponentBase<TweenAlpha>
{
	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		// None leaves the window's current visibility untouched.
		if(data.Visibility == DRData.DRDataTalkTimeline.StateType.None){
			return;
		}
		// Plays the alpha tween forward for True and backward for False.
		refContent.Play(data.Visibility == DRData.DRDataTalkTimeline.StateType.True);
	}
}
