/*
 * Controls the banner area of the unit selection screen. Initialize shows the one banner that
 * matches DRUnitSelectUIUtility.SelectType. The Setting methods recompute totals from
 * DRTemporaryGameData when the selection changes: the synthesis banner computes the gold cost and
 * the experience the chosen materials give, and the sale banner sums prices and fragments.
 * TotalNeedCoinValue and NeedCoinLabel are shared with Update, which tints the cost label with a
 * global tween color each frame while gold is short.
 */
using DRData;
using System;
using UnityEngine;

public class DRSelectedUnitDataBanner : MonoBehaviour
{
	/// <summary>
	/// Each nested class groups the inspector references for one banner or panel.
	/// </summary>
	[Serializable]
	public class SoloPartyListBannerData
	{
		public GameObject PartyListObj;

		public DRSelectPartyListManager SelectPartyListManager;

		public SoloPartyListBannerData()
		{
		}
	}

	[Serializable]
	public class SelectUnitMenuData
	{
		public GameObject SelectUnitMenuObj;

		public DRUnitMenuManager UnitMenuManager;

		public SelectUnitMenuData()
		{
		}
	}

	[Serializable]
	public class SyntheticMaterialUnitDataBannerData
	{
		public GameObject SyntheticMaterialUnitDataBannerObj;

		public GameObject OkButtonObj;

		public GameObject ResetButtonObj;

		public UILabel NeedCoinLabel;

		public UILabel GetExpLabel;

		public SyntheticMaterialUnitDataBannerData()
		{
		}
	}

	[Serializable]
	public class SaleUnitDataBannerData
	{
		public GameObject SaleUnitDataBannerObj;

		public GameObject SaleButtonObj;

		public GameObject ResetButtonObj;

		public UILabel SellingPriceLabel;

		public UILabel SelectNumLabel;

		public UILabel FragmentNumLabel;

		public SaleUnitDataBannerData()
		{
		}
	}

	[Serializable]
	public class SelectEquipDataBannerData
	{
		public GameObject SelectEquipDataBannerObj;

		public SelectEquipDataBannerData()
		{
		}
	}

	[Serializable]
	public class NaviWindowData
	{
		public GameObject NaviWindowDataObj;

		public TweenPosition NaviWindowTween;

		public UILabel NaviTalkLabel;

		public NaviWindowData()
		{
		}
	}

	public SoloPartyListBannerData SoloPartyBanner;

	public SelectUnitMenuData SelectSupportUnitMenu;

	public SyntheticMaterialUnitDataBannerData SyntheticMaterialUnitDataBanner;

	public SaleUnitDataBannerData SaleUnitDataBanner;

	public SelectEquipDataBannerData SelectEquipDataBanner;

	public NaviWindowData NaviWindow;

	private DRUnitSelectUIManager UnitSelectUIManager;

	/// <summary>
	/// Last computed synthesis gold cost; it starts at 0, so the tint in Update cannot trigger
	/// before any synthesis setup.
	/// </summary>
	private int TotalNeedCoinValue;

	private UILabel NeedCoinLabel;

	public DRSelectedUnitDataBanner()
	{
	}

	private void Update()
	{
		UpdateMoneyLabelTween();
	}

	/// <summary>
	/// Must run before SettingSaleUnitDataBanner, which reads PossibleSelectUnitNum from the
	/// manager stored here. Select types not listed in the switch hide all four banners.
	/// </summary>
	public void Initialize(DRUnitSelectUIManager unitSelectUIManager)
	{
		UnitSelectUIManager = unitSelectUIManager;
		bool showSoloPartyBanner = false;
		bool showSaleBanner = false;
		bool showSyntheticMaterialBanner = false;
		bool showSelectEquipBanner = false;
		switch (DRUnitSelectUIUtility.SelectType)
		{
		case DRUnitSelectUIUtility.SelectTypeID.SoloParty:
			showSoloPartyBanner = true;
			break;
		case DRUnitSelectUIUtility.SelectTypeID.Sale:
			showSaleBanner = true;
			break;
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
			showSyntheticMaterialBanner = true;
			break;
		case DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase:
			showSelectEquipBanner = true;
			break;
		}
		SoloPartyBanner.PartyListObj.SetActive(showSoloPartyBanner);
		SaleUnitDataBanner.SaleUnitDataBannerObj.SetActive(showSaleBanner);
		SyntheticMaterialUnitDataBanner.SyntheticMaterialUnitDataBannerObj.SetActive(showSyntheticMaterialBanner);
		SelectEquipDataBanner.SelectEquipDataBannerObj.SetActive(showSelectEquipBanner);
	}

	public void SettingSyntheticMaterialUnitDataBanner()
	{
		if (NeedCoinLabel == null)
		{
			NeedCoinLabel = SyntheticMaterialUnitDataBanner.NeedCoinLabel;
		}
		// The gold needed is looked up by the base unit's current level in its CombineGoldTable.
		TotalNeedCoinValue = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);
		// White at full alpha is set only when the player can afford the cost; when they cannot,
		// Update overrides the color every frame.
		if (TotalNeedCoinValue <= DRDataManager.Instance.EconomyManager.Gold)
		{
			NeedCoinLabel.alpha = 1f;
			NeedCoinLabel.color = new Color(1f, 1f, 1f, 1f);
		}
		NeedCoinLabel.text = TotalNeedCoinValue.ToString();
		int totalExp = 0;
		for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++)
		{
			// Example: a material with CombineExperience 100 and the base's element, using a
			// same-element factor of 1.5, gives 150; a unit correction of 1.2 for the base unit
			// raises that to 180.
			float materialExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element)
			{
				materialExp *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
			}
			DRDataGrowthUpExpCorrectionUnit growthUpExpCorrectionUnitDict = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
			DRDataDictionary<DRDataPlayerUnitBase, float> unitCorrectionDict = (growthUpExpCorrectionUnitDict != null) ? growthUpExpCorrectionUnitDict.UnitCorrectionDict : null;
			if (unitCorrectionDict != null)
			{
				if (unitCorrectionDict.ContainsKey(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase))
				{
					materialExp *= unitCorrectionDict[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
				}
			}
			// Each material is truncated to int before it is added, so fractional experience is
			// dropped per material rather than on the total.
			totalExp += (int)materialExp;
		}
		SyntheticMaterialUnitDataBanner.GetExpLabel.text = totalExp.ToString();
		bool noMaterials = false;
		if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0)
		{
			noMaterials = true;
		}
		// The OK button is grayed out while no material is chosen.
		DRCommonUIUtility.ChangeButtonGrayOut(noMaterials, !noMaterials, SyntheticMaterialUnitDataBanner.OkButtonObj);
	}

	public void SettingSaleUnitDataBanner()
	{
		if (NeedCoinLabel == null)
		{
			NeedCoinLabel = SyntheticMaterialUnitDataBanner.NeedCoinLabel;
		}
		int totalPrice = 0;
		int totalFragmentSoul = 0;
		for (int i = 0; i < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; i++)
		{
			totalPrice += DRTemporaryGameData.SaleUnitData.SaleUnitDataList[i].Price;
			totalFragmentSoul += DRTemporaryGameData.SaleUnitData.SaleUnitDataList[i].FragmentSoulSellValue;
		}
		SaleUnitDataBanner.SellingPriceLabel.text = totalPrice.ToString();
		SaleUnitDataBanner.FragmentNumLabel.text = totalFragmentSoul.ToString();
		// Shows the count as selected/maximum, for example "3/10".
		SaleUnitDataBanner.SelectNumLabel.text = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count.ToString() + "/" + UnitSelectUIManager.PossibleSelectUnitNum.ToString();
		bool noSaleUnits = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0;
		DRCommonUIUtility.ChangeButtonGrayOut(noSaleUnits, !noSaleUnits, SaleUnitDataBanner.SaleButtonObj);
	}

	/// <summary>
	/// Hides the solo party list, support menu, equipment banner and navigation window; the sale
	/// and synthesis banners are left as they are.
	/// </summary>
	public void DisableAllOptionData()
	{
		SoloPartyBanner.PartyListObj.SetActive(false);
		SelectSupportUnitMenu.SelectUnitMenuObj.SetActive(false);
		SelectEquipDataBanner.SelectEquipDataBannerObj.SetActive(false);
		NaviWindow.NaviWindowDataObj.SetActive(false);
	}

	/// <summary>
	/// Does nothing until the global calculate manager exists.
	/// </summary>
	private void UpdateMoneyLabelTween()
	{
		if (!(DRGlobalCalculateManager.Inst == null))
		{
			if (TotalNeedCoinValue > DRDataManager.Instance.EconomyManager.Gold)
			{
				if (!(NeedCoinLabel == null))
				{
					NeedCoinLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
				}
			}
		}
	}
}
