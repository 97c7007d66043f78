/*
 * Turns the three exchange tab button clicks into a ModifiedExchangeTabType broadcast that carries
 * the new tab type. It skips the broadcast when the clicked type is already the current one in
 * DRTemporaryGameData.
 */
using UnityEngine;

/// <summary>
/// 欠片交換所のタブボタン押下時のメッセージを受け取るクラス
/// </summary>
public class DRGachaTopExchangeTabButtonMessageReceiver : DRUIMonoBehaviour
{
	/// <summary>
	/// 欠片交換所の英雄タブボタン押下時
	/// </summary>
	public void _OnClickExchangeTabHeroButton(GameObject button)
	{
		ChangeTabType(button, DRData.EExchangeType.Hero);
	}

	/// <summary>
	/// 欠片交換所の素材タブボタン押下時
	/// </summary>
	public void _OnClickExchangeTabMaterialButton(GameObject button)
	{
		ChangeTabType(button, DRData.EExchangeType.Material);
	}

	/// <summary>
	/// 欠片交換所のチケットタブボタン押下時
	/// </summary>
	public void _OnClickExchangeTabTicketButton(GameObject button)
	{
		ChangeTabType(button, DRData.EExchangeType.Ticket);
	}

	/// <summary>
	/// Nothing here writes the stored tab type; this only compares against it.
	/// </summary>
	private static void ChangeTabType(GameObject button, DRData.EExchangeType type)
	{
		//現在選択中なら、メッセージを送らない
		if (DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType == type)
		{
			return;
		}

		// Broadcast from the clicked button, with DontRequireReceiver, so the arrow, label,
		// texture and list handlers all get the new type.
		BroadcastMessage(button, DRGachaSceneConstants.ModifiedExchangeTabTypeMessage, type, SendMessageOptions.DontRequireReceiver);
	}

}
