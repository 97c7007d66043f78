/*
 * On a player data update, sets the UISprite to the element icon for the player's SecretType, cast
 * to EElement.
 */
using UnityEngine;

/// <summary>
/// プレイヤーキャラクター存在属性アイコンのスプライト画像設定コンポーネント.
/// </summary>
public class DRPlayerSecretIconSpriteSetter : DRObserverSyncComponentBase<UISprite>
{
	/// <summary>
	/// プレイヤーキャラクターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerData(DRData.DRDataPlayer data)
	{
		refContent.spriteName = DRCommonUIUtility.GetElementSpriteName((DRData.EElement)data.SecretType, true, false);
	}
}
