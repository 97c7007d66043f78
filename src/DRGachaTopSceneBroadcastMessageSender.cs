/*
 * Relays swipe stop and start requests from a button as scene broadcasts, so pressing a button
 * pauses swipe detection and releasing it resumes detection.
 */
using UnityEngine;

public class DRGachaTopSceneBroadcastMessageSender : DRUIMonoBehaviour
{
#region ボタンメソッド
	
	/// <summary> スワイプ判定を止める時のイベント呼び出し.</summary>
	public void _OnStopSwipeCheck( GameObject button )
	{
		BroadcastMessage( button , DRGachaSceneConstants.StopSwipeCheckMessage , SendMessageOptions.DontRequireReceiver );
	}

	/// <summary> ガチャボタンを離した時のイベント呼び出し.</summary>
	public void _OnStartSwipeCheck( GameObject button )
	{
		BroadcastMessage( button , DRGachaSceneConstants.StartSwipeCheckMessage , SendMessageOptions.DontRequireReceiver );
	}
	
#endregion	
}
