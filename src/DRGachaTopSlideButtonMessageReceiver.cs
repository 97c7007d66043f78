/*
 * Turns clicks on the right and left tab slide buttons into scene broadcast messages, sent from
 * the clicked button with no receiver required.
 */
using UnityEngine;

public class DRGachaTopSlideButtonMessageReceiver : DRUIMonoBehaviour
{

#region ボタンメソッド
	
	/// <summary> 右ボタン押した時のイベント呼び出し.</summary>
	private void _OnClickTabSlideRightButton( GameObject button)
	{
		BroadcastMessage(button , DRGachaSceneConstants.ClickTabSlideRightButtonMessage , SendMessageOptions.DontRequireReceiver);
	}

	/// <summary> 左ボタン押した時のイベント呼び出し.</summary>
	private void _OnClickTabSlideLeftButton( GameObject button)
	{
		BroadcastMessage(button , DRGachaSceneConstants.ClickTabSlideLeftButtonMessage , SendMessageOptions.DontRequireReceiver);
	}
	
#endregion
}
