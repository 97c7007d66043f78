using UnityEngine;
using DRData;

/// <summary>
/// One item recipe in the item list; a tap opens DRItemCreatePopUp, and a made item refreshes the recipe list.
/// </summary>
public class DRItemRecipeData : MonoBehaviour
{
	[SerializeField] private Transform RefTweenParentTransform;
	[SerializeField] private UITexture RefRecipeIconTexture;
	[SerializeField] private UILabel RefRecipeNameLabel;
	[SerializeField] private UILabel RefPossessionValueLabel;
	[SerializeField] private GameObject RefNewIconObj;
	[SerializeField] private GameObject RefItemCreatePopUpObj;

	private DRItemListManager ItemListManager;
	private DRDataBattleItemRecipeOwned ItemRecipeOwnedData;
	private int GroupIndex;

	/// <summary>
	/// Shows the recipe.
	/// </summary>
	public void SetUpItemRecipeData(DRItemListManager manager, DRDataBattleItemRecipeOwned itemRecipeOwnedData, int index)
	{
		ItemListManager = manager;
		ItemRecipeOwnedData = itemRecipeOwnedData;
		GroupIndex = index;

		DRDataBattleItem item = itemRecipeOwnedData.Recipe.BattleItem;
		RefRecipeNameLabel.text = itemRecipeOwnedData.Recipe.Name;
		RefPossessionValueLabel.text = Localization.Format("Common_Count_Fraction_Space", item.GetCurrentAmount().ToString("D3"), item.MaxAmount.ToString("D3"));
		RefNewIconObj.SetActive(itemRecipeOwnedData.IsNew);
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItemRecipe, itemRecipeOwnedData.Recipe, RefRecipeIconTexture);
	}

	/// <summary>
	/// Tap on the recipe: opens the popup that makes its item.
	/// </summary>
	public void OnItemRecipeButtonClick()
	{
		if (ItemRecipeOwnedData == null)
		{
			return;
		}
		GameObject popUpObject = DRUtility.Instantiate(RefItemCreatePopUpObj, ItemListManager.gameObject.transform);

		DRPopUpOriginalBox.Settings popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popUpSettings.Panel = popUpObject.GetComponent<UIPanel>();

		DRItemCreatePopUp itemCreatePopUp = popUpObject.GetComponent<DRItemCreatePopUp>();
		itemCreatePopUp.Settings = popUpSettings;
		itemCreatePopUp.OnItemCreateDelegate = ItemListManager.RefreshItemRecipeList;
		itemCreatePopUp.SetUpItemCreate(ItemRecipeOwnedData);
		DRPopUpUtility.Add(popUpSettings);
	}

	/// <summary>
	/// The index of the recipe this element shows.
	/// </summary>
	public int GetGroupIndex()
	{
		return GroupIndex;
	}

	public Transform GetTweenParentTransform()
	{
		return RefTweenParentTransform;
	}
}
