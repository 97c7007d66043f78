/*
 * Shows or hides the badges on the rare, ticket and exchange footer buttons. It checks them on
 * scene start and again on each footer change. Selecting a footer first records in DRPlayerPrefs
 * that the badge was seen, then rechecks all three badges and updates the shared gacha badge.
 */
using UnityEngine;

/// <summary>
/// ガチャトップシーンのフッターボタンのバッジアイコンを操作するクラス
/// </summary>
public class DRGachaTopFutterBadgeIconController : MonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// レアガチャバッジアイコンへの参照
	/// </summary>
	[SerializeField]
	GameObject RefRareGachaBadgeIconObj;

	/// <summary>
	/// チケットガチャバッジアイコンへの参照
	/// </summary>
	[SerializeField]
	GameObject RefTicketGachaBadgeIconObj;

	/// <summary>
	/// 欠片交換所バッジアイコンへの参照
	/// </summary>
	[SerializeField]
	GameObject RefExchangeRewardBadgeIconObj;

	#endregion

	/// <summary>
	/// ガチャ種別（下ボタン）のアイコンの更新が必要かどうかチェック
	/// </summary>
	private void OnStartScene()
	{
		this.CheckBadgeIcon();
	}

	/// <summary>
	/// ガチャ種別（下ボタン）のアイコンの更新が必要かどうかチェック
	/// </summary>
	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		switch (arg.NewType)
		{
			// Stores the current server time as a string under the rare-gacha check key before the
			// badges are rechecked.
			case DRConstant.GachaFutterButtonType.RareList:
				// レアガチャに変更し、バッジを消す
				DRPlayerPrefs.SetString(DRCommonUIUtility.LastRareGachaCheckDateSaveKey, DRServerTime.Time.ToString());

				break;

			case DRConstant.GachaFutterButtonType.Ticket:
				// The ticket badge is visible exactly while this key exists, so deleting the key
				// hides it.
				if (DRPlayerPrefs.HasKey(DRCommonUIUtility.TicketGetCheckSaveKey))
				{
					DRPlayerPrefs.DeleteKey(DRCommonUIUtility.TicketGetCheckSaveKey);
				}

				break;

			// Stores the server time under the exchange check key, in the same way as for the rare
			// gacha.
			case DRConstant.GachaFutterButtonType.FragmentSoul:
				// 欠片交換所に変更し、バッジを消す
				DRPlayerPrefs.SetString(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey, DRServerTime.Time.ToString());
				break;
		}

		// Runs after the save so the recheck sees the updated preferences; the Friend footer saves
		// nothing and only rechecks.
		this.CheckBadgeIcon();
		DRSharedUIUtility.ChangeGachaBadge();
	}

	/// <summary>
	/// バッジアイコンの表示を更新する
	/// </summary>
	private void CheckBadgeIcon()
	{
		this.RefRareGachaBadgeIconObj.SetActive(DRSharedUIUtility.CheckActiveStartRareGacha());
		this.RefExchangeRewardBadgeIconObj.SetActive(DRSharedUIUtility.CheckActiveStartExchangeReward());
		// Unlike the other two badges, this one depends only on whether the key exists.
		this.RefTicketGachaBadgeIconObj.SetActive(DRPlayerPrefs.HasKey(DRCommonUIUtility.TicketGetCheckSaveKey));
	}
}
