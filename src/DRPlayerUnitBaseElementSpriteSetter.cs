/*
 * Sets the UISprite to the icon for the unit's Element, passing the inspector flag isQuestGroup as
 * GetElementSpriteName's second argument.
 */
using UnityEngine;

public class DRPlayerUnitBaseElementSpriteSetter : DRObserverSyncComponentBase<UISprite>
{
	/// <summary>
	/// クエスト上での属性を指し示しているかどうかを表すフラグ.
	/// </summary>
	[SerializeField]
	private bool isQuestGroup;

	/// <summary>
	/// プレイヤーユニットマスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.spriteName = DRCommonUIUtility.GetElementSpriteName(data.Element, isQuestGroup, false);
	}
}
