using UnityEngine;

/// <summary>
/// 装備品データ.
/// </summary>
public class DREquipmentData : MonoBehaviour
{
	/// <summary>
	/// 装備品アイコンテクスチャ.
	/// </summary>
	public UITexture							RefEquipmentIconTexture;

	/// <summary>
	/// 装備品名ラベル.
	/// </summary>
	public UILabel								RefEquipmentNameLabel;

	/// <summary>
	/// レアリティアイコンスプライト.
	/// </summary>
	public UISprite								RefRarityIconSprite;

	/// <summary>
	/// 装備データの設定.
	/// </summary>
	/// <param name="equipmentData">装備品情報.</param>
	public void SettingEquipmentData(DRData.DRDataUserEquipment equipmentData)
	{
		// Throws if equipmentData is null; callers must pass an item.
		SettingEquipmentData(equipmentData.MasterEquipMent);
	}

	/// <summary>
	/// 装備データの設定.
	/// </summary>
	/// <param name="equipmentData">装備品情報.</param>
	public void SettingEquipmentData(DRData.DRDataEquipment equipmentData)
	{
		// 名前の設定.
		RefEquipmentNameLabel.text			= equipmentData.EquipmentName;

		// 装備品アイコンテクスチャの設定.
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexEquipmentIcon, equipmentData, RefEquipmentIconTexture );

		// レアリティの設定.
		RefRarityIconSprite.width			= equipmentData.Rarity * 30;
	}
}
