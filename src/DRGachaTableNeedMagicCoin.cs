/*
 * Shows the magic-coin cost of a single draw or of a full multi-draw, as chosen by the serialized
 * DrawType, using the economy manager's calculation.
 */
using UnityEngine;

public class DRGachaTableNeedMagicCoin : DRObserverSyncComponentBase<UILabel>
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
		bool isDiscount;
		bool isDailyReset;

		// Tables without a coin cost blank the label and skip the calculation.
		if (data.CoinCostPerDraw == null)
		{
			refContent.text = string.Empty;
			return;
		}

		switch (type)
		{
			case DrawType.Once:
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicCoin, 1, out isVariable, out cost, out isDiscount, out isDailyReset);
				refContent.text = Localization.Format("Common_Sheet_Value", cost);
				break;
			case DrawType.Continuation:
				// Continuation asks for MaxDrawCount draws, for example 10, where Once asks for 1;
				// only the cost is shown and the other out flags are dropped.
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicCoin, data.MaxDrawCount, out isVariable, out cost, out isDiscount, out isDailyReset);
				refContent.text = Localization.Format("Common_Sheet_Value", cost);
				break;
		}
	}
}
