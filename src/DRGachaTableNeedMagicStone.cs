using UnityEngine;

/// <summary>
/// Shows the stone cost and clears the label when CostPerDraw is null.
/// </summary>
public class DRGachaTableNeedMagicStone : DRObserverSyncComponentBase<UILabel>
{
	public enum DrawType
	{
		Once,
		Continuation,
	}

	[SerializeField]
	DrawType type = DrawType.Once;

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		bool dis;
		int cost;
		bool dis1, dis2;
		bool dis3;
		bool disdaily;

		if (data.CostPerDraw == null)
		{
			refContent.text = string.Empty;
			return;
		}

		switch (type)
		{
			case DrawType.Once:
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out dis, out cost, out dis1, out disdaily);
				// Only the single draw uses the daily reset text; the multiple draw always shows
				// the plain value.
				string localizeKey = disdaily ? "Gacha_Rare_DailyReset" : "Common_Item_Value";
				refContent.text = Localization.Format(localizeKey, cost);
				break;
			case DrawType.Continuation:
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, data.MaxDrawCount, out dis, out cost, out dis2, out dis3);
				refContent.text = Localization.Format("Common_Item_Value", cost);
				break;
		}
	}
}
