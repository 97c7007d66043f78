/*
 * Updates the login bonus message label and plays a slide sound. It shows the all-complete text
 * when isAllComplete is set, and otherwise the acquisition message with the item name filled in.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ログインボーナスで受け取るアイテムのメッセージ制御クラス
/// </summary>
public class DRHomeLoginBonusItemMessage : MonoBehaviour
{
	/// <summary>
	/// メッセージラベル
	/// </summary>
	public UILabel RefMessageLabel;
	#region ログインボーナスの受け取りメッセージの更新処理 - - - - - - - - - - - - -

	/// <summary>
    /// ログインボーナスの受け取りメッセージの更新処理
	/// </summary>
    /// <param name="itemName">アイテム名</param>
	public void UpdateItemMessageLabel(string itemName, bool isAllComplete = false)
	{
		// 効果音
		SysGame.Sound.PlaySE("SE_UI_Slide",null);

		// When isAllComplete is true, itemName is not used.
		if(isAllComplete)
		{
			RefMessageLabel.text = Localization.Get("LoginBonus_All_Complete");
		}
		else
		{
			RefMessageLabel.text = string.Format(Localization.Get("LoginBonus_AcquisitionMessage"),  itemName);
		}
    }

	#endregion ログインボーナスの受け取りメッセージの更新処理 - - - - - - - - - - - - -
}
