using UnityEngine;

/// <summary>
/// 下部フッターボタン押下時のメッセージを受け取るクラス
/// </summary>
public class DRGachaTopFutterButtonMessageReceiver : DRUIMonoBehaviour
{
	#region SerializeField

	//タブ管理クラス
	[SerializeField]
	private DRGachaTopTabManager refTabManager;

	#endregion
	
	/// <summary>
	/// フレンドガチャ フッターボタン押下時
	/// </summary>
	public void _OnClickFriendGachaFutterButton()
	{
		// All four footer handlers go through the tab manager with their own type.
		refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.Friend);
	}

	/// <summary>
	/// レア出現仕様表 フッターボタン押下時
	/// </summary>
	public void _OnClickRareGachaFutterButton()
	{
		// RareList opens the rare appearance table.
		refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.RareList);
	}

	/// <summary>
	/// チケットガチャ対象リスト フッターボタン押下時
	/// </summary>
	public void _OnClickTicketGachaFutterButton()
	{
		// Ticket lists the ticket gacha targets.
		refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.Ticket);
	}

	/// <summary>
	/// 欠片交換所 フッターボタン押下時
	/// </summary>
	public void _OnClickFragmentSoulFutterButton()
	{
		// FragmentSoul opens the exchange.
		refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.FragmentSoul);
	}
}
