/*
 * On a unit master data update, passes the unit's Class and the bound UISprite to
 * DRCommonUIUtility.SetUnitClassIcon.
 */
using UnityEngine;

/// <summary>
/// プレイヤーバトルユニット職業アイコンのスプライト画像設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseClassIconSpriteSetter : DRObserverSyncComponentBase<UISprite>
{
	/// <summary>
	/// プレイヤーユニットマスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		DRCommonUIUtility.SetUnitClassIcon(data.Class, refContent);
	}
}
