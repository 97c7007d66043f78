/*
 * Fills one list entry from an owned material: the name, the amount held over the maximum, and an
 * icon loaded asynchronously into the texture. GetTweenParentTransform hands the serialized tween
 * parent to callers.
 */
using UnityEngine;
using DRData;

/// <summary>
/// One owned item material in the item list.
/// </summary>
public class DRItemMaterialData : MonoBehaviour
{
	[SerializeField] private Transform RefTweenParentTransform;
	[SerializeField] private UITexture RefMaterialIconTexture;
	[SerializeField] private UILabel RefMaterialNameLabel;
	[SerializeField] private UILabel RefPossessionValueLabel;

	/// <summary>
	/// Shows the material.
	/// </summary>
	public void SetUpItemMaterialData(DRDataBattleItemMaterialOwned itemMaterialOwnedData)
	{
		RefMaterialNameLabel.text = itemMaterialOwnedData.Material.Name;
		// D3 pads to at least three digits, so an amount of 7 with a maximum of 99 shows "007" and
		// "099"; longer numbers are not cut.
		RefPossessionValueLabel.text = Localization.Format("Common_Count_Fraction_Space", itemMaterialOwnedData.Amount.ToString("D3"), itemMaterialOwnedData.Material.MaxAmount.ToString("D3"));
		// The icon texture may stay unchanged until the asynchronous load finishes.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleMaterial, itemMaterialOwnedData.Material, RefMaterialIconTexture);
	}

	public Transform GetTweenParentTransform()
	{
		return RefTweenParentTransform;
	}
}
