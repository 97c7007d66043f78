/*
 * Fills the friend point label once when the scene starts, with the CheckValueCountStop value for
 * the current friend points; it is not refreshed later.
 */
using UnityEngine;

/// <summary>
/// ガチャトップシーンのフレンドガチャ(ポイントガチャ)の現在の所持ポイントを操作する
/// </summary>
public class DRGachaTopFriendPointLabelSetter : MonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// ポイントラベル参照
	/// </summary>
	[SerializeField]
	private UILabel refLabel;

	#endregion

	/// <summary>
	/// シーン開始完了時、初期化する
	/// </summary>
	private void OnStartScene()
	{
		// Shows the value after the FriendPoint count-stop check, not the raw amount.
		this.refLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString();
	}
}
