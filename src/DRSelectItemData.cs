using UnityEngine;
using DRData;

/// <summary>
/// One owned item in a scroll list: in the item list it only shows the item; in the formation popup a
/// tap selects it (or puts it into the selected slot) through DRItemFormationPopUp.RefreshPossessionItemList.
/// </summary>
public class DRSelectItemData : MonoBehaviour
{
	[SerializeField] private Transform RefTweenParentTransform;
	[SerializeField] private UITexture RefItemIconTexture;
	[SerializeField] private UILabel RefItemNameLabel;
	[SerializeField] private UILabel RefPossessionValueLabel;
	[SerializeField] private UILabel RefReuseTimeValueLabel;
	[SerializeField] private GameObject RefSelectFrameObj;
	[SerializeField] private GameObject RefFormationMarkObj;

	private DRItemFormationPopUp ItemFormationPopUp;
	private DRDataBattleItemOwned ItemOwnedData;
	private int NowIndex;

	/// <summary>
	/// Shows the item for the item list, where it cannot be selected.
	/// </summary>
	public void SetUpItemData(DRDataBattleItemOwned itemOwnedData, DRDataBattleItemManager.FormationItem[] formationItems, int index)
	{
		ItemOwnedData = itemOwnedData;
		NowIndex = index;

		RefItemNameLabel.text = itemOwnedData.Item.Name;
		RefPossessionValueLabel.text = Localization.Format("Common_Multiplier_Value", itemOwnedData.Amount);
		RefReuseTimeValueLabel.text = Localization.Format("Common_Seconds_Small", itemOwnedData.Item.CoolTime);
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, itemOwnedData.Item, RefItemIconTexture);

		// The mark shows that the item sits in one of the formation slots.
		bool isFormation = false;
		foreach (DRDataBattleItemManager.FormationItem formationItem in formationItems)
		{
			if (formationItem != null && formationItem.Item.ID == itemOwnedData.Item.ID)
			{
				isFormation = true;
			}
		}
		RefFormationMarkObj.SetActive(isFormation);

		bool isSelect = false;
		if (ItemFormationPopUp != null)
		{
			DRItemFormationPopUp.SelectItemInListData selectData = ItemFormationPopUp.GetSelectItemInListData();
			isSelect = selectData.IsSelect && selectData.ItemData != null && selectData.ItemData.ID == itemOwnedData.Item.ID;
		}
		RefSelectFrameObj.SetActive(isSelect);
	}

	/// <summary>
	/// Shows the item for the formation popup, where a tap selects it.
	/// </summary>
	public void SetUpItemData(DRItemFormationPopUp itemFormationPopUp, DRDataBattleItemOwned itemOwnedData, DRDataBattleItemManager.FormationItem[] formationItems, int index)
	{
		ItemFormationPopUp = itemFormationPopUp;
		SetUpItemData(itemOwnedData, formationItems, index);
	}

	/// <summary>
	/// Tap on the item.
	/// </summary>
	public void OnItemButtonClick()
	{
		if (ItemFormationPopUp == null || ItemOwnedData == null)
		{
			return;
		}
		SysGame.Sound.PlaySE("SE_Cmn_Button");
		ItemFormationPopUp.RefreshPossessionItemList(ItemOwnedData);
	}

	public int GetNowIndex()
	{
		return NowIndex;
	}

	public Transform GetTweenParentTransform()
	{
		return RefTweenParentTransform;
	}
}
