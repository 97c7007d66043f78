/*
 * Lays out a gacha table's single and multi draw buttons, their cost panels and their discount
 * icons. On each table change it asks the economy manager about stone and coin costs for one draw
 * and for MaxDrawCount draws, keeping only the discount and daily-reset flags. It then shows or
 * hides the buttons, picks each button's cost panel and places the discount icons. Update
 * separately scales all four icons with one shared tween.
 */
using System;
using UnityEngine;

public class DRGachaTableSummonButtons : MonoBehaviour
{
	/// <summary>
	/// Cost panels and discount icons for one button. Every field except DailyMagicStoneObj is used
	/// without a null check, so each must be assigned.
	/// </summary>
	[Serializable]
	public class NeedData
	{
        public GameObject MagicCoinAndMagicStoneDataObj;
		public GameObject MagicCoinDataObj;
		public GameObject MagicStoneObj;
		public GameObject DailyMagicStoneObj;
		public Transform MagicCoinDiscountIconTransform;
		public Transform MagicStoneDiscountIconTransform;
	}
	
	[SerializeField]
	Transform OnceButtonTransform;

	[SerializeField]
	Transform ContinuationButtonTransform;

	[SerializeField]
	NeedData OnceGachaNeedData;

	[SerializeField]
	NeedData ContinuationGachaNeedData;

	[SerializeField]
	TweenScale DiscountTweenScale;

	/// <summary>
	/// All four icons copy the same tween value every frame, so they scale in step even while
	/// hidden.
	/// </summary>
	void Update()
	{
		this.OnceGachaNeedData.MagicStoneDiscountIconTransform.localScale = this.DiscountTweenScale.value;
		this.OnceGachaNeedData.MagicCoinDiscountIconTransform.localScale = this.DiscountTweenScale.value;
		this.ContinuationGachaNeedData.MagicStoneDiscountIconTransform.localScale = this.DiscountTweenScale.value;
		this.ContinuationGachaNeedData.MagicCoinDiscountIconTransform.localScale = this.DiscountTweenScale.value;
	}

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		bool isOnceVariable, isContinuationVariable;
		int onceCost, continuationCost;
		// Discount flags start false, so an icon stays hidden when its currency has no cost and
		// its calculation is skipped.
		bool isOnceStoneDiscount = false;
		bool isOnceCoinDiscount = false;
		bool isContinuationStoneDiscount = false, isContinuationCoinDiscount = false, isContinuationStoneDailyReset, isContinuationCoinDailyReset;
		bool isOnceDailyReset = false;

		// The stone calculation runs only for tables with a stone cost; only the discount and
		// daily-reset flags feed the layout below.
		if(data.CostPerDraw != null)
		{ 
            DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out isOnceVariable, out onceCost, out isOnceStoneDiscount, out isOnceDailyReset);
		}

		if (data.CoinCostPerDraw != null)
		{
			// When both currencies exist, the coin result overwrites isOnceDailyReset from the stone
			// result, so the daily flag follows the coin calculation.
			DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicCoin, 1, out isOnceVariable, out onceCost, out isOnceCoinDiscount, out isOnceDailyReset);
		}

		// Multi-draw calls ask for MaxDrawCount draws, for example 10; the multi-draw panel is
		// always switched with daily reset false.
		if (data.CostPerDraw != null)
		{
			DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, data.MaxDrawCount, out isContinuationVariable, out continuationCost, out isContinuationStoneDiscount, out isContinuationStoneDailyReset);
		}

		if (data.CoinCostPerDraw != null)
		{
			DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(data.ID, DRData.EGachaConsumptionAmountConsumeType.MagicCoin, data.MaxDrawCount, out isContinuationVariable, out continuationCost, out isContinuationCoinDiscount, out isContinuationCoinDailyReset);
		}

		// Each icon shows only when its own currency's calculation reported a discount.
		this.OnceGachaNeedData.MagicStoneDiscountIconTransform.gameObject.SetActive(isOnceStoneDiscount);
		this.OnceGachaNeedData.MagicCoinDiscountIconTransform.gameObject.SetActive(isOnceCoinDiscount);
		this.ContinuationGachaNeedData.MagicStoneDiscountIconTransform.gameObject.SetActive(isContinuationStoneDiscount);
		this.ContinuationGachaNeedData.MagicCoinDiscountIconTransform.gameObject.SetActive(isContinuationCoinDiscount);

		// Button visibility follows the stone cost alone, whatever the coin cost is.
		SwitchGachaDrawButton(data);

		// A side counts as both currencies only when a coin cost exists and the coin draw type
		// covers that side: SingleDraw or BothDraw for once, MultipleDraw or BothDraw for
		// continuation.
		var isOnceBoth = (data.CoinCostPerDraw != null && (data.CoinDrawType == DRData.EDrawType.SingleDraw || data.CoinDrawType == DRData.EDrawType.BothDraw));
		var isContinuationBoth = (data.CoinCostPerDraw != null && (data.CoinDrawType == DRData.EDrawType.MultipleDraw || data.CoinDrawType == DRData.EDrawType.BothDraw));

		// isMagicCoin is passed false, so each panel shows either the combined object or the
		// stone-only object; the once panel may switch to its daily object instead.
		SwitchGachaNeedData(this.OnceGachaNeedData, isOnceBoth, !isOnceBoth, false, isOnceDailyReset);
		SwitchGachaNeedData(this.ContinuationGachaNeedData, isContinuationBoth, !isContinuationBoth, false, false);

		// 割引メッセージの小メッセージ追加
		// マジックストーン消費のみの場合は丸いメッセージが右寄り
		this.OnceGachaNeedData.MagicStoneDiscountIconTransform.localPosition = (isOnceBoth && !isOnceDailyReset) ? new Vector3(27f, 50f, -10f) : new Vector3(-53f, 50f, -10f);
		// With both currencies and no daily reset, the coin icon sits at x -110 and the stone icon
		// at 27; otherwise both icons share -53.
		this.OnceGachaNeedData.MagicCoinDiscountIconTransform.localPosition = (isOnceBoth && !isOnceDailyReset) ? new Vector3(-110f, 50f, -10f) : new Vector3(-53f, 50f, -10f);
		// Daily reset then moves the stone icon to -110, whatever the rule above chose.
		if (isOnceDailyReset) {
			this.OnceGachaNeedData.MagicStoneDiscountIconTransform.localPosition = new Vector3(-110f, 50f, -10f);
		}
		this.ContinuationGachaNeedData.MagicStoneDiscountIconTransform.localPosition = isContinuationBoth ? new Vector3(27f, 50f, -10f) : new Vector3(-53f, 50f, -10f);
		this.ContinuationGachaNeedData.MagicCoinDiscountIconTransform.localPosition = isContinuationBoth ? new Vector3(-110f, 50f, -10f) : new Vector3(-53f, 50f, -10f);
	}

	/// <summary>
	/// Shows and places the two buttons by draw type. Draw types other than these three cases leave
	/// both buttons untouched, and BothDraw puts them 160 units either side of centre.
	/// </summary>
	void SwitchGachaDrawButton(DRData.DRDataGachaTable data)
	{
		switch (data.DrawType)
		{
			case DRData.EDrawType.SingleDraw:
				this.OnceButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
				this.OnceButtonTransform.localPosition = new Vector3(0, 0, 0);
				this.ContinuationButtonTransform.gameObject.SetActive(false);
				break;

			case DRData.EDrawType.MultipleDraw:
				this.OnceButtonTransform.gameObject.SetActive(false);
				this.ContinuationButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
				this.ContinuationButtonTransform.localPosition = new Vector3(0, 0, 0);
				break;

			case DRData.EDrawType.BothDraw:
				this.OnceButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
				this.OnceButtonTransform.localPosition = new Vector3(-160, 0, 0);
				this.ContinuationButtonTransform.gameObject.SetActive(data.CostPerDraw != null);
				this.ContinuationButtonTransform.localPosition = new Vector3(160, 0, 0);
				break;
		}
	}

    /// <summary>
    /// Daily reset hides the three regular panels and shows the optional daily object; otherwise
    /// the flags drive each panel and the daily object is hidden.
    /// </summary>
    void SwitchGachaNeedData(NeedData data, bool isBoth, bool isMagicStone, bool isMagicCoin, bool isDailyReset)
    {
		if (isDailyReset)
		{
			data.MagicCoinAndMagicStoneDataObj.SetActive(false);
			data.MagicStoneObj.SetActive(false);
			data.MagicCoinDataObj.SetActive(false);
			if(data.DailyMagicStoneObj != null)
            {
				data.DailyMagicStoneObj.SetActive(true);
			}
        }
        else
        {
			data.MagicCoinAndMagicStoneDataObj.SetActive(isBoth);
			data.MagicStoneObj.SetActive(isMagicStone);
			data.MagicCoinDataObj.SetActive(isMagicCoin);
			if (data.DailyMagicStoneObj != null)
			{
				data.DailyMagicStoneObj.SetActive(false);
			}
		}
	}
}
