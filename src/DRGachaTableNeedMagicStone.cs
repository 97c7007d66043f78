/*
 * Shows the magic-stone cost of a single draw or a full multi-draw, as selected in the inspector;
 * a table without a stone cost gets an empty label.
 */
using UnityEngine;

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
		bool isVariable;
		int cost;
		bool isOnceDiscount, isContinuationDiscount;
		bool isContinuationDailyReset;
		bool isOnceDailyReset;

		if (data.CostPerDraw == null)
		{
			refContent.text = string.Empty;
			return;
		}

		switch (type)
		{
			case DrawType.Once:
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out isVariable, out cost, out isOnceDiscount, out isOnceDailyReset);
				// Only the single draw can switch to the daily-reset text; the continuation case
				// always uses the plain item-value key.
				string localizeKey = isOnceDailyReset ? "Gacha_Rare_DailyReset" : "Common_Item_Value";
				refContent.text = Localization.Format(localizeKey, cost);
				break;
			case DrawType.Continuation:
				// The count passed is MaxDrawCount, so for a 10-draw table the cost covers 10
				// draws.
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, data.MaxDrawCount, out isVariable, out cost, out isContinuationDiscount, out isContinuationDailyReset);
				refContent.text = Localization.Format("Common_Item_Value", cost);
				break;
		}
	}
}
